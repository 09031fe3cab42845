using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Auto play, behind VIP level 1, repeating a cleared chapter from BattleReadyUI to its state
/// panel; and a battle paused by its stop button until the back key resumes it.
/// </summary>
[Collection("Engine")]
public class AutoPlayTests
{
	static T Find<T>(Component panel, string name) where T : Component
	{
		return panel.GetComponentsInChildren<T>(true).First(c => c.name == name);
	}

	/// <summary> BattleReadyUI of chapter 1-1, as CampaignUI opens it. </summary>
	static BattleReadyUI OpenReady()
	{
		BattleReadyUI ready = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleReadyUI) as BattleReadyUI;
		ready.Set_Campaign(CampaignTable.GetCampaignInfo(10101));
		return ready;
	}

	/// <summary>
	/// A new account whose starting heroes are at their top level (test setup, so the chapter is
	/// won each time) and whose chapter 1-1 is cleared, signed in again.
	/// </summary>
	static void SignInCleared(ServerFixture server, string nick)
	{
		server.SignIn(nick);
		foreach (ServerCard card in server.Account.Cards)
			card.Level = CardTable.GetCardInfo(card.Index).max_level;
		server.Account.SetCampaignClear(10101);
		server.SignIn(nick, true);
	}

	/// <summary> The HP of every card on the field, which each blow of the battle changes. </summary>
	static int FieldHP()
	{
		return MonoSingleton<BattleManager>.Instance.GetCardList.Values.Sum(c => c.HP);
	}

	/// <summary>
	/// The battle's stop button pauses it: time stands still and no blow falls however long it
	/// waits; the back key resumes it at the battle's speed and the blows go on.
	/// </summary>
	[Fact]
	public void ABattleIsPausedAndResumed()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Pause");
			OptionConfig.IsADAuto = true;
			OptionConfig.IsBattleAuto = true;
			OpenReady().Click_BattleStart();
			Assert.True(ServerFixture.RunUntil(() =>
			{
				AdventureUI map = GameHost.GetUI<AdventureUI>(UI_ID.AdventureUI);
				if (map != null && map.IsOpen && Find<UILabel>(map, "lbProgress").text == MessageManager.GetMessage(MessageID.eBattleReady_Start))
					map.GetInfo.Click_Process();
				return GameHost.IsOpen(UI_ID.BattleUI) && SingletonList.IsExist<BattleManager>()
					&& MonoSingleton<BattleManager>.Instance.GetCardList.Values.Any(c => c.IsEnemy && c.HP > 0 && c.HP < c.GetUserCardInfo.TotalStatus.hp);
			}, 120f));

			GameHost.GetUI<BattleUI>(UI_ID.BattleUI).Click_Stop();
			Assert.True(GameHost.IsOpen(UI_ID.BattleStopUI));
			Assert.Equal(0f, Time.timeScale);
			int hp = FieldHP();
			GameHost.Run(20f);
			Assert.Equal(hp, FieldHP());

			MonoSingleton<UIManager>.Instance.BackSpaceEvent();
			Assert.False(GameHost.IsOpen(UI_ID.BattleStopUI));
			Assert.Equal(OptionConfig.BattleSpeed, Time.timeScale);
			Assert.True(ServerFixture.RunUntil(() => FieldHP() != hp, 30f));
		}
	}
}
