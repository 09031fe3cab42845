using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The campaign's own path as a new account meets it: its heroes' levels won in battle, a lost
/// battle retried for a skip ticket, a cleared chapter completed at once.
/// </summary>
[Collection("Engine")]
public class CampaignTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	/// <summary>
	/// A new account's heroes, as they start, play the first chapter from BattleReadyUI to its
	/// result: it is cleared and its heroes have gained levels by their exp.
	/// </summary>
	[Fact]
	public void ANewAccountClearsTheFirstChapterItsHeroesGainingLevels()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			ServerAccount account = server.Account;
			Assert.True(BattleTests.RunChapter(null));
			Assert.True(User.IsCampaignClear(1, 1, 1));
			Assert.All(account.DeckCards(1), c => Assert.True(c.Level > 1));
			Assert.All(account.DeckCards(1), c => Assert.Equal(c.Level, User.GetCard(c.Uid).Level));

			// the result's stop: back on the campaign's list, the result closed with the battle
			BattleTests.GetUI<AdventureResultUI>(UI_ID.AdventureResultUI).Click_Stop();
			Assert.True(ServerFixture.RunUntil(() => MonoSingleton<SceneManager>.Instance.GetCurrScene == SceneManager.SceneType.MainScene && BattleTests.IsOpen(UI_ID.CampaignUI), 30f));
			Assert.False(BattleTests.IsOpen(UI_ID.AdventureResultUI));
		}
	}

	/// <summary>
	/// The episode's tab, touched again on its chapters, goes back to the episode list (CampaignUI.prefab
	/// holds a slot an episode of the table) and leaves the campaign unlocked.
	/// </summary>
	[Fact]
	public void BackFromAChapterShowsTheEpisodesUnlocked()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			BattleTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Adventure();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.CampaignUI), 10f));
			CampaignUI campaign = BattleTests.GetUI<CampaignUI>(UI_ID.CampaignUI);
			Campaign_Episode_Item episode = campaign.GetComponentsInChildren<Campaign_Episode_Item>(true).First(e => e.GetEpisodeInfo != null);
			campaign.Click_EpisodeTab(episode);
			GameHost.Run(1f);
			Assert.True(campaign.GetChapter.gameObject.activeSelf);

			campaign.Click_EpisodeTab(episode);
			Assert.True(ServerFixture.RunUntil(() => !BattleTests.IsOpen(UI_ID.LockUI), 5f));
			Assert.True(campaign.GetEpisode.gameObject.activeSelf);
			Assert.False(campaign.GetChapter.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// A skip ticket on the server and in the client, as the main reply's "skip" carries it.
	/// </summary>
	static void GiveSkipTicket(ServerAccount account)
	{
		account.Item((int)ItemIndexType.SKIP_TICKET) = 1;
		User.CampaignImmediatelyCount = 1;
	}

	/// <summary>
	/// Skip tickets come with the VIP level's instant clears (VipTable): none at VIP level 0, and
	/// VIP level 1's three a day in the main reply once a purchase has reached it.
	/// </summary>
	[Fact]
	public void SkipTicketsComeWithTheVipLevelsInstantClears()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Skipper");
			Assert.Equal(0, User.CampaignImmediatelyCount);
			AutoPlayTests.BuyVipLevel();
			server.SignIn("Skipper", true);
			Assert.Equal(3, User.CampaignImmediatelyCount);
			Assert.Equal(3, server.Account.Item((int)ItemIndexType.SKIP_TICKET));
		}
	}

	/// <summary>
	/// A battle lost (its heroes, at their top level, kept at 1 HP and its enemies whole) is fought
	/// again from AdventureResultUI's retry for the chapter's skip ticket, and the run goes on to
	/// its clear.
	/// </summary>
	[Fact]
	public void ALostBattleIsRetriedForASkipTicket()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount account = DungeonTests.SignIn(server, 1);
			GiveSkipTicket(account);
			Assert.True(BattleTests.RunChapter(() =>
			{
				if (!SingletonList.IsExist<BattleManager>() || BattleTests.First(MonoSingleton<BattleManager>.Instance, true) == null)
					return;
				// the heroes kept at 1 HP and the enemies whole, so the battle is lost whatever the route
				foreach (BattleCard card in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
					if (card.HP > 0)
						card.HP = card.IsEnemy ? card.GetUserCardInfo.TotalStatus.hp : 1;
			}));
			BattleTests.GetUI<AdventureResultUI>(UI_ID.AdventureResultUI).Click_Retry();
			BattleTests.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			// (the retry's cost plays in real time before it is asked for, so the wait is long)
			Assert.True(ServerFixture.RunUntil(() => !BattleTests.IsOpen(UI_ID.AdventureResultUI), 60f));
			Assert.Equal(0, account.Item((int)ItemIndexType.SKIP_TICKET));
			Assert.Equal(0, User.CampaignImmediatelyCount);
			Assert.True(BattleTests.Play(null));
			Assert.True(User.IsCampaignClear(1, 1, 1));
		}
	}

	/// <summary>
	/// A battle paused from BattleUI's stop (BattleStopUI) holds still, its time stopped; closed,
	/// it goes on at the chosen speed to the run's result.
	/// </summary>
	[Fact]
	public void ABattleIsPausedAndResumed()
	{
		using (ServerFixture server = new ServerFixture())
		{
			DungeonTests.SignIn(server, 1);
			bool paused = false;
			Assert.True(BattleTests.RunChapter(() =>
			{
				if (paused || !BattleTests.IsOpen(UI_ID.BattleUI) || !SingletonList.IsExist<BattleManager>() || BattleTests.First(MonoSingleton<BattleManager>.Instance, true) == null)
					return;
				paused = true;
				BattleManager bm = MonoSingleton<BattleManager>.Instance;
				BattleTests.GetUI<BattleUI>(UI_ID.BattleUI).Click_Stop();
				Assert.True(BattleTests.IsOpen(UI_ID.BattleStopUI));
				Assert.Equal(0f, Time.timeScale);
				int turns = bm.GetTurnCount;
				GameHost.Run(3f);
				Assert.Equal(turns, bm.GetTurnCount);
				BattleTests.GetUI<BattleStopUI>(UI_ID.BattleStopUI).Event_ESC();
				Assert.Equal(OptionConfig.BattleSpeed, Time.timeScale);
			}));
			Assert.True(paused);
			Assert.True(User.IsCampaignClear(1, 1, 1));
		}
	}

	/// <summary>
	/// A cleared chapter completed at once from BattleReadyUI for a skip ticket and its energy:
	/// ImmediatelyCompleteUI shows the run's gains, the boss's card among them; with no ticket left
	/// the server refuses it.
	/// </summary>
	[Fact]
	public void AClearedChapterIsCompletedAtOnce()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			ServerAccount account = server.Account;
			GiveSkipTicket(account);
			account.SetCampaignClear(10101);
			User.SetCampaignClear(1, 1, 1);
			int gold = account.Gold, heroes = account.Cards.Count;

			BattleReadyUI ready = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleReadyUI) as BattleReadyUI;
			ready.Set_Campaign(CampaignTable.GetCampaignInfo(10101));
			ready.Click_Immediately_Complete_1();
			BattleTests.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.ImmediatelyCompleteUI), 10f));
			Assert.Equal(0, account.Item((int)ItemIndexType.SKIP_TICKET));
			Assert.Equal(0, User.CampaignImmediatelyCount);
			Assert.True(account.Gold > gold);
			Assert.Equal(account.Gold, User.Gold);
			Assert.Equal(account.Energy, User.Energy);
			Assert.True(account.Cards.Count > heroes);
			Assert.NotNull(User.GetCard(account.Cards.Last().Uid));

			// none left: the server refuses it and gives nothing
			gold = account.Gold;
			heroes = account.Cards.Count;
			MonoSingleton<NetworkManager>.Instance.Send(new CompleteCampaignImmediatelyPacket(10101, 1, 1), packet => { });
			GameHost.Run(1f);
			Assert.Equal(gold, account.Gold);
			Assert.Equal(heroes, account.Cards.Count);
		}
	}

	/// <summary>
	/// A special campaign found (as a route's special event finds it) shows on the first episode's
	/// chapters after a sign-in; started from BattleReadyUI for its key, its route of special events
	/// and battles is played to the boss and the result, which shows what the route found and lets
	/// the player go on; its clear counted.
	/// </summary>
	[Fact]
	public void ASpecialCampaignIsPlayedAndRewarded()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			ServerAccount account = server.Account;
			account.SpecialCampaigns[7001] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
			server.SignIn("Tester", true);
			foreach (UserCardInfo card in User.CardList.Values)
			{
				card.InitLevel(card.GetCardInfo.max_level);
				account.GetCard(card.UniqueIndex).Level = card.Level;
			}
			Assert.Contains(User.SpecialAdventureList, a => a.Index == 7001);
			int keys = account.Key;

			BattleTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Adventure();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.CampaignUI), 10f));
			CampaignUI campaign = BattleTests.GetUI<CampaignUI>(UI_ID.CampaignUI);
			campaign.Click_EpisodeTab(campaign.GetComponentsInChildren<Campaign_Episode_Item>(true).First(e => e.GetEpisodeInfo != null));
			GameHost.Run(1f);
			Campaign_Chapter_Special special = campaign.GetComponentsInChildren<Campaign_Chapter_Special>(true)[0];
			Assert.True(special.gameObject.activeInHierarchy);
			special.OnClick_Stage();
			campaign.GetChapter.Click_AdventureReady();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.BattleReadyUI), 10f));
			BattleTests.GetUI<BattleReadyUI>(UI_ID.BattleReadyUI).Click_BattleStart();
			Assert.True(BattleTests.Play(null));
			AdventureResult_Get[] found = BattleTests.GetUI<AdventureResultUI>(UI_ID.AdventureResultUI).GetComponentsInChildren<AdventureResult_Get>(false);
			Assert.Equal(MonoSingleton<AdventureManager>.Instance.GetEventList.Count, found.Length);
			Assert.All(found.Where(f => !BattleTests.Find<Transform>(f, "goBoss").gameObject.activeSelf), f => Assert.StartsWith("icon_", BattleTests.Find<UISprite>(f, "spIcon").spriteName));
			Assert.True(ServerFixture.RunUntil(() => !BattleTests.IsOpen(UI_ID.LockUI), 20f));
			Assert.Equal(keys - 1, account.Key);
			Assert.Equal(1, account.SpecialClears[7001]);
			Assert.Equal(0L, account.ProgressUID);
		}
	}
}
