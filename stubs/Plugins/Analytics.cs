using System.Collections.Generic;

/// <summary>
/// Stands in for the analytics SDK that GoogleAnalytics hands its pages and events to: it records
/// what it is given and sends nothing anywhere.
/// </summary>
public static class Analytics
{
    public static readonly List<string> Screens = new List<string>();
    public static readonly List<string> Events = new List<string>();

    public static void LogScreen(string name)
    {
        Screens.Add(name);
    }

    public static void LogEvent(string category, string action, string label, long value)
    {
        Events.Add(string.Format("{0}/{1}/{2}/{3}", category, action, label, value));
    }
}
