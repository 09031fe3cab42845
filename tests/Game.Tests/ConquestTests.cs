using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// World conquest against another account on the server, the colosseum's notice, and empire
/// conquest: each through the game's own screens and packets against the server stand-in.
/// </summary>
[Collection("Engine")]
public class ConquestTests
{
	static T GetUI<T>(UI_ID id) where T : UIBase
	{
		return GameHost.GetUI<T>(id);
	}

	static T Find<T>(Component panel, string name) where T : Component
	{
		return panel.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.name == name);
	}

	/// <summary> A packet sent as the screens send it, run until its reply is read. </summary>
	static void Send(Packet packet, System.Action<Packet> read)
	{
		bool done = false;
		MonoSingleton<NetworkManager>.Instance.Send(packet, p => { read(p); done = true; });
		Assert.True(ServerFixture.RunUntil(() => done, 30f));
	}

	/// <summary> The signed-in account at level, on the server and in the client. </summary>
	static void SetLevel(ServerFixture server, int level)
	{
		server.Account.Exp = PcLevelTable.GetLevelInfo(level).level_info.acc_exp;
		server.Account.Level = level;
		MonoSingleton<UserInfo>.Instance.TotalExp = server.Account.Exp;
		MonoSingleton<UserInfo>.Instance.Level = level;
	}

	/// <summary> The account's starting heroes saved as its defend deck of the region. </summary>
	static void SaveDefendDeck(RegionType region)
	{
		List<long> deck = MonoSingleton<UserInfo>.Instance.CardList.Keys.Take(5).ToList();
		while (deck.Count < 5)
			deck.Add(0);
		Send(new SaveWCDefendDeckPacket(region, deck), p => new SaveWCDefendDeckPacket(p, region, deck));
	}

	/// <summary>
	/// From WorldBattleReadyUI (the starting heroes put in the attack deck) through the battle to
	/// WorldBattleResultUI. At the battle's start strike either the enemies or the heroes down to
	/// 1 HP, or give up on BattleStopUI; the result screen is closed back to the arena.
	/// </summary>
	static void Battle(bool win, bool giveUp = false)
	{
		WorldBattleReadyUI ready = GetUI<WorldBattleReadyUI>(UI_ID.WorldBattleReadyUI);
		List<long> deck = MonoSingleton<UserInfo>.Instance.GetDeck(201);
		foreach (UserCardInfo card in MonoSingleton<UserInfo>.Instance.CardList.Values.Take(3))
			if (!deck.Contains(card.UniqueIndex))
				ready.Click_SlotItem(card);
		ready.Click_Start();
		bool struck = false;
		Assert.True(ServerFixture.RunUntil(() =>
		{
			if (!struck && SingletonList.IsExist<BattleManager>() && GameHost.IsOpen(UI_ID.BattleUI)
				&& MonoSingleton<BattleManager>.Instance.GetCardList.Values.Any(c => c.IsEnemy && c.HudItem != null))
			{
				struck = true;
				if (giveUp)
				{
					GetUI<BattleUI>(UI_ID.BattleUI).Click_Stop();
					GetUI<BattleStopUI>(UI_ID.BattleStopUI).Click_Exit();
					GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
				}
				else
					foreach (BattleCard card in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
						if (card.IsEnemy == win)
							card.HP = 1;
			}
			BattleTests.PickTarget();
			// a won battle shows its rewards first, closed by the player
			if (GameHost.IsOpen(UI_ID.BattleResultUI) && !GameHost.IsOpen(UI_ID.LockUI))
				GetUI<BattleResultUI>(UI_ID.BattleResultUI).Event_ESC();
			return struck && GameHost.IsOpen(UI_ID.WorldBattleResultUI);
		}, 600f));
		GetUI<WorldBattleResultUI>(UI_ID.WorldBattleResultUI).Event_ESC();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleUI), 60f));
	}

	/// <summary>
	/// Alpha signs in and saves its defend deck of the east; then Bravo, at the level world conquest
	/// opens at, saves its own and opens the arena from the main menu, which lists Alpha.
	/// </summary>
	static void OpenArena(ServerFixture server, out ServerAccount a, out ServerAccount b)
	{
		server.SignIn("Alpha");
		SaveDefendDeck(RegionType.EAST);
		a = server.Account;
		server.SignIn("Bravo");
		b = server.Account;
		SetLevel(server, GameInfoTable.WORLDBATTLE_LIMIT);
		SaveDefendDeck(RegionType.EAST);

		GetUI<MainUI>(UI_ID.MainUI).GetMenuUI.Click_Battle();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.BattleSelectUI), 30f));
		GetUI<BattleSelectUI>(UI_ID.BattleSelectUI).Click_Conquest();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldUI)
			&& MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponentList(RegionType.EAST).Count == 1, 30f));
	}

	/// <summary>
	/// The arena (BattleSelectUI's conquest) lists the other account with the defend deck it saved;
	/// a battle against it is won and a second lost, the opponents are refreshed once and a third
	/// battle given up: the points, grade and records of both accounts change and show in the
	/// ranking and on WorldRecordUI.
	/// </summary>
	[Fact]
	public void WorldConquestBattlesTheOtherAccountsDefendDeck()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			OpenArena(server, out a, out b);
			WorldBattleUI arena = GetUI<WorldBattleUI>(UI_ID.WorldUI);
			Assert.Equal("Alpha", Find<UILabel>(arena.GetComponentsInChildren<WorldBattle_Enemy>(true)[0], "lbName").text);

			// the opponent's defend deck on the ready screen, and then its heroes in the battle
			arena.Click_BattleReady();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleReadyUI), 30f));
			int[] defend = a.Decks[101].Select(uid => a.GetCard(uid)?.Index ?? 0).ToArray();
			Assert.Equal(defend, MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponent(RegionType.EAST, 0).cards);
			Battle(true);
			Assert.Equal(defend.Where(i => i != 0), MonoSingleton<OtherUserInfo>.Instance.BaseDeck.Select(uid => MonoSingleton<OtherUserInfo>.Instance.GetCard(uid).CardIndex));
			ServerWCRegion bEast = b.WCRegion(1), aEast = a.WCRegion(1);
			Assert.Equal(new[] { 1, 0 }, new[] { bEast.Win, bEast.Lose });
			Assert.Equal(new[] { 0, 1 }, new[] { aEast.Win, aEast.Lose });
			int won = bEast.Point;
			Assert.True(won > 0);
			Assert.Equal(S_WorldConquest.ResultType.WIN, MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponent(RegionType.EAST, 0).result);

			// refreshed once: the same opponent, unfought again; then a battle lost and one given up
			WorldBattleUI battleUI = GetUI<WorldBattleUI>(UI_ID.WorldBattleUI);
			battleUI.Click_Refresh();
			GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => MonoSingleton<UserInfo>.Instance.WCInfo.IsExistOpponent(RegionType.EAST), 30f));
			battleUI.Click_BattleReady();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleReadyUI), 30f));
			Battle(false);
			Assert.Equal(new[] { 1, 1 }, new[] { bEast.Win, bEast.Lose });
			Assert.Equal(new[] { 1, 1 }, new[] { aEast.Win, aEast.Lose });
			Assert.True(bEast.Point < won && aEast.Point > 0);
			GetUI<WorldBattleUI>(UI_ID.WorldBattleUI).Click_Refresh();
			GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => MonoSingleton<UserInfo>.Instance.WCInfo.IsExistOpponent(RegionType.EAST), 30f));
			GetUI<WorldBattleUI>(UI_ID.WorldBattleUI).Click_BattleReady();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleReadyUI), 30f));
			Battle(false, true);
			Assert.Equal(2, bEast.Lose);
			Assert.Equal(bEast.Point, MonoSingleton<UserInfo>.Instance.WCInfo.GetData(RegionType.EAST).Point);

			// the ranking by the region's points, and the records of the three battles
			GetUI<WorldBattleUI>(UI_ID.WorldBattleUI).Click_History();
			Assert.True(ServerFixture.RunUntil(() => MonoSingleton<UserInfo>.Instance.WCInfo.GetHistoryList(RegionType.EAST).Count == 3, 30f));
			List<S_WorldConquest.HistoryData> history = MonoSingleton<UserInfo>.Instance.WCInfo.GetHistoryList(RegionType.EAST);
			Assert.Equal(new[] { (int)S_WorldConquest.ResultType.LOSE, (int)S_WorldConquest.ResultType.LOSE, (int)S_WorldConquest.ResultType.WIN }, history.Select(h => h.result));
			Assert.All(history, h => Assert.Equal("Alpha", h.nick));
			WorldRecordUI record = GetUI<WorldRecordUI>(UI_ID.WorldRecordUI);
			record.Toggle_Ranking();
			Assert.True(ServerFixture.RunUntil(() => MonoSingleton<UserInfo>.Instance.WCInfo.GetRankingList(RegionType.EAST).Count == 2, 30f));
			List<S_WorldConquest.RankingData> ranking = MonoSingleton<UserInfo>.Instance.WCInfo.GetRankingList(RegionType.EAST);
			Assert.Equal(new[] { "Alpha", "Bravo" }, ranking.Select(r => r.nick));
			Assert.Equal(new[] { aEast.Point, bEast.Point }, ranking.Select(r => r.point));
		}
	}

	/// <summary>
	/// A won battle puts the account first in the region, which opens the colosseum: at the next
	/// sign-in the main screen shows ColosseumNotifyUI, which confirms the notice, and the battle
	/// select shows the colosseum open.
	/// </summary>
	[Fact]
	public void FirstPlaceOpensTheColosseumWithItsNotice()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			OpenArena(server, out a, out b);
			GetUI<WorldBattleUI>(UI_ID.WorldUI).Click_BattleReady();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleReadyUI), 30f));
			Battle(true);
			Assert.True(b.ColosseumAlarm);

			server.SignIn("Bravo", true);
			// the first start's notice closed, the colosseum's follows
			Assert.True(ServerFixture.RunUntil(() =>
			{
				if (GameHost.IsOpen(UI_ID.WebViewUI))
					GetUI<WebViewUI>(UI_ID.WebViewUI).Event_ESC();
				return GameHost.IsOpen(UI_ID.ColosseumNotifyUI);
			}, 30f));
			Assert.True(ServerFixture.RunUntil(() => !MonoSingleton<UserInfo>.Instance.WCInfo.IsColosseumNotify, 30f));
			Assert.False(b.ColosseumAlarm);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ColosseumNotifyUI);
			GetUI<MainUI>(UI_ID.MainUI).GetMenuUI.Click_Battle();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.BattleSelectUI), 30f));
			Assert.False(Find<Transform>(GetUI<BattleSelectUI>(UI_ID.BattleSelectUI), "goColosseumOff").gameObject.activeSelf);
		}
	}
}
