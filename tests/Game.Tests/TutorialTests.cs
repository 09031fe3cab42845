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
}
