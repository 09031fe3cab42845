// Stand-in for the game's server: the console start. Listens on 127.0.0.1 at the login server
// port of the client's settings file (src/Resources, copied beside the build), or at --port N, and
// answers the web pages at its WebPort, or at --web-port N; --settings PATH reads another settings
// file; --level N starts each new account at level N; --events A,B,... names the events it runs
// (S_EventListInfo.EventType numbers; 1,3,4,8 by default).
using System;
using System.Linq;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        string settings = null, events = null;
        int port = -1, webPort = -1, level = 1;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            if (args[i] == "--web-port") webPort = int.Parse(args[i + 1]);
            if (args[i] == "--settings") settings = args[i + 1];
            if (args[i] == "--level") level = int.Parse(args[i + 1]);
            if (args[i] == "--events") events = args[i + 1];
        }

        string host;
        int settingsPort;
        int settingsWebPort;
        ServerSettings.Read(settings, out host, out settingsPort, out settingsWebPort);
        GameServer server = new GameServer(host, port >= 0 ? port : settingsPort, webPort >= 0 ? webPort : settingsWebPort);
        server.Handlers.StartLevel = level;
        if (events != null)
            server.Handlers.Events = events.Split(',').Select(e => (S_EventListInfo.EventType)int.Parse(e)).ToList();
        server.Start();
        Thread.Sleep(Timeout.Infinite);
    }
}
