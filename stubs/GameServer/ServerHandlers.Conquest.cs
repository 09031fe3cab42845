// Stand-in for the game server's conquest requests: world conquest (its season, a region's points
// and grade, opponents from the other accounts with their saved defend decks, battles, records,
// ranking), the colosseum's notice, and empire conquest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    // The stand-in's season and amounts, which no table of the client holds: a season runs
    // SeasonDays from the server's start and the next starts SeasonBreakDays after it; a won world
    // conquest battle gives WCWinPoint and the loser loses WCLosePoint (not below 0), a grade (star)
    // is WCGradePoint points up to WCTopGrade; honor for a win and a loss; the paid refresh's wait.
    const int SeasonDays = 7, SeasonBreakDays = 1, WCWinPoint = 20, WCLosePoint = 10, WCGradePoint = 20, WCTopGrade = 5;
    const int WCWinHonor = 10, WCLoseHonor = 2, WCRefreshSeconds = 600, WCOpponentCount = 5;
    static readonly long sSeasonEnd = Now + SeasonDays * 86400L;

    static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

    void AddConquestHandlers()
    {
        mTable[PacketType.Req_Get_WorldConquest_Status] = (s, req, res) => Season(res);
        mTable[PacketType.Req_Get_WorldConquest_Info] = WCInfo;
        mTable[PacketType.Req_Get_WorldConquest_Point] = (s, req, res) => WCPoint(s.Account, (int)req["region"], res);
        mTable[PacketType.Req_Get_WorldConquest_Opponents] = (s, req, res) => WCOpponents(s.Account, (int)req["region"], res);
        mTable[PacketType.Req_Refresh_WorldConquest_Opponents] = WCRefresh;
        mTable[PacketType.Req_Start_WorldConquest_Battle] = WCStart;
        mTable[PacketType.Req_End_WorldConquest_Battle] = WCEnd;
        mTable[PacketType.Req_GiveUp_WorldConquest_Battle] = (s, req, res) => WCResult(s.Account, (int)S_WorldConquest.ResultType.LOSE, res);
        mTable[PacketType.Req_Get_WorldConquest_Match_Result] = WCMatches;
        mTable[PacketType.Req_Confirm_Colosseum_Alarm] = (s, req, res) => s.Account.ColosseumAlarm = false;
    }

    /// <summary> The running season: its number, its end and the next one's start. </summary>
    static void Season(JsonObject res)
    {
        res["season"] = 1;
        res["csed"] = sSeasonEnd;
        res["nssd"] = sSeasonEnd + SeasonBreakDays * 86400L;
    }

    /// <summary> The colosseum's flags and each region's standing, with no winner of a last season. </summary>
    void WCInfo(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        res["cf"] = a.ColosseumEntry;
        res["calarm"] = a.ColosseumAlarm;
        res["info"] = new JsonArray(Enum.GetValues<RegionType>().Where(r => r != RegionType.NONE).Select(r =>
        {
            ServerWCRegion wc = a.WCRegion((int)r);
            return (JsonNode)new JsonObject {
                ["r"] = (int)r, ["grade"] = wc.Grade, ["old_grade"] = wc.OldGrade, ["point"] = wc.Point,
                ["win"] = wc.Win, ["lose"] = wc.Lose, ["wu"] = 0, ["wgno"] = 0, ["wnick"] = "", ["wrci"] = 0,
            };
        }).ToArray());
    }

    static void WCPoint(ServerAccount a, int region, JsonObject res)
    {
        ServerWCRegion wc = a.WCRegion(region);
        res["honor"] = a.Honor;
        res["point"] = wc.Point;
        res["grade"] = wc.Grade;
        res["win"] = wc.Win;
        res["lose"] = wc.Lose;
    }

    /// <summary> The region's opponents as last drawn, each with the result of its battle. </summary>
    void WCOpponents(ServerAccount a, int region, JsonObject res)
    {
        ServerWCRegion wc = a.WCRegion(region);
        res["opponents"] = new JsonArray(wc.Opponents.Select(Find).Select(o =>
        {
            int result;
            wc.Results.TryGetValue(o.UserIndex, out result);
            return (JsonNode)new JsonObject {
                ["ui"] = o.UserIndex, ["rci"] = Leader(o), ["up"] = o.WCRegion(region).Point,
                ["nick"] = o.Nick, ["level"] = o.Level, ["mr"] = result,
            };
        }).ToArray());
        if (wc.RefreshEnd > Now)
            res["eta_refresh"] = wc.RefreshEnd - Now;
    }

    /// <summary>
    /// New opponents: the other named accounts that saved a defend deck for the region. A free
    /// refresh starts the wait before the next; a paid one asks none.
    /// </summary>
    void WCRefresh(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int region = (int)req["region"];
        ServerWCRegion wc = a.WCRegion(region);
        wc.Opponents.Clear();
        wc.Results.Clear();
        wc.Opponents.AddRange(mAccounts.Values.Where(o => o != a && o.Nick != null && DefendDeck(o, region).Any(c => c != null))
            .OrderBy(o => mRandom.Next()).Take(WCOpponentCount).Select(o => o.UserIndex));
        if ((int)req["free"] == 1)
            wc.RefreshEnd = Now + WCRefreshSeconds;
        WCOpponents(a, region, res);
    }

    /// <summary> The account's defend deck of a region, five slots (null where empty). </summary>
    static List<ServerCard> DefendDeck(ServerAccount a, int region)
    {
        List<long> deck;
        a.Decks.TryGetValue(100 + region, out deck);
        return Enumerable.Range(0, 5).Select(i => deck != null && i < deck.Count ? a.GetCard(deck[i]) : null).ToList();
    }

    /// <summary> A defend deck as the client reads it: ci, cu, cl, bll a slot, 0 where empty. </summary>
    static JsonArray DefendDeckJson(ServerAccount a, int region)
    {
        return new JsonArray(DefendDeck(a, region).Select(c => (JsonNode)new JsonObject {
            ["ci"] = c?.Index ?? 0, ["cu"] = c?.Uid ?? 0, ["cl"] = c?.Level ?? 0, ["bll"] = 0,
        }).ToArray());
    }

    static int Leader(ServerAccount a)
    {
        return a.GetCard(a.RepresentativeCard)?.Index ?? 0;
    }

    /// <summary>
    /// A battle against the opponent at pos (or the one of the match to revenge), a sword spent;
    /// the opponent's defend deck comes with the progress id.
    /// </summary>
    void WCStart(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int region = (int)req["region"];
        long match = (long)req["mui"];
        ServerWCMatch revenge = a.WCMatches.FirstOrDefault(m => m.Uid == match);
        a.WCBattleRegion = region;
        a.WCBattleOpponent = revenge != null ? revenge.OpponentIndex : a.WCRegion(region).Opponents[(int)req["pos"]];
        if (revenge != null)
            revenge.Revenged = true;
        a.Sword -= 1;
        a.Decks[200 + region] = ((JsonArray)req["cards"]).Select(c => (long)c).ToList();
        Progress(a, res);
        res["cards"] = DefendDeckJson(Find(a.WCBattleOpponent), region);
    }

    /// <summary> A battle's end: a won one also gives gold and exp and the deck's cards. </summary>
    void WCEnd(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int result = (int)req["result"];
        res["result"] = result;
        if (result == (int)S_WorldConquest.ResultType.WIN)
        {
            a.Gold += BattleGold;
            a.AddExp(BattleExp);
            res["get_gold"] = BattleGold;
            res["get_exp"] = BattleExp;
            res["cards"] = new JsonArray(a.Decks[200 + a.WCBattleRegion].Select(a.GetCard).Where(c => c != null)
                .Select(c => (JsonNode)new JsonObject { ["cu"] = c.Uid, ["cl"] = c.Level, ["ce"] = 0 }).ToArray());
        }
        WCResult(a, result, res);
    }

    /// <summary>
    /// The points, grade, wins and losses of both sides and a match record each; the attacker's
    /// honor. A draw changes no points. First place of a region opens the colosseum, with its notice.
    /// </summary>
    void WCResult(ServerAccount a, int result, JsonObject res)
    {
        int region = a.WCBattleRegion;
        ServerAccount o = Find(a.WCBattleOpponent);
        ServerWCRegion mine = a.WCRegion(region), theirs = o.WCRegion(region);
        bool win = result == (int)S_WorldConquest.ResultType.WIN;
        int point = 0;
        if (result != (int)S_WorldConquest.ResultType.DRAW)
        {
            point = win ? WCWinPoint : -Math.Min(WCLosePoint, mine.Point);
            int theirPoint = win ? -Math.Min(WCLosePoint, theirs.Point) : WCWinPoint;
            Score(mine, point, win);
            Score(theirs, theirPoint, !win);
            int theirResult = win ? (int)S_WorldConquest.ResultType.LOSE : (int)S_WorldConquest.ResultType.WIN;
            o.WCMatches.Add(new ServerWCMatch { Uid = mNextProgressUid++, Region = region, OpponentIndex = a.UserIndex, Point = theirPoint, Result = theirResult, Time = Now });
        }
        a.WCMatches.Add(new ServerWCMatch { Uid = mNextProgressUid++, Region = region, OpponentIndex = o.UserIndex, Point = point, Result = result, Time = Now, Revenged = true });
        a.WCRegion(region).Results[o.UserIndex] = result;
        int honor = win ? WCWinHonor : WCLoseHonor;
        a.Honor += honor;
        a.ProgressUID = 0;
        foreach (ServerAccount first in new[] { a, o }.Where(u => !u.ColosseumEntry && u.WCRegion(region).Point > 0 && RankedBy(region)[0] == u))
            first.ColosseumEntry = first.ColosseumAlarm = true;
        res["get_point"] = point;
        res["point"] = mine.Point;
        res["grade"] = mine.Grade;
        res["get_honor"] = honor;
        res["total_honor"] = a.Honor;
    }

    static void Score(ServerWCRegion wc, int point, bool win)
    {
        wc.Point += point;
        wc.OldGrade = wc.Grade;
        wc.Grade = Math.Min(WCTopGrade, 1 + wc.Point / WCGradePoint);
        if (win)
            wc.Win++;
        else
            wc.Lose++;
    }

    /// <summary> The named accounts by their points in the region, the most first. </summary>
    List<ServerAccount> RankedBy(int region)
    {
        return mAccounts.Values.Where(a => a.Nick != null).OrderByDescending(a => a.WCRegion(region).Point).ToList();
    }

    /// <summary> The region's matches of the account, the latest first. </summary>
    void WCMatches(ServerSession s, JsonObject req, JsonObject res)
    {
        int region = (int)req["region"];
        res["matches"] = new JsonArray(s.Account.WCMatches.Where(m => m.Region == region).Reverse().Select(m =>
        {
            ServerAccount o = Find(m.OpponentIndex);
            return (JsonNode)new JsonObject {
                ["mu"] = m.Uid, ["oui"] = o.UserIndex, ["nick"] = o.Nick, ["ul"] = o.Level, ["lci"] = Leader(o),
                ["p"] = m.Point, ["mr"] = m.Result, ["ps"] = Now - m.Time, ["ra"] = m.Revenged,
            };
        }).ToArray());
    }
}
