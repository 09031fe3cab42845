/*
 * Runs the game host from a cold start and checks what the player sees on the way. On first start
 * only the English entry is offered, and choosing it leads through the intro to a login screen. On
 * a second start the saved language is read back and the choice is skipped. Two further tests
 * check message formatting once system text is set up, and the lifetime of a MonoSingleton: made
 * on first access under the DontDestroy root, and made anew after it is destroyed.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The start: IntroScene through the language choice and the intro to the login screen, and the
// rules it rests on.
public class StartTests
{
	/// <summary>
	/// Reads the private langInfo array by reflection. If that field is renamed, GetField returns
	/// null and the next line throws.
	/// </summary>
	static SelectLanguageUI.LanguageInfo[] LanguageEntries(SelectLanguageUI ui)
	{
		FieldInfo f = typeof(SelectLanguageUI).GetField("langInfo", BindingFlags.Instance | BindingFlags.NonPublic);
		return (SelectLanguageUI.LanguageInfo[])f.GetValue(ui);
	}

	/// <summary>
	/// Runs the onClick delegates of each entry whose type matches, as a touch on its check button
	/// would, then confirms with OK. If no entry matches, only OK is pressed.
	/// </summary>
	static void ChooseLanguage(LanguageType lang)
	{
		SelectLanguageUI select = GameHost.GetUI<SelectLanguageUI>(UI_ID.SelectLanguageUI);
		foreach (SelectLanguageUI.LanguageInfo info in LanguageEntries(select))
		{
			if (info.type == lang)
				EventDelegate.Execute(info.btnCheck.onClick);
		}
		select.OnClick_OK();
	}

	[Fact]
	public void FirstStartGoesFromLanguageChoiceThroughIntroToLogin()
	{
		GameHost.Start();

		Assert.True(GameHost.RunUntil(() => GameHost.IsOpen(UI_ID.SelectLanguageUI), 3f));
		SelectLanguageUI select = GameHost.GetUI<SelectLanguageUI>(UI_ID.SelectLanguageUI);
		foreach (SelectLanguageUI.LanguageInfo info in LanguageEntries(select))
		{
			// On a first start the English entry is the only one whose root is shown; every other
			// entry must be hidden.
			bool valid = info.type == LanguageType.ENGLISH;
			Assert.Equal(valid, info.goRoot.activeSelf);
		}

		ChooseLanguage(LanguageType.ENGLISH);

		IntroUI intro = null;
		// intro is assigned inside the predicate, so it holds the open IntroUI once RunUntil
		// succeeds. The wait also needs AppState to reach Running within 10 seconds.
		Assert.True(GameHost.RunUntil(() => (intro = GameHost.GetUI<IntroUI>(UI_ID.IntroUI)) != null && GameManager.AppState == GameManager.AppStateType.Running, 10f));
		Assert.False(GameHost.IsOpen(UI_ID.SelectLanguageUI));
		// The analytics screens must be logged in exactly this order by the time the intro runs.
		Assert.Equal(new[] { "START_APP", "NEWBIE", "PERMISSION", "CONFIG", "PATCH", "LOAD", "LOGIN" }, Analytics.Screens.ToArray());
		Assert.True(intro.transform.Find("goTouchScreen").gameObject.activeSelf);

		intro.OnClick_TouchScreen();
		// One frame after the touch is enough for LoginUI to open and for the touch prompt to
		// hide.
		GameHost.Frame();

		Assert.True(GameHost.IsOpen(UI_ID.LoginUI));
		Assert.False(intro.transform.Find("goTouchScreen").gameObject.activeSelf);
		LoginUI login = GameHost.GetUI<LoginUI>(UI_ID.LoginUI);
		Assert.True(login.transform.Find("goGuest").gameObject.activeSelf);
		Assert.True(login.transform.Find("goGoogle").gameObject.activeSelf);
		Assert.True(login.transform.Find("goFacebook").gameObject.activeSelf);
		Assert.False(login.transform.Find("goDev").gameObject.activeSelf);
	}

	[Fact]
	public void SecondStartReadsTheSavedLanguageAndSkipsTheChoice()
	{
		GameHost.Start();
		Assert.True(GameHost.RunUntil(() => GameHost.IsOpen(UI_ID.SelectLanguageUI), 3f));
		ChooseLanguage(LanguageType.ENGLISH);
		Assert.True(GameHost.RunUntil(() => GameHost.IsOpen(UI_ID.IntroUI), 5f));

		// Restarts the host with true after the first start has saved English. The language screen
		// must then never open.
		GameHost.Start(true);

		Assert.True(GameHost.RunUntil(() => GameHost.IsOpen(UI_ID.IntroUI), 5f));
		Assert.Null(GameHost.GetUI<SelectLanguageUI>(UI_ID.SelectLanguageUI));
		Assert.Equal(LanguageType.ENGLISH, OptionConfig.Language);
		// Messages now come from the saved language, so eConfirm reads "OK".
		Assert.Equal("OK", MessageManager.GetMessage(MessageID.eConfirm));
	}

	[Fact]
	public void MessagesFormatTheirArgumentsAndShowMissingOnesByName()
	{
		GameHost.Reset();
		MonoSingleton<SystemText>.Instance.Init(LanguageType.ENGLISH);

		// The enum id and its int value give the same text, with the argument put into the quotes.
		Assert.Equal("Use \"Ann\" as your name?", MessageManager.GetMessage(MessageID.eConfirmNickName, "Ann"));
		Assert.Equal("Use \"Ann\" as your name?", MessageManager.GetMessage((int)MessageID.eConfirmNickName, "Ann"));
		// A message id that has no text comes back as its own name.
		Assert.Equal("eHero_Enchant", MessageManager.GetMessage(MessageID.eHero_Enchant));
	}

	[Fact]
	public void SingletonIsMadeOnceUnderTheDontDestroyRootAndFoundAgain()
	{
		GameHost.Reset();
		// Right after Reset no GameSetting exists; reading Instance is what creates it.
		Assert.False(SingletonList.IsExist<GameSetting>());

		GameSetting first = MonoSingleton<GameSetting>.Instance;

		Assert.Same(first, GameSetting.Instance);
		Assert.True(SingletonList.IsExist<GameSetting>());
		// The new singleton is parented under the DontDestroy singleton's transform.
		Assert.Same(MonoSingleton<DontDestroy>.Instance.transform, first.transform.parent);
		Assert.Equal("127.0.0.1", first.ServerIP);

		// Destroy alone is not checked. After one frame the list no longer holds it, and Instance
		// builds a different object.
		first.Destroy();
		GameHost.Frame();

		Assert.False(SingletonList.IsExist<GameSetting>());
		Assert.NotSame(first, MonoSingleton<GameSetting>.Instance);
	}
}
