// Stand-in for the game server's account store: an account's achievements (each one's count and
// whether its reward is taken), its hero challenge's start, what it has done in the events, and the
// free mileage its battles earned today.
using System;
using System.Collections.Generic;

public partial class ServerAccount
{
    public readonly Dictionary<int, int> AchievementCounts = new Dictionary<int, int>();
    public readonly HashSet<int> AchievementRewards = new HashSet<int>();
    public DateTimeOffset HeroChallengeStart = DateTimeOffset.UtcNow;
    public int BingoPage = 1;
    public int BingoMap;                // a bit a number on the board
    public int BingoRewardMap;          // a bit a line's reward taken
    public readonly List<int> BingoMissionsUsed = new List<int>();
    public int LuckyBoxesOpened;
    public int ChristmasBoxesOpened;
    public readonly Dictionary<string, int> EventExchanges = new Dictionary<string, int>();    // by event and exchange index
    public DateTime FreeMileageDay;     // the UTC day of FreeMileage
    public int FreeMileage;             // the free mileage earned that day

    /// <summary> The running events' items, which a new account starts with. </summary>
    void StartEvents()
    {
        foreach (KeyValuePair<int, int> item in ServerHandlers.EventStartItems)
            Item(item.Key) += item.Value;
    }
}
