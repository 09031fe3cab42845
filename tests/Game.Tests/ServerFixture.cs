using System;
using System.Threading;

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
    }

    /// <summary> Like GameHost.RunUntil, but frames keep pace with the socket threads. </summary>
    public static bool RunUntil(Func<bool> cond, float seconds)
    {
        return GameHost.RunUntil(() => { Thread.Sleep(2); return cond(); }, seconds);
    }

    public void Dispose()
    {
        Server.Stop();
    }
}
