// Stand-in for the game server's account store: an account's world conquest (points, grade, wins
// and losses a region, its opponents and match records, the colosseum's notice) and its empire
// conquest (the stages it opened, their progress and damage, the rewards taken, its daily tickets).
using System;
using System.Collections.Generic;

/// <summary> An account's standing in one world conquest region. </summary>
public class ServerWCRegion
{
    public int Point;
    public int Grade = 1;
    public int OldGrade = 1;
    public int Win;
    public int Lose;
    public readonly List<long> Opponents = new List<long>();            // user indices, the list's order
    public readonly Dictionary<long, int> Results = new Dictionary<long, int>();   // S_WorldConquest.ResultType a fought opponent
    public long RefreshEnd;                 // unix seconds the paid refresh's wait ends
}

/// <summary> A world conquest match as either side records it. </summary>
public class ServerWCMatch
{
    public long Uid;
    public int Region;
    public long OpponentIndex;
    public int Point;                       // the points it gave or took
    public int Result;                      // S_WorldConquest.ResultType, this side's
    public long Time;                       // unix seconds
    public bool Revenged;
}

public partial class ServerAccount
{
    public readonly Dictionary<int, ServerWCRegion> WCRegions = new Dictionary<int, ServerWCRegion>();
    public readonly List<ServerWCMatch> WCMatches = new List<ServerWCMatch>();
    public int WCBattleRegion;              // the region and opponent of ProgressUID's battle
    public long WCBattleOpponent;
    public bool ColosseumEntry;             // cf: a region's first place reached
    public bool ColosseumAlarm;             // calarm: until the notice is confirmed

    public ServerWCRegion WCRegion(int region)
    {
        ServerWCRegion r;
        if (!WCRegions.TryGetValue(region, out r))
            WCRegions[region] = r = new ServerWCRegion();
        return r;
    }
}

/// <summary> An empire conquest stage opened by its owner: its enemies' HP and the attacks on it. </summary>
public class ServerECBattle
{
    public long Duid;
    public int Stage;
    public ServerAccount Owner;
    public long Expire;                     // unix seconds its time ends
    public int[] Hp;                        // each enemy slot's HP left
    public readonly List<ServerECAttack> Log = new List<ServerECAttack>();
    public readonly HashSet<long> Rewarded = new HashSet<long>();   // who took its reward

    public bool Clear { get { return System.Linq.Enumerable.Sum(Hp) == 0; } }
    public long End { get { return Clear ? Log[Log.Count - 1].Time : Expire; } }
}

/// <summary> One battle fought in a stage: who, with which cards, and its damage. </summary>
public class ServerECAttack
{
    public ServerAccount User;
    public int No;
    public int[] Cards;
    public int Damage;
    public long Time;                       // unix seconds
}

public partial class ServerAccount
{
    public long ECClearBits;                // a bit a cleared stage, stage 1 the lowest
    public int ECCashCount;                 // stages opened with diamonds this season
    public ServerECBattle ECBattle;         // the stage of ProgressUID's battle
    public int[] ECCards = new int[0];      // its cards
    public readonly HashSet<int> ECFirstRewards = new HashSet<int>();  // stages whose first clear's reward was given
    public readonly Dictionary<long, long> ECHelperWait = new Dictionary<long, long>();  // a friend's user index → unix seconds its hero helps again
    public DateTime ECTicketDay;            // the UTC day the tickets were last refilled
    public int ECTicketVip;                 // the VIP level they were refilled for

    /// <summary>
    /// The tickets (item 1012), the main reply's `ec_ticket`: each UTC day, and at a VIP level
    /// reached, raised to the level's conquest tickets (VipTable column 5), never lowered, as the
    /// client does at midnight and at a new VIP level.
    /// </summary>
    public int DayECTickets()
    {
        ref int tickets = ref Item((int)ItemIndexType.EC_TICKET);
        if (ECTicketDay < DateTime.UtcNow.Date || VipLevel > ECTicketVip)
            tickets = Math.Max(tickets, ServerTables.Value("VipTable", VipLevel, 5));
        ECTicketDay = DateTime.UtcNow.Date;
        ECTicketVip = VipLevel;
        return tickets;
    }
}
