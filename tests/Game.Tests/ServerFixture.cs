using System;
using System.Threading;
using Xunit;

/// <summary>
/// The game server stand-in started in the test process on a free port of the host the client's
/// settings file names; the client's GameSetting is pointed at it.
/// </summary>
public sealed class ServerFixture : IDisposable
{
    public readonly GameServer Server;

    public ServerFixture()
    {
        string host;
        int port;
        ServerSettings.Read(null, out host, out port);
        Server = new GameServer(host, 0);
        Server.Start();
    }

    /// <summary> Points the client's settings at this server (after GameHost's reset). </summary>
    public void PointClient()
    {
        MonoSingleton<GameSetting>.Instance.ServerPort = Server.Port;
        MonoSingleton<GameSetting>.Instance.LoginServerPort = Server.Port;
        MonoSingleton<GameSetting>.Instance.WebPort = Server.WebPort;
    }

    /// <summary> Like GameHost.RunUntil, but frames keep pace with the socket threads. </summary>
    public static bool RunUntil(Func<bool> cond, float seconds)
    {
        return GameHost.RunUntil(() => { Thread.Sleep(2); return cond(); }, seconds);
    }

    /// <summary>
    /// From IntroScene through Google (or Facebook) sign-in to the main screen. A new device makes a
    /// new account (terms, nickname, prologue); with second, the last start's device signs in again.
    /// </summary>
    public void SignIn(string nick = "Tester", bool second = false, bool facebook = false)
    {
        GameHost.Start(second);
        PointClient();
        Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.SelectLanguageUI) || GameManager.AppState == GameManager.AppStateType.Running, 30f));
        if (GameHost.IsOpen(UI_ID.SelectLanguageUI))
            GameHost.GetUI<SelectLanguageUI>(UI_ID.SelectLanguageUI).OnClick_OK();
        Assert.True(RunUntil(() => GameManager.AppState == GameManager.AppStateType.Running, 30f));
        GameHost.GetUI<IntroUI>(UI_ID.IntroUI).OnClick_TouchScreen();
        if (facebook)
            GameHost.GetUI<LoginUI>(UI_ID.LoginUI).OnClick_Facebook();
        else
            GameHost.GetUI<LoginUI>(UI_ID.LoginUI).OnClick_Google();
        Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.MainUI) || GameHost.IsOpen(UI_ID.TermsUI), 60f));
        if (second)
            return;
        TermsUI terms = GameHost.GetUI<TermsUI>(UI_ID.TermsUI);
        foreach (UICheckBox box in terms.GetComponentsInChildren<UICheckBox>(true))
            box.value = true;
        terms.OnToggle_Event();
        Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.NicknameUI), 30f));
        NicknameUI nickname = GameHost.GetUI<NicknameUI>(UI_ID.NicknameUI);
        nickname.GetComponentsInChildren<UIInput>(true)[0].value = nick;
        nickname.Click_OK();
        Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 30f));
        GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
        Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.PrologueUI), 30f));
        GameHost.GetUI<PrologueUI>(UI_ID.PrologueUI).Click_Next();
        Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.MainUI), 60f));
    }

    /// <summary> The notice pages a sign-in opens, closed one by one as the player would. </summary>
    public static void CloseNotices()
    {
        while (RunUntil(() => GameHost.IsOpen(UI_ID.WebViewUI), 2f))
            GameHost.GetUI<WebViewUI>(UI_ID.WebViewUI).OnClick_Back();
    }

    /// <summary> The account the last sign-in reached on this server. </summary>
    public ServerAccount Account
    {
        get { return System.Linq.Enumerable.First(Server.Handlers.Accounts, a => a.UserIndex == MonoSingleton<UserInfo>.Instance.UserIndex); }
    }

    public void Dispose()
    {
        Server.Stop();
    }
}
