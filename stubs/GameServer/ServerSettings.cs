// Stand-in for the game server's configuration: the address is the one the client's GameSetting
// reads, ServerIP and ServerPort of Resources/GameSetting.txt (lines of Name=Value), and WebPort,
// where the web pages are answered.
using System;
using System.IO;

public static class ServerSettings
{
    public static void Read(string path, out string host, out int port)
    {
        int webPort;
        Read(path, out host, out port, out webPort);
    }

    public static void Read(string path, out string host, out int port, out int webPort)
    {
        host = null;
        port = 0;
        webPort = 0;
        path = path ?? Path.Combine(AppContext.BaseDirectory, "Resources", "GameSetting.txt");
        foreach (string line in File.ReadAllLines(path))
        {
            int sep = line.IndexOf('=');
            if (line.StartsWith("#") || sep < 0)
                continue;
            string name = line.Substring(0, sep).Trim();
            string value = line.Substring(sep + 1).Trim();
            if (name == "ServerIP") host = value;
            if (name == "ServerPort") port = int.Parse(value);
            if (name == "WebPort") webPort = int.Parse(value);
        }
    }
}
