// Stand-in for the Google Play Games and Facebook SDKs that GPGSManager and FBManager hand on to.
// There is no account service here: Login signs in a local account, one per provider, whose id is
// kept in PlayerPrefs (so a second start signs in the same account) and whose token is that id.
// Achievements, scores and the "show" calls are recorded, nothing more.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SignIn
{
    public enum Provider { Google, Facebook }

    public static readonly List<string> Achievements = new List<string>();
    public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
    public static int ShowCount;

    /// <summary> Calls back with success, the account id and its token. </summary>
    public static void Login(Provider provider, Action<bool, string, string> callback)
    {
        string key = "SignIn_" + provider;
        string id = PlayerPrefs.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(id))
        {
            id = provider.ToString().ToLowerInvariant() + "-" + Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(key, id);
            PlayerPrefs.Save();
        }
        callback(true, id, id);
    }

    public static void ReportAchievement(string id, int steps)
    {
        Achievements.Add(id + ":" + steps);
    }

    public static void ReportScore(string board, long value)
    {
        Scores[board] = value;
    }

    public static void Show(string what)
    {
        ShowCount++;
    }
}
