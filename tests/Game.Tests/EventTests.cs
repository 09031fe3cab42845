using System.Linq;
using Xunit;

/// <summary>
/// Achievements, the hero challenge and the events as a player meets them on the main screen,
/// against the server stand-in; then a try refused for too few of an event's items.
/// </summary>
[Collection("Engine")]
public class EventTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }
	static AchManager Ach { get { return MonoSingleton<AchManager>.Instance; } }
	static MainUI Main { get { return GameHost.GetUI<MainUI>(UI_ID.MainUI); } }

	/// <summary>
	/// One hire bought on the shop's hero tab, its card shown and closed.
	/// </summary>
	static void Hire()
	{
		ShopUI shop = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, UI_ID.MainUI) as ShopUI;
		shop.SetTab(ShopType.eHero);
		Assert.True(ServerFixture.RunUntil(() => shop.GetComponentsInChildren<Shop_Item_Hero>(true).Any(i => i.GetCurrInfo != null), 10f));
		shop.GetComponentsInChildren<Shop_Item_Hero>(true).First(i => i.GetCurrInfo != null).Click_ShopItem();
		// one hire, of the ten or one that the account's points offer
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.OptionalDialogUI), 10f));
		GameHost.GetUI<OptionalDialogUI>(UI_ID.OptionalDialogUI).Click_R();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.CardDetailUI) && !GameHost.IsOpen(UI_ID.ShopGachaUI), 20f));
		GameHost.GetUI<CardDetailUI>(UI_ID.CardDetailUI).Event_ESC();
	}

	/// <summary> The reward popup's take pressed, until it closes. </summary>
	static void TakeReward()
	{
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.AchievementRewardUI), 10f));
		GameHost.GetUI<AchievementRewardUI>(UI_ID.AchievementRewardUI).OnClick_Recv();
		Assert.True(ServerFixture.RunUntil(() => !GameHost.IsOpen(UI_ID.AchievementRewardUI), 10f));
	}

	/// <summary> AchievementUI opened from the main menu: its daily "Join" row. </summary>
	static Achievement_Item JoinRow()
	{
		Main.GetMenuUI.Click_Quest();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.AchievementUI), 10f));
		Achievement_Item row = null;
		Assert.True(ServerFixture.RunUntil(() => (row = GameHost.GetUI<AchievementUI>(UI_ID.AchievementUI).GetNormal.GetComponentsInChildren<Achievement_Item>(true)
			.FirstOrDefault(i => i.gameObject.name == ((int)AchievementEventType.eDAILY_JOIN).ToString())) != null, 10f));
		return row;
	}

	/// <summary> Whether the placeholder child a component's field holds is shown. </summary>
	static bool Shown(UnityEngine.Component c, string field)
	{
		return c.transform.Find(field).gameObject.activeSelf;
	}

	/// <summary> An event's page as its icon opens it: EventUI's page of that component. </summary>
	static T OpenEvent<T>(System.Action click) where T : EventField
	{
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EventUI);
		click();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.EventUI), 10f));
		return GameHost.GetUI<EventUI>(UI_ID.EventUI).transform.Find("goRoot").GetComponentsInChildren<T>(true).Single();
	}

	/// <summary> An exchange row's buy pressed and its question answered yes. </summary>
	static void Exchange(Event_Chuseok_Item row)
	{
		row.onClick_Buy();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 10f));
		GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
	}

	[Fact]
	public void AHire_CountsTheDailyAchievement_KeptAfterANewSignIn_AndItsRewardIsTaken()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Achiever");
			Hire();
			S_Achievement hire = Ach.GetAchievemenetInfo(AchievementEventType.eDAILY_HIRE_HERO);
			Assert.True(ServerFixture.RunUntil(() => hire.State == AchManager.AchievementState.eCompltable, 10f));
			Assert.Equal(1, server.Account.AchievementCounts[(int)AchievementEventType.eDAILY_HIRE_HERO]);

			// A new sign-in: the list shows the hire reached, its reward to take.
			server.SignIn("Achiever", true);
			Main.GetMenuUI.Click_Quest();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.AchievementUI), 10f));
			AchievementUI ui = GameHost.GetUI<AchievementUI>(UI_ID.AchievementUI);
			Achievement_Item row = ui.GetNormal.GetComponentsInChildren<Achievement_Item>(true)
				.First(i => i.gameObject.name == ((int)AchievementEventType.eDAILY_HIRE_HERO).ToString());
			int gold = User.Gold;
			row.OnClick_Complete();
			TakeReward();
			Assert.Equal(gold + 1000, User.Gold);
			Assert.Equal(gold + 1000, server.Account.Gold);
			Assert.Equal(AchManager.AchievementState.eComplted, Ach.GetAchievemenetInfo(AchievementEventType.eDAILY_HIRE_HERO).State);
			Assert.Contains((int)AchievementEventType.eDAILY_HIRE_HERO, server.Account.AchievementRewards);
		}
	}

	[Fact]
	public void TheHeroChallenge_ShowsItsDays_CountsATask_AndGivesItsRewardOnceItsTasksAreDone()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Challenger");
			Assert.Equal(1, Ach.HC_CurrDay);
			Assert.True(Shown(Main, "goHeroChallenge"));

			// Friendship points sent count the first day's task, as the like reply counts them.
			Ach.Update_HeroChallenge(true, 1, AchievementEventType.eHC_1D_SEND_FP, 1);
			Assert.True(ServerFixture.RunUntil(() => server.Account.AchievementCounts.ContainsKey((int)AchievementEventType.eHC_1D_SEND_FP), 10f));
			Main.OnClick_HeroChallenge();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.HeroChallengeUI), 10f));
			HeroChallengeUI ui = GameHost.GetUI<HeroChallengeUI>(UI_ID.HeroChallengeUI);
			HeroChallenge_Tab[] tabs = ui.GetComponentsInChildren<HeroChallenge_Tab>(true);
			Assert.True(tabs[0].IsOn);
			Assert.False(Shown(tabs[0], "goLock"));
			Assert.True(Shown(tabs[1], "goLock"));
			string title = HeroChallengeTable.GetHeroChallengeInfo(1, AchievementEventType.eHC_1D_SEND_FP).GetTitle;
			HeroChallenge_Item row = ui.GetComponentsInChildren<HeroChallenge_Item>(true).Single(i => i.gameObject.activeSelf && i.transform.Find("lbTitle").GetComponent<UILabel>().text == title);
			Assert.True(Shown(row, "goActive"));
			int gold = User.Gold;
			row.OnClick_Complete();
			TakeReward();
			Assert.Equal(gold + 1000, User.Gold);
			Assert.True(Shown(row, "goCompleted"));
			Assert.False(Shown(ui, "goGetRewardBtn"));

			// A day later, the other tasks done: the second day opens and the whole reward's hero is taken.
			ServerAccount account = server.Account;
			account.HeroChallengeStart = account.HeroChallengeStart.AddDays(-1);
			foreach (AchievementEventType task in new[] { AchievementEventType.eHC_1D_CLEAR_EPISODE, AchievementEventType.eHC_1D_HAVE_HERO, AchievementEventType.eHC_2D_CLEAR_STONE_DUNGEON, AchievementEventType.eHC_2D_GET_STONE })
			{
				account.AchievementCounts[(int)task] = 1;
				account.AchievementRewards.Add((int)task);
			}
			server.SignIn("Challenger", true);
			Assert.Equal(2, Ach.HC_CurrDay);
			Main.OnClick_HeroChallenge();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.HeroChallengeUI), 10f));
			ui = GameHost.GetUI<HeroChallengeUI>(UI_ID.HeroChallengeUI);
			Assert.False(Shown(ui.GetComponentsInChildren<HeroChallenge_Tab>(true)[1], "goLock"));
			Assert.True(Shown(ui, "goGetRewardBtn"));
			int heroes = User.CardList.Count;
			ui.OnClick_GetReward();
			Assert.True(ServerFixture.RunUntil(() => User.CardList.Count == heroes + 1, 10f));
			Assert.Contains(User.CardList.Values, c => c.CardIndex == 1003);
			Assert.False(Shown(ui, "goGetRewardBtn"));
			Assert.Contains((int)AchievementEventType.eHC_CLEAR_ALL, account.AchievementRewards);
		}
	}

	[Fact]
	public void TheHeroChallengesHaveAHero_IsCountedByTheAccountsHeroes_AndItsClaimPays()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Holder");
			Main.OnClick_HeroChallenge();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.HeroChallengeUI), 10f));
			string title = HeroChallengeTable.GetHeroChallengeInfo(1, AchievementEventType.eHC_1D_HAVE_HERO).GetTitle;
			HeroChallenge_Item row = GameHost.GetUI<HeroChallengeUI>(UI_ID.HeroChallengeUI).GetComponentsInChildren<HeroChallenge_Item>(true)
				.Single(i => i.gameObject.activeSelf && i.transform.Find("lbTitle").GetComponent<UILabel>().text == title);
			Assert.True(Shown(row, "goActive"));
			int gold = User.Gold;
			row.OnClick_Complete();
			TakeReward();
			Assert.Equal(gold + 1000, server.Account.Gold);
			Assert.Equal(AchManager.AchievementState.eComplted, Ach.GetAchievemenetInfo(AchievementEventType.eHC_1D_HAVE_HERO).State);
		}
	}

	[Fact]
	public void EachEvent_ShowsItsIcon_OpensWithItsData_AndOneTryMailsItsReward()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Player");
			ServerAccount account = server.Account;
			foreach (string icon in new[] { "goBingoEvent", "goChristmasEvent", "goChuseokEvent", "goLuckyBoxEvent" })
				Assert.True(Shown(Main, icon));

			// The bingo: a hire reaches its daily mission, whose candy puts a number on the board.
			Hire();
			Event_Bingo bingo = OpenEvent<Event_Bingo>(Main.OnClick_Event_Bingo);
			Assert.True(bingo.transform.Find("btnGetCandy").GetComponent<UIButton>().isEnabled);
			Assert.False(Shown(bingo, "goNoCandy"));
			bingo.OnClick_GetCandy();
			Assert.True(ServerFixture.RunUntil(() => !bingo.transform.Find("btnGetCandy").GetComponent<UIButton>().isEnabled, 10f));
			Assert.Equal(1, System.Numerics.BitOperations.PopCount((uint)account.BingoMap));
			Assert.Contains((int)S_Event_Bingo.MissionDetail.MissionType.EMPLOY, account.BingoMissionsUsed);

			// The lucky box: the account's box opened for a prize, its first gift reached.
			Event_LuckyBox box = OpenEvent<Event_LuckyBox>(Main.OnClick_Event_LuckyBox);
			Assert.Equal(1, box.GetInfo.curr_point);
			Assert.Equal(S_Event_LuckyBox.S_ItemInfo.ItemStateType.NONE, box.GetInfo.itemList[0].state);
			box.onClick_OpenBox();
			Assert.True(ServerFixture.RunUntil(() => box.GetInfo.curr_point == 0, 10f));
			Assert.Equal(0, account.Item((int)ItemIndexType.LUCKY_BOX));
			Assert.Equal((int)S_EventListInfo.EventType.LUCKY_BOX, Assert.Single(account.Gifts).EventIndex);
			// Opened again, the page shows the first gift reached.
			box = OpenEvent<Event_LuckyBox>(Main.OnClick_Event_LuckyBox);
			Assert.Equal(S_Event_LuckyBox.S_ItemInfo.ItemStateType.SALE, box.GetInfo.itemList[0].state);

			// Christmas: the box opened with one of each letter.
			Event_Christmas christmas = OpenEvent<Event_Christmas>(Main.OnClick_Event_Christmas);
			Assert.Equal(1, User.GetItemCount((int)ItemIndexType.CHRISTMAS_M));
			christmas.onClick_Box();
			Assert.True(ServerFixture.RunUntil(() => User.GetItemCount((int)ItemIndexType.CHRISTMAS_M) == 0, 10f));
			Assert.Equal(1, account.ChristmasBoxesOpened);
			Assert.Equal(0, account.Item((int)ItemIndexType.CHRISTMAS_A));
			// Its gift of twenty boxes (the count set up): the hero and buff mailed, not its random box or item set.
			account.ChristmasBoxesOpened = 20;
			christmas = OpenEvent<Event_Christmas>(Main.OnClick_Event_Christmas);
			christmas.GetComponentsInChildren<Event_Christmas_Flag>(true).Single(f => f.Info.price == 20).onClick_Flag();
			christmas.onClick_GetFlagReward();
			Assert.True(ServerFixture.RunUntil(() => account.Gifts.Count == 4, 10f));
			Assert.Equal(new[] { S_GiftInfo.GiftType.HERO, S_GiftInfo.GiftType.BUFF }, account.Gifts.Skip(2).Select(g => g.Type));

			// Chuseok: songpyeon exchanged for the first row's gold.
			Event_Chuseok chuseok = OpenEvent<Event_Chuseok>(Main.OnClick_Event_ChuSeok);
			Event_Chuseok_Item first = chuseok.GetComponentsInChildren<Event_Chuseok_Item>(true)[0];
			Assert.Equal(1, first.GetInfo.index);
			int gold = account.Gold;
			Exchange(first);
			Assert.True(ServerFixture.RunUntil(() => first.GetInfo.exchangeCount == 1, 10f));
			Assert.Equal(5, account.Item((int)ItemIndexType.SONGPYEON));
			Assert.Equal(gold, account.Gold);

			// Each try's reward waits in the mailbox under its event's name: the exchange's gold, taken there, shows in the goods.
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EventUI);
			Assert.True(User.NewInfo.IsGiftBox);
			Main.GetSideUI.Click_MailBox();
			MailBox_Item gift = null;
			Assert.True(ServerFixture.RunUntil(() => (gift = GameHost.GetUI<MailBoxUI>(UI_ID.MailBoxUI)?.GetComponentsInChildren<MailBox_Item>(true)
				.FirstOrDefault(i => i.gameObject.activeInHierarchy && i.transform.Find("lbName").GetComponent<UILabel>().text == "Chuseok event reward")) != null, 10f));
			Assert.Equal(5, User.GiftList.Count);
			gift.Click_Recv();
			Assert.True(ServerFixture.RunUntil(() => User.Gold == gold + 1000, 10f));
			Assert.Equal(gold + 1000, account.Gold);
			Assert.Equal(4, account.Gifts.Count);
		}
	}

	/// <summary>
	/// The bingo lists its four daily missions, each counted by the server from what the account
	/// does that day: the keys a dungeon's start spends reach the keys' mission, whose candy puts a
	/// number on the board.
	/// </summary>
	[Fact]
	public void TheBingoListsItsFourMissions_AndTheKeysADungeonSpendsGiveTheirCandy()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Player");
			ServerAccount account = server.Account;
			Event_Bingo bingo = OpenEvent<Event_Bingo>(Main.OnClick_Event_Bingo);
			string missions = bingo.transform.Find("lbMissionList").GetComponent<UILabel>().text;
			foreach (int mission in new[] { 124101, 124102, 124103, 124104 })
				Assert.Contains(MessageManager.GetMessage((MessageID)mission), missions);
			Assert.False(bingo.transform.Find("btnGetCandy").GetComponent<UIButton>().isEnabled);

			DungeonInfo stone = DungeonTableManager.GetDungeonInfoList(DungeonType.STONE, (int)StoneDungeonType.RED)[0];
			bool started = false;
			MonoSingleton<NetworkManager>.Instance.Send(new StartDungeonPacket(stone.index, (int)DungeonType.STONE, stone.subType, 1),
				p => started = new StartDungeonPacket(p, DungeonType.STONE, stone.subType).ErrorCode == 0);
			Assert.True(ServerFixture.RunUntil(() => started, 10f));
			bingo = OpenEvent<Event_Bingo>(Main.OnClick_Event_Bingo);
			bingo.OnClick_GetCandy();
			Assert.True(ServerFixture.RunUntil(() => account.BingoMap != 0, 10f));
			Assert.Equal(new[] { (int)S_Event_Bingo.MissionDetail.MissionType.KEY }, account.BingoMissionsUsed);
		}
	}

	[Fact]
	public void AnExchange_IsRefusedForTooFewSongpyeon()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Short");
			ServerAccount account = server.Account;
			Event_Chuseok chuseok = OpenEvent<Event_Chuseok>(Main.OnClick_Event_ChuSeok);
			Event_Chuseok_Item last = chuseok.GetComponentsInChildren<Event_Chuseok_Item>(true)[2];
			Assert.True(last.GetInfo.price > account.Item((int)ItemIndexType.SONGPYEON));
			int scrolls = account.Item((int)ItemIndexType.LUXURY_SCROLL);
			Exchange(last);
			GameHost.Run(2f);
			Assert.Equal(0, last.GetInfo.exchangeCount);
			Assert.Equal(10, account.Item((int)ItemIndexType.SONGPYEON));
			Assert.Equal(scrolls, account.Item((int)ItemIndexType.LUXURY_SCROLL));
			Assert.Empty(account.EventExchanges);
		}
	}

	/// <summary>
	/// A won battle finds an event item, the running events taking turns: a new account's first,
	/// a won stone dungeon's, is songpyeon, shown on the result, kept by the account and counted
	/// in the chuseok page's today.
	/// </summary>
	[Fact]
	public void AWonBattleFindsAnEventItem_ShownOnItsResult_AndCountedInChuseoksToday()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount account = DungeonTests.SignIn(server, GameInfoTable.DAILY_DUNGEON_LIMIT);
			int songpyeon = account.Item((int)ItemIndexType.SONGPYEON);
			DungeonTests.Run<Dungeon_Stone>(select =>
			{
				select.OnClick_StoneDungeon();
				Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.StoneDungeonSelectUI), 10f));
				GameHost.GetUI<StoneDungeonSelectUI>(UI_ID.StoneDungeonSelectUI).OnClick_Red();
			});
			BattleResultUI result = GameHost.GetUI<BattleResultUI>(UI_ID.BattleResultUI);
			BattleResult_Item found = result.GetComponentsInChildren<BattleResult_Item>(false)
				.Single(i => i.transform.Find("spIcon").GetComponent<UISprite>().spriteName == ItemTable.GetItemInfo((int)ItemIndexType.SONGPYEON).icon_name);
			int count = account.Item((int)ItemIndexType.SONGPYEON) - songpyeon;
			Assert.True(count > 0);
			Assert.Equal("x" + count, found.transform.Find("lbCount").GetComponent<UILabel>().text);
			Assert.Equal(account.Item((int)ItemIndexType.SONGPYEON), User.GetItemCount((int)ItemIndexType.SONGPYEON));

			result.Event_ESC();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DungeonUI), 20f));
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.MainUI);      // home
			// "Today" against the stand-in's daily limit
			Event_Chuseok chuseok = OpenEvent<Event_Chuseok>(Main.OnClick_Event_ChuSeok);
			Assert.Equal(MessageManager.GetMessage(MessageID.eEvent_Daily_Get, count, 100), chuseok.transform.Find("lbDailyPoint").GetComponent<UILabel>().text);
		}
	}

	/// <summary>
	/// Signed in through midnight: the client's midnight counts the day's join anew and sends it,
	/// and the server, on that request of a new UTC day, starts the daily achievements anew first,
	/// so the join taken the day before is claimed and paid again.
	/// </summary>
	[Fact]
	public void ThroughMidnight_TheDaysJoinIsClaimedAndPaid()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Nightowl");
			ServerAccount account = server.Account;
			int gold = account.Gold;
			JoinRow().OnClick_Complete();
			TakeReward();
			Assert.Equal(gold + 1000, account.Gold);
			GameHost.GetUI<AchievementUI>(UI_ID.AchievementUI).Event_ESC();

			// Midnight: the server's day moves on (its achievements' day one back), the client's midnight counts the join.
			account.AchievementDay = System.DateTime.UtcNow.Date.AddDays(-1);
			Ach.Reset_Daily();
			Assert.True(ServerFixture.RunUntil(() => Ach.GetAchievemenetInfo(AchievementEventType.eDAILY_JOIN).State == AchManager.AchievementState.eCompltable, 10f));
			JoinRow().OnClick_Complete();
			TakeReward();
			Assert.Equal(gold + 2000, account.Gold);
			Assert.Equal(gold + 2000, User.Gold);
		}
	}
}
