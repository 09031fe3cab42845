// Stand-in for the game server's account store: an account's achievements (each one's count and
// whether its reward is taken; the daily ones start anew each UTC day), its hero challenge's start,
// what it has done in the events (the bingo's daily missions: what it did that UTC day; the event
// items its won battles found, and the songpyeon among them that UTC day), and the free mileage
// its battles earned today.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class ServerAccount
{
    public readonly Dictionary<int, int> AchievementCounts = new Dictionary<int, int>();
    public readonly HashSet<int> AchievementRewards = new HashSet<int>();
    public DateTime AchievementDay;     // the UTC day the daily achievements last started anew
    public DateTimeOffset HeroChallengeStart = DateTimeOffset.UtcNow;
    public int BingoPage = 1;
    public int BingoMap;                // a bit a number on the board
    public int BingoRewardMap;          // a bit a line's reward taken
    public readonly List<int> BingoMissionsUsed = new List<int>();     // today's missions whose candy is taken
    public DateTime BingoDay;           // the UTC day of BingoDeeds and BingoMissionsUsed
    public readonly Dictionary<int, int> BingoDeeds = new Dictionary<int, int>();     // by mission, what the account did that day
    public int LuckyBoxesOpened;
    public int ChristmasBoxesOpened;
    public readonly Dictionary<string, int> EventExchanges = new Dictionary<string, int>();    // by event and exchange index
    public DateTime FreeMileageDay;     // the UTC day of FreeMileage
    public int FreeMileage;             // the free mileage earned that day
    public int EventFinds;              // the event items its won battles found, the events taking turns
    public DateTime SongpyeonDay;       // the UTC day of SongpyeonFound
    public int SongpyeonFound;          // the songpyeon its won battles found that day

    /// <summary> Counts n of a bingo mission's deed (a hire, energy or keys used, an arena battle won) done now. </summary>
    public void Did(S_Event_Bingo.MissionDetail.MissionType mission, int n)
    {
        NewBingoDay();
        BingoDeeds[(int)mission] = BingoDeeds.GetValueOrDefault((int)mission) + n;
    }

    /// <summary> A new UTC day starts the bingo's daily missions anew. </summary>
    public void NewBingoDay()
    {
        if (BingoDay == DateTime.UtcNow.Date)
            return;
        BingoDay = DateTime.UtcNow.Date;
        BingoDeeds.Clear();
        BingoMissionsUsed.Clear();
    }

    /// <summary> A new UTC day starts the daily achievements anew, the day's join counted. </summary>
    public void NewAchievementDay()
    {
        if (AchievementDay == DateTime.UtcNow.Date)
            return;
        AchievementDay = DateTime.UtcNow.Date;
        foreach (int ai in AchievementCounts.Keys.Concat(AchievementRewards).Where(ai => ((AchievementEventType)ai).ToString().StartsWith("eDAILY")).ToList())
        {
            AchievementCounts.Remove(ai);
            AchievementRewards.Remove(ai);
        }
        AchievementCounts[(int)AchievementEventType.eDAILY_JOIN] = 1;
    }

    /// <summary> The running events' items, which a new account starts with. </summary>
    void StartEvents()
    {
        foreach (KeyValuePair<int, int> item in ServerHandlers.EventStartItems)
            Item(item.Key) += item.Value;
    }
}
