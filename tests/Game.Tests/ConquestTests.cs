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

	/// <summary> The first row a list made under its grid, null before it made one. </summary>
	static T Row<T>(Component panel, string grid) where T : Component
	{
		Transform root = Find<Transform>(panel, grid);
		return root.childCount == 0 ? null : root.GetComponentsInChildren<T>().FirstOrDefault();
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
	/// The starting heroes put in a ready screen's deck (deckNum, the deck it keeps), and its start
	/// clicked; then the battle played until the result: once its enemies show, strike does its
	/// part; the empire conquest's story is skipped, targets picked, and a won world conquest
	/// battle's rewards closed by the player.
	/// </summary>
	static void Fight(int deckNum, System.Action<UserCardInfo> slot, System.Action start, System.Action strike, UI_ID result)
	{
		List<long> deck = MonoSingleton<UserInfo>.Instance.GetDeck(deckNum);
		foreach (UserCardInfo card in MonoSingleton<UserInfo>.Instance.CardList.Values.Take(3))
			if (!deck.Contains(card.UniqueIndex))
				slot(card);
		start();
		bool struck = false;
		Assert.True(ServerFixture.RunUntil(() =>
		{
			if (!struck && SingletonList.IsExist<BattleManager>() && GameHost.IsOpen(UI_ID.BattleUI)
				&& MonoSingleton<BattleManager>.Instance.GetCardList.Values.Any(c => c.IsEnemy && c.HudItem != null))
			{
				struck = true;
				strike();
			}
			if (GameHost.IsOpen(UI_ID.EmpireConquestStoryUI))
				GetUI<EmpireConquestStoryUI>(UI_ID.EmpireConquestStoryUI).Skip_Story();
			BattleTests.PickTarget();
			if (GameHost.IsOpen(UI_ID.BattleResultUI) && !GameHost.IsOpen(UI_ID.LockUI))
				GetUI<BattleResultUI>(UI_ID.BattleResultUI).Event_ESC();
			return GameHost.IsOpen(result);
		}, 600f));
	}

	/// <summary> The enemies (or the heroes) struck down to 1 HP. </summary>
	static void StrikeDown(bool enemies)
	{
		foreach (BattleCard card in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
			if (card.IsEnemy == enemies)
				card.HP = 1;
	}

	/// <summary>
	/// A world conquest battle from WorldBattleReadyUI to WorldBattleResultUI: the enemies or the
	/// heroes struck down, or given up on BattleStopUI; the result closed back to the arena.
	/// </summary>
	static void Battle(bool win, bool giveUp = false)
	{
		WorldBattleReadyUI ready = GetUI<WorldBattleReadyUI>(UI_ID.WorldBattleReadyUI);
		Fight(201, ready.Click_SlotItem, ready.Click_Start, () =>
		{
			if (giveUp)
			{
				GetUI<BattleUI>(UI_ID.BattleUI).Click_Stop();
				GetUI<BattleStopUI>(UI_ID.BattleStopUI).Click_Exit();
				GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			}
			else
				StrikeDown(win);
		}, UI_ID.WorldBattleResultUI);
		GetUI<WorldBattleResultUI>(UI_ID.WorldBattleResultUI).Event_ESC();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleUI), 60f));
	}

	/// <summary>
	/// Alpha signs in (and, with alphaDefends, saves its defend deck of the east); then Bravo, at
	/// the level world conquest opens at, saves its own and opens the arena from the main menu,
	/// which draws its opponents.
	/// </summary>
	static void OpenArena(ServerFixture server, bool alphaDefends, out ServerAccount a, out ServerAccount b)
	{
		server.SignIn("Alpha");
		if (alphaDefends)
			SaveDefendDeck(RegionType.EAST);
		a = server.Account;
		server.SignIn("Bravo");
		b = server.Account;
		SetLevel(server, GameInfoTable.WORLDBATTLE_LIMIT);
		SaveDefendDeck(RegionType.EAST);

		GetUI<MainUI>(UI_ID.MainUI).GetMenuUI.Click_Battle();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.BattleSelectUI), 30f));
		GetUI<BattleSelectUI>(UI_ID.BattleSelectUI).Click_Conquest();
		ServerWCRegion east = b.WCRegion((int)RegionType.EAST);
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldUI) && east.RefreshEnd > 0, 30f));
		GameHost.Run(1f);
	}

	/// <summary>
	/// The arena (BattleSelectUI's conquest) lists the other account with the defend deck it saved;
	/// a battle against it is won (its heroes keep their exp) and a second lost, the opponents are
	/// refreshed once and a third battle given up: the points, grade and records of both accounts
	/// change and show in the ranking and on WorldRecordUI.
	/// </summary>
	[Fact]
	public void WorldConquestBattlesTheOtherAccountsDefendDeck()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			OpenArena(server, true, out a, out b);
			Assert.Single(MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponentList(RegionType.EAST));
			WorldBattleUI arena = GetUI<WorldBattleUI>(UI_ID.WorldUI);
			Assert.Equal("Alpha", Find<UILabel>(arena.GetComponentsInChildren<WorldBattle_Enemy>(true)[0], "lbName").text);

			// the opponent's defend deck on the ready screen, and then its heroes in the battle
			arena.Click_BattleReady();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleReadyUI), 30f));
			int[] defend = a.Decks[101].Select(uid => a.GetCard(uid)?.Index ?? 0).ToArray();
			Assert.Equal(defend, MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponent(RegionType.EAST, 0).cards);
			foreach (ServerCard card in b.Cards)
				card.Exp = 500;		// the exp of a won campaign battle, kept by the won battle's cards
			Battle(true);
			Assert.All(b.Decks[201].Where(uid => uid != 0), uid => Assert.Equal(500, MonoSingleton<UserInfo>.Instance.GetCard(uid).AccumExp));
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
	/// The arena's opponents are the other accounts that saved a defend deck of the region: one
	/// that saved none is not listed.
	/// </summary>
	[Fact]
	public void AnAccountWithoutADefendDeckIsNoOpponent()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			OpenArena(server, false, out a, out b);
			Assert.Empty(MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponentList(RegionType.EAST));
			Assert.Equal("", Find<UILabel>(GetUI<WorldBattleUI>(UI_ID.WorldUI).GetComponentsInChildren<WorldBattle_Enemy>(true)[0], "lbName").text);
		}
	}

	/// <summary>
	/// Energy and swords come back on the server, one each 300 s as the client counts them, and
	/// a new sign-in shows them; without a sword the arena's start is refused with its notice.
	/// </summary>
	[Fact]
	public void EnergyAndSwordsRefillAndAStartWithoutASwordIsRefused()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			ServerAccount account = server.Account;
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			account.Energy = 10;
			account.EnergyTime = now - 610;
			account.Sword = 0;
			account.SwordTime = now - 310;
			server.SignIn(second: true);
			Assert.Equal(12, MonoSingleton<UserInfo>.Instance.Energy);
			Assert.Equal(1, MonoSingleton<UserInfo>.Instance.Sword);
			Assert.Equal(1, account.Sword);

			account.Sword = 0;
			int error = -1;
			List<long> deck = MonoSingleton<UserInfo>.Instance.CardList.Keys.Take(5).ToList();
			Send(new StartWCBattlePacket(RegionType.EAST, 0, 0, deck), p => error = new StartWCBattlePacket(p, RegionType.EAST).ErrorCode);
			Assert.Equal(350, error);
			Assert.Equal(MessageManager.GetMessage(MessageID.eNotEnough_Sword), Find<UILabel>(GetUI<DialogUI>(UI_ID.DialogUI), "lbMessage").text);
			Assert.Equal(0, account.Sword);
		}
	}

	/// <summary>
	/// A start's reply sets the swords it spent: after a lost battle the top bar shows the account's
	/// swords, and with none left the ready screen's start shows the client's notice and sends nothing.
	/// </summary>
	[Fact]
	public void TheSwordsAStartSpentShowAndWithNoneLeftTheStartIsNotSent()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			OpenArena(server, true, out a, out b);
			b.Sword = 1;
			b.SwordTime = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			GetUI<WorldBattleUI>(UI_ID.WorldUI).Click_BattleReady();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleReadyUI), 30f));
			Battle(false);
			Assert.Equal(0, b.Sword);
			Top_Item swords = GetUI<TopUI>(UI_ID.TopUI).GetComponentsInChildren<Top_Item>(true).First(t => t.Type == ItemIndexType.SWORD);
			Assert.Equal("0/" + GameInfoTable.MAX_SWORD, Find<UILabel>(swords, "lbValue").text);

			GetUI<WorldBattleUI>(UI_ID.WorldBattleUI).Click_BattleReady();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WorldBattleReadyUI), 30f));
			GetUI<WorldBattleReadyUI>(UI_ID.WorldBattleReadyUI).Click_Start();
			GameHost.Run(1f);
			Assert.Contains(MessageManager.GetMessage(MessageID.eNotEnough_Sword), Find<UILabel>(GetUI<NoticeUI>(UI_ID.NoticeUI), "lbText").text);
			Assert.False(GameHost.IsOpen(UI_ID.DialogUI));
			Assert.Single(b.WCMatches);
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
			OpenArena(server, true, out a, out b);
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

	/// <summary>
	/// Empire conquest from the dungeon select: the season and the areas show, stage 1 is opened
	/// with the day's ticket, a battle in it is won (its enemies struck down to 1 HP) and the stage is
	/// cleared; the ended stage's record shows the damage and its attack log, its reward is taken;
	/// and the screen asks nothing while it stands.
	/// </summary>
	/// <summary> Empire conquest opened from the main menu's dungeons. </summary>
	static EmpireConquestUI OpenEmpireConquest()
	{
		GetUI<MainUI>(UI_ID.MainUI).GetMenuUI.Click_Dungeon();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DungeonSelectUI), 30f));
		GetUI<DungeonSelectUI>(UI_ID.DungeonSelectUI).OnClick_EmpireConquest();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.EmpireConquestUI), 30f));
		return GetUI<EmpireConquestUI>(UI_ID.EmpireConquestUI);
	}

	/// <summary> The first stage opened with the day's ticket and its ready screen opened from the owner's row. </summary>
	static EmpireConquestReadyUI OpenFirstStage(EmpireConquestUI ec)
	{
		ec.GetComponentsInChildren<EC_Stage>(true)[0].OnClick_Stage();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.EmpireConquestInfoUI)
			&& Find<UILabel>(GetUI<EmpireConquestInfoUI>(UI_ID.EmpireConquestInfoUI), "lbCost").text == "-1", 30f));
		Find<ECInfo_Challenge>(GetUI<EmpireConquestInfoUI>(UI_ID.EmpireConquestInfoUI), "scChallenge").OnClick_Challenge();
		GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
		Assert.True(ServerFixture.RunUntil(() => MonoSingleton<UserInfo>.Instance.ECInfo.MyStage == 1, 30f));
		Assert.True(ServerFixture.RunUntil(() => !GameHost.IsOpen(UI_ID.LockUI), 30f));
		Find<ECInfo_BattleList_Item>(GetUI<EmpireConquestInfoUI>(UI_ID.EmpireConquestInfoUI), "scMyBattle").OnClick_Support();
		return GetUI<EmpireConquestReadyUI>(UI_ID.EmpireConquestReadyUI);
	}

	/// <summary>
	/// A friend's hero, grown on its owner's account, shows its level in its detail and fights at
	/// its level and skill levels; after helping it waits.
	/// </summary>
	[Fact]
	public void AFriendsHeroShowsItsLevelFightsAtItAndThenWaits()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alpha");
			ServerAccount a = server.Account;
			ServerCard leader = a.GetCard(a.RepresentativeCard);
			leader.Level = 20;
			leader.SkillLevel[0] = 3;
			server.SignIn("Bravo");
			ServerAccount b = server.Account;
			a.Friends.Add(b.UserIndex);
			b.Friends.Add(a.UserIndex);
			SetLevel(server, GameInfoTable.EMPIRE_CONQUEST_LIMIT);
			server.SignIn("Bravo", true);

			EmpireConquestReadyUI ready = OpenFirstStage(OpenEmpireConquest());
			ECReady_Friend friend = null;
			Assert.True(ServerFixture.RunUntil(() => (friend = ready.GetComponentsInChildren<ECReady_Friend>().FirstOrDefault(f => f.IsEqual(a.UserIndex))) != null, 30f));
			friend.LongClick_ShowDetail();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.CardDetailUI), 30f));
			Assert.Equal("Lv.20", GetUI<CardDetailUI>(UI_ID.CardDetailUI).GetComponentsInChildren<UILabel>().Single(l => l.name == "lbLevel" && l.transform.parent.name == "scCardBack").text);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardDetailUI);
			friend.Click_Apply();
			Fight(300, ready.Click_SlotItem, ready.Click_Start, () =>
			{
				UserCardInfo helper = MonoSingleton<BattleManager>.Instance.GetCardList[4].GetUserCardInfo;
				Assert.Equal(20, helper.Level);
				Assert.Equal(3, helper.SkillLevel[0]);
				StrikeDown(true);
			}, UI_ID.EmpireConquestResultUI);
			Assert.True(b.ECHelperWait[a.UserIndex] > System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		}
	}

	/// <summary>
	/// A start on a stage that has ended (cleared by a battle from another device while the ready
	/// screen stood) shows the stage's own notice, not the season's end, and the screens stay open.
	/// </summary>
	[Fact]
	public void AStartOnAnEndedStageShowsItsNoticeAndTheScreensStayOpen()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alpha");
			SetLevel(server, GameInfoTable.EMPIRE_CONQUEST_LIMIT);
			EmpireConquestReadyUI ready = OpenFirstStage(OpenEmpireConquest());
			S_EmpireConquestInfo stage = Find<ECInfo_BattleList_Item>(GetUI<EmpireConquestInfoUI>(UI_ID.EmpireConquestInfoUI), "scMyBattle").GetSInfo;
			List<long> cards = MonoSingleton<UserInfo>.Instance.CardList.Keys.Concat(new long[4]).Take(4).ToList();
			Send(new StartECPacket(cards, stage, null), p => new StartECPacket(p, stage.owner_uid, stage));
			int[] hp = ServerTables.ECStageHp(1);
			Send(new EndECPacket(hp.Sum(), hp.Select(h => -h).ToArray()), p => new EndECPacket(p));

			foreach (UserCardInfo card in MonoSingleton<UserInfo>.Instance.CardList.Values.Take(3))
				ready.Click_SlotItem(card);
			ready.Click_Start();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.NoticeUI), 30f));
			Assert.Contains(MessageManager.GetMessage(MessageID.eEnd_EmpireConquest), Find<UILabel>(GetUI<NoticeUI>(UI_ID.NoticeUI), "lbText").text);
			GameHost.Run(1f);
			Assert.True(GameHost.IsOpen(UI_ID.EmpireConquestReadyUI));
			Assert.True(GameHost.IsOpen(UI_ID.EmpireConquestInfoUI));
		}
	}

	[Fact]
	public void EmpireConquestStageIsOpenedFoughtAndRewarded()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alpha");
			ServerAccount a = server.Account;
			SetLevel(server, GameInfoTable.EMPIRE_CONQUEST_LIMIT);
			int cash = a.Cash, gold = a.Gold;

			EmpireConquestUI ec = OpenEmpireConquest();
			Assert.NotEqual("-", Find<UILabel>(ec, "lbClearRemain").text);
			Assert.False(Find<Transform>(ec, "goClose").gameObject.activeSelf);
			Assert.Equal(MessageManager.GetMessage((MessageID)122901), Find<UILabel>(ec, "lbAreaName").text);

			// stage 1 opened with the day's ticket, fought from its ready screen and won
			EmpireConquestReadyUI ready = OpenFirstStage(ec);
			Assert.Equal(cash, a.Cash);
			Assert.Equal(0, a.Item((int)ItemIndexType.EC_TICKET));
			Fight(300, ready.Click_SlotItem, ready.Click_Start, () => StrikeDown(true), UI_ID.EmpireConquestResultUI);
			int hp = ServerTables.ECStageHp(1).Sum();
			Assert.Equal(Utility.InsertComma(hp), Find<UILabel>(GetUI<EmpireConquestResultUI>(UI_ID.EmpireConquestResultUI), "lbTotalPoint").text);
			Assert.Equal(1L, a.ECClearBits);
			GetUI<EmpireConquestResultUI>(UI_ID.EmpireConquestResultUI).Event_ESC();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.EmpireConquestUI) && MonoSingleton<UserInfo>.Instance.ECInfo.HasReward, 60f));

			// the ended stage's record: its damage, then the attack log; the reward taken
			ec = GetUI<EmpireConquestUI>(UI_ID.EmpireConquestUI);
			ec.Click_RecvReward();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.EmpireConquestRecvUI), 30f));
			ECRecv_Item recv = Row<ECRecv_Item>(GetUI<EmpireConquestRecvUI>(UI_ID.EmpireConquestRecvUI), "gridList");
			recv.OnClick_Record();
			Assert.True(ServerFixture.RunUntil(() => Row<ECInfo_BattleDetail_Item>(GetUI<EmpireConquestRecvUI>(UI_ID.EmpireConquestRecvUI), "gridDetail") != null, 30f));
			ECInfo_BattleDetail_Item detail = Row<ECInfo_BattleDetail_Item>(GetUI<EmpireConquestRecvUI>(UI_ID.EmpireConquestRecvUI), "gridDetail");
			Assert.Equal("Alpha", Find<UILabel>(detail, "lbName").text);
			Assert.Equal(Utility.InsertComma(hp) + " (100%)", Find<UILabel>(detail, "lbPoint").text);
			detail.OnClick_BattleInfo();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.EmpireConquestStatusUI)
				&& Row<ECStatus_Item>(GetUI<EmpireConquestStatusUI>(UI_ID.EmpireConquestStatusUI), "gridList") != null, 30f));
			Assert.Equal(Utility.InsertComma(hp), Find<UILabel>(Row<ECStatus_Item>(GetUI<EmpireConquestStatusUI>(UI_ID.EmpireConquestStatusUI), "gridList"), "lbScore").text);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EmpireConquestStatusUI);
			recv.OnClick_Recv();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.EmpireConquestGetUI), 30f));
			Assert.Equal(gold + ServerTables.ECReward(1)[1], a.Gold);
			Assert.False(MonoSingleton<UserInfo>.Instance.ECInfo.HasReward);

			// nothing asked while the screen stands
			int details = MonoSingleton<UserInfo>.Instance.ECInfo.SetCount;
			GameHost.Run(5f);
			Assert.Equal(details, MonoSingleton<UserInfo>.Instance.ECInfo.SetCount);
		}
	}
}
