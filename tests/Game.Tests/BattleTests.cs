using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The campaign battle as BattleScene starts it: the deck against the stage's enemies, turn by
/// turn through BattleManager and SkillManager, the player picking targets by hand.
/// </summary>
public class BattleTests
{
	/// <summary>
	/// A fresh world with the tables, a five-card deck and a campaign chapter started.
	/// </summary>
	static void StartCampaign()
	{
		GameHost.Reset();
		MonoSingleton<GameManager>.Instance.StartApplication();
		MonoSingleton<TableManager>.Instance.AllTableLoad();

		UserInfo user = MonoSingleton<UserInfo>.Instance;
		List<long> deck = new List<long>();
		int[] cards = { 1001, 1002, 1003, 1004, 1005 };
		for (int i = 0; i < cards.Length; i++)
		{
			UserCardInfo card = new UserCardInfo();
			card.CreateNewCard(1000 + i, cards[i]);
			user.AddCard(card);
			deck.Add(1000 + i);
		}
		user.AddDeck(1, deck);
		user.BaseDeck = 1;

		TempValue.CurrBattleType = BattleType.CAMPAIGN;
		MonoSingleton<AdventureManager>.Instance.Start_Adventure(CampaignTable.GetCampaignInfo(10101), new int[] { 1, 21, 0, 2, 21, 0 });
		TempValue.BattleIndex = 5001;
		GameHost.Frame();
	}

	/// <summary>
	/// Runs the battle, picking the first living enemy whenever a player card waits for a target,
	/// until one side is out.
	/// </summary>
	static BattleManager RunBattle(float seconds)
	{
		Engine.LoadScene("BattleScene");
		bool picked = false;
		GameHost.RunUntil(() =>
		{
			if (!SingletonList.IsExist<BattleManager>())
				return false;
			BattleManager bm = MonoSingleton<BattleManager>.Instance;
			if (bm.BattleState != BattleManager.BattleStateType.SELECT_TARGET)
				picked = false;
			else if (!picked)
			{
				foreach (BattleCard card in bm.GetCardList.Values)
				{
					if (card.IsEnemy && card.HP > 0)
					{
						picked = true;
						bm.Select_Target(card);
						break;
					}
				}
			}
			return bm.GetCardList.Count > 0 && (bm.GetAllyCount == 0 || bm.GetEnemyCount == 0);
		}, seconds);
		return MonoSingleton<BattleManager>.Instance;
	}

	[Fact]
	public void CampaignBattleIsWonTurnByTurn()
	{
		StartCampaign();
		BattleManager bm = RunBattle(300f);

		Assert.Equal(0, bm.GetEnemyCount);
		Assert.True(bm.GetAllyCount > 0);
		// The deck's HP went into the run at the battle's start: every card had its full HP.
		AdventureManager adventure = MonoSingleton<AdventureManager>.Instance;
		Assert.Equal(5, adventure.CardMaxHpList.Count);
		foreach (BattleCard card in bm.GetCardList.Values)
			Assert.Equal(card.Max_HP, adventure.CardMaxHpList[card.GetUserCardInfo.UniqueIndex]);
	}
}
