using System;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial as a new account meets it: it starts on the main screen, each step waits for what
/// it asks for, and a finished tutorial is recorded on the server and not started again.
/// </summary>
[Collection("Engine")]
public class TutorialTests : IClassFixture<ServerFixture>, IDisposable
{
	readonly ServerFixture mServer;

	public TutorialTests(ServerFixture server)
	{
		mServer = server;
	}

	static TutorialManager Tutorial { get { return MonoSingleton<TutorialManager>.Instance; } }
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	static Packet Reply(PacketType type, string json)
	{
		return new Packet(Encoding.UTF8.GetBytes(json.Replace('\'', '"')), type);
	}

	/// <summary>
	/// A fresh app with the server stand-in, signed in with the main reply of an account that has
	/// finished these tutorials.
	/// </summary>
	void SignIn(string tutorials)
	{
		GameHost.Reset();
		GameManager.AppState = GameManager.AppStateType.None;
		MonoSingleton<GameManager>.Instance.StartApplication();
		MonoSingleton<TableManager>.Instance.AllTableLoad();

		mServer.PointClient();
		MonoSingleton<GameSetting>.Instance.LoginServerIP = MonoSingleton<GameSetting>.Instance.ServerIP;

		new UserMainPacket(Reply(PacketType.Res_Main,
			"{'error':0,'status':0,'nick':'Tester','level':1,'exp':0,'last_deck_num':1,'rcu':11,'csb':0," +
			"'cas':10,'equip_slot':30,'lard':0,'cp':20,'bp':5,'kp':3,'gold':1200,'cash':50,'ally_point':0," +
			"'mileage':0,'honor':0,'eta_cp':100,'eta_bp':100,'eta_kp':100,'vl':0,'vp':0," +
			"'items':[],'tutorials':" + tutorials + ",'ti':[],'ct':[1]}"));
	}

	public void Dispose()
	{
		TempValue.IsFirstStart = true;
	}

	static TutorialUI Overlay
	{
		get { return MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TutorialUI, false) as TutorialUI; }
	}

	// The talk the overlay shows (its lbText label).
	static string OverlayText
	{
		get
		{
			foreach (UILabel label in Overlay.GetComponentsInChildren<UILabel>(true))
			{
				if (label.name == "lbText")
					return label.text;
			}
			return null;
		}
	}

	static void Talk(int textId)
	{
		Assert.True(ServerFixture.RunUntil(() => OverlayText == MessageManager.GetMessage(textId), 4f), "talk " + textId);
	}

	[Fact]
	public void ANewAccount_PlaysItsFirstTutorialToItsEnd()
	{
		SignIn("[]");

		// The main screen starts it on opening (the first start's notice and offers seen).
		TempValue.IsFirstStart = false;
		Assert.False(Tutorial.CheckTutorialCondition(TutorialType.SetDeck));
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.MainUI);

		Assert.True(Tutorial.IsPlaying(TutorialType.Intro));
		Talk(399101);
		Overlay.Next();
		Talk(399102);
		Overlay.Next();

		// The focus on the adventure button goes on by itself; the intro is done and the deck
		// tutorial goes on from it.
		Talk(399103);
		Assert.True(Tutorial.IsPlaying(TutorialType.SetDeck));
		Assert.Contains(TutorialType.Intro, User.TutorialList);
		Assert.False(Tutorial.CheckTutorialCondition(TutorialType.Intro));
	}

	[Fact]
	public void AStep_WaitsForTheActionItAsksFor()
	{
		SignIn("[1]");

		Tutorial.StartTutorial(TutorialType.SetDeck);
		Assert.True(Tutorial.IsPlaying(TutorialType.SetDeck));
		Talk(399103);

		// A talk does not go on by a screen's action, only by the overlay's tap.
		Tutorial.NextTutorial();
		GameHost.Run(0.5f);
		Assert.Equal(MessageManager.GetMessage(399103), OverlayText);
		Overlay.Next();

		// The touch on the deck button does not go on by the overlay's tap.
		Tutorial.StepProcess();
		Overlay.Next();
		GameHost.Run(0.5f);
		Assert.NotEqual(MessageManager.GetMessage(399104), OverlayText);
		Tutorial.NextTutorial();
		Talk(399104);
		Overlay.Next();

		// One action, one step: a hero placed, then the deck saved.
		Tutorial.NextTutorial();
		Tutorial.StepProcess();
		Assert.True(Tutorial.IsTutorialPlaying);
		Tutorial.NextTutorial();
		Talk(399105);
		Assert.DoesNotContain(TutorialType.SetDeck, User.TutorialList);
		Overlay.Next();

		Assert.False(Tutorial.IsTutorialPlaying);
		Assert.False(MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.TutorialUI));
		Assert.Contains(TutorialType.SetDeck, User.TutorialList);
	}

	[Fact]
	public void AFinishedTutorial_IsNotStartedAgain()
	{
		SignIn("[1,2]");

		Assert.False(Tutorial.CheckTutorialCondition(TutorialType.Intro));
		Assert.False(Tutorial.CheckTutorialCondition(TutorialType.SetDeck));
		Tutorial.StartTutorial(TutorialType.Intro, true);
		Assert.False(Tutorial.IsTutorialPlaying);

		// The next one waits for the one before it only.
		Assert.True(Tutorial.CheckTutorialCondition(TutorialType.SetDeck_End));
		Assert.False(Tutorial.CheckTutorialCondition(TutorialType.EmployHero));
	}

	/// <summary>
	/// The chapter started from BattleReadyUI played to AdventureResultUI: the map's start pressed
	/// once, then it walks by itself; the boss's talk skipped, a level-up closed; the first living enemy picked.
	/// </summary>
	static bool RunToResult()
	{
		OptionConfig.IsADAuto = true;
		bool started = false, picked = false;
		return ServerFixture.RunUntil(() =>
		{
			AdventureUI map = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AdventureUI, false) as AdventureUI;
			if (!started && map != null && map.IsOpen)
			{
				foreach (UILabel label in map.GetComponentsInChildren<UILabel>(true))
					if (label.name == "lbProgress" && label.text == MessageManager.GetMessage(MessageID.eBattleReady_Start))
					{
						started = true;
						map.GetInfo.Click_Process();
					}
			}
			if (NetworkTests.IsOpen(UI_ID.ConversationUI))
				NetworkTests.GetUI<ConversationUI>(UI_ID.ConversationUI).Skip_Scenario();
			if (NetworkTests.IsOpen(UI_ID.UserLevelUpUI))
				NetworkTests.GetUI<UserLevelUpUI>(UI_ID.UserLevelUpUI).Event_ESC();
			if (SingletonList.IsExist<BattleManager>())
			{
				BattleManager bm = MonoSingleton<BattleManager>.Instance;
				if (bm.BattleState != BattleManager.BattleStateType.SELECT_TARGET)
					picked = false;
				else if (!picked)
					foreach (BattleCard card in bm.GetCardList.Values)
						if (card.IsEnemy && card.HP > 0)
						{
							picked = true;
							bm.Select_Target(card);
							break;
						}
			}
			return NetworkTests.IsOpen(UI_ID.AdventureResultUI);
		}, 600f);
	}

	[Fact]
	public void ANewAccount_RunsItsFirstTutorialsThroughTheirScreens()
	{
		mServer.SignIn("Runner");
		ServerAccount account = System.Linq.Enumerable.Single(mServer.Server.Handlers.Accounts, a => a.Nick == "Runner");

		// The first start's notices closed, the intro starts: two talks, then the adventure
		// button's focus goes on by itself.
		ServerFixture.CloseNotices();
		Assert.True(Tutorial.IsPlaying(TutorialType.Intro));
		Talk(399101);
		Overlay.Next();
		Talk(399102);
		Overlay.Next();
		Talk(399103);
		Assert.True(ServerFixture.RunUntil(() => account.Tutorials.Contains((int)TutorialType.Intro), 10f));

		// The deck: the deck button, a hero placed, the deck saved, each when the step asks for it.
		Overlay.Next();
		MainUI main = NetworkTests.GetUI<MainUI>(UI_ID.MainUI);
		main.GetComponentsInChildren<Main_MainMenu>(true)[0].Click_DeckSetting();
		Talk(399104);
		Overlay.Next();
		DeckSettingUI deck = NetworkTests.GetUI<DeckSettingUI>(UI_ID.DeckSettingUI);
		// The new account's heroes all stand in its deck: one taken out does not move the step,
		// placed again it does.
		UserCardInfo hero = System.Linq.Enumerable.First(User.CardList.Values);
		deck.Click_SlotItem(hero);
		deck.Click_SlotItem(hero);
		GameHost.Run(0.5f);
		Assert.NotEqual(MessageManager.GetMessage(399105), OverlayText);
		deck.Click_Save();
		Talk(399105);
		Overlay.Next();
		Assert.True(ServerFixture.RunUntil(() => account.Tutorials.Contains((int)TutorialType.SetDeck), 10f));
		Assert.False(Tutorial.IsPlaying(TutorialType.SetDeck));

		// Back on the main screen the next one starts: the adventure button, then the campaign.
		NetworkTests.GetUI<QuickMenuUI>(UI_ID.QuickMenuUI).Click_Home();
		Assert.True(ServerFixture.RunUntil(() => Tutorial.IsPlaying(TutorialType.SetDeck_End), 10f));
		Talk(399106);
		Overlay.Next();
		NetworkTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Adventure();
		Assert.True(ServerFixture.RunUntil(() => NetworkTests.IsOpen(UI_ID.CampaignUI), 10f));
		CampaignUI campaign = NetworkTests.GetUI<CampaignUI>(UI_ID.CampaignUI);
		campaign.Click_EpisodeTab(System.Linq.Enumerable.First(campaign.GetComponentsInChildren<Campaign_Episode_Item>(true), e => e.GetEpisodeInfo != null));
		GameHost.Run(1f);
		campaign.GetChapter.Select_Chapter(System.Linq.Enumerable.First(campaign.GetComponentsInChildren<Campaign_Chapter_Item>(true), c => c.GetCampaignInfo != null));
		campaign.GetChapter.Click_AdventureReady();
		Assert.True(ServerFixture.RunUntil(() => NetworkTests.IsOpen(UI_ID.BattleReadyUI), 10f));
		Assert.True(Tutorial.IsPlaying(TutorialType.SetDeck_End));
		NetworkTests.GetUI<BattleReadyUI>(UI_ID.BattleReadyUI).Click_BattleStart();
		Assert.True(ServerFixture.RunUntil(() => account.Tutorials.Contains((int)TutorialType.SetDeck_End), 10f));

		// The first battle's tutorial waits through the chapter (won as BattleTests wins it) for
		// the result, then talks and waits for the touch on the result's stop.
		Assert.True(Tutorial.IsPlaying(TutorialType.EmployHero_Start));
		foreach (UserCardInfo card in User.CardList.Values)
		{
			card.InitLevel(card.GetCardInfo.max_level);
			account.GetCard(card.UniqueIndex).Level = card.Level;
		}
		Assert.True(RunToResult());
		Talk(399107);
		Assert.DoesNotContain((int)TutorialType.EmployHero_Start, account.Tutorials);
		Overlay.Next();
		NetworkTests.GetUI<AdventureResultUI>(UI_ID.AdventureResultUI).Click_Stop();
		Assert.True(ServerFixture.RunUntil(() => account.Tutorials.Contains((int)TutorialType.EmployHero_Start), 10f));

		// Home again, hiring starts: its talk, then the shop's button.
		Assert.True(ServerFixture.RunUntil(() => NetworkTests.IsOpen(UI_ID.MainUI) && Tutorial.IsPlaying(TutorialType.EmployHero), 30f));
		Talk(399108);
		Overlay.Next();
		NetworkTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Shop();
		Assert.True(ServerFixture.RunUntil(() => NetworkTests.IsOpen(UI_ID.ShopUI), 10f));
		ShopUI shop = NetworkTests.GetUI<ShopUI>(UI_ID.ShopUI);
		// The hire offered on the shop's hero tab.
		Assert.True(ServerFixture.RunUntil(() => System.Linq.Enumerable.Any(shop.GetComponentsInChildren<Shop_Item_Hero>(true), i => i.GetCurrInfo != null), 10f));

		// The hire bought at once, the hero shown, its card closed: the talk, then hiring is recorded.
		int heroes = account.Cards.Count;
		System.Linq.Enumerable.First(shop.GetComponentsInChildren<Shop_Item_Hero>(true), i => i.GetCurrInfo != null).Click_ShopItem();
		Assert.True(ServerFixture.RunUntil(() => NetworkTests.IsOpen(UI_ID.ShopGachaUI), 10f));
		Assert.Equal(heroes + 1, account.Cards.Count);
		Assert.True(ServerFixture.RunUntil(() => NetworkTests.IsOpen(UI_ID.CardDetailUI) && !NetworkTests.IsOpen(UI_ID.ShopGachaUI), 20f));
		NetworkTests.GetUI<CardDetailUI>(UI_ID.CardDetailUI).Event_ESC();
		Talk(399109);
		Overlay.Next();
		Assert.True(ServerFixture.RunUntil(() => account.Tutorials.Contains((int)TutorialType.EmployHero), 10f));

		// A second start against the same server starts none of them again.
		mServer.SignIn("Runner", true);
		ServerFixture.CloseNotices();
		GameHost.Run(2f);
		Assert.True(NetworkTests.IsOpen(UI_ID.MainUI));
		Assert.False(Tutorial.IsPlaying(TutorialType.Intro, TutorialType.SetDeck, TutorialType.SetDeck_End, TutorialType.EmployHero_Start, TutorialType.EmployHero));
		Assert.Equal(new[] { (int)TutorialType.Intro, (int)TutorialType.SetDeck, (int)TutorialType.SetDeck_End, (int)TutorialType.EmployHero_Start, (int)TutorialType.EmployHero }, account.Tutorials);
		// The one after them starts instead.
		Assert.True(Tutorial.IsPlaying(TutorialType.EmployHero_Luxury_Main));
	}
}
