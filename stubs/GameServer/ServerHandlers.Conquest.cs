// Stand-in for the game server's conquest requests: world conquest (its seasons, a region's points
// and grade, opponents from the other accounts with their saved defend decks, battles, records,
// ranking), the colosseum's notice, and empire conquest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    // The stand-in's seasons and amounts, which no table of the client holds: the first season runs
    // SeasonDays from the server's start and each next starts SeasonBreakDays after the last ends;
    // a won world conquest battle gives WCWinPoint and the loser loses WCLosePoint (not below 0), a
    // grade (star) is WCGradePoint points up to WCTopGrade; honor for a win and a loss; the wait
    // after a free refresh, during which a refresh is the paid one.
    const int SeasonDays = 7, SeasonBreakDays = 1, WCWinPoint = 20, WCLosePoint = 10, WCGradePoint = 20, WCTopGrade = 5;
    const int WCWinHonor = 100, WCLoseHonor = 20, WCRefreshSeconds = 600, WCOpponentCount = 5;
    // An opened empire conquest stage runs ECBattleSeconds (as the client's own timer counts) and
    // its reward waits ECRewardSeconds after it ends; a friend's hero that helped in a battle waits
    // ECHelperWaitSeconds before it helps again, and a reset of its wait costs what
    // EmpireConquestFriendResetUI shows (ECResetFP friendship points a hero while they last, else
    // ECResetCash diamonds). A helper's support reward is multiplied by the bonus of its support
    // rank (its damage's place among the stage's helpers): ECSupportBonus, ranks 1 to 5, as
    // ECGet_Item shows them.
    const int ECBattleSeconds = 3600, ECRewardSeconds = 172800, ECHelperWaitSeconds = 21600, ECResetFP = 100, ECResetCash = 30;
    static readonly int[] ECSupportBonus = { 5, 4, 3, 2, 2 };
    const long SeasonCycle = (SeasonDays + SeasonBreakDays) * 86400L;
    static readonly long sSeasonStart = Now;
    int mSeason = 1;                    // the season whose points and clears the accounts hold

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
        mTable[PacketType.Req_Get_User_Level] = (s, req, res) => res["level"] = Find((long)req["user_index"]).Level;

        mTable[PacketType.Req_Get_EC_Progress_Detail] = ECDetail;
        mTable[PacketType.Req_Get_All_EC_Battle_Progress] = ECProgress;
        mTable[PacketType.Req_Open_EC] = ECOpen;
        mTable[PacketType.Req_Get_EC_Friend_Cards] = ECFriendCards;
        mTable[PacketType.Req_Start_EC_Battle] = ECStart;
        mTable[PacketType.Req_End_EC_Battle] = ECEnd;
        mTable[PacketType.Req_Giveup_EC_Battle] = (s, req, res) => s.Account.ProgressUID = 0;
        mTable[PacketType.Req_Get_Specific_EC_Battle_Progress] = ECParticipants;
        mTable[PacketType.Req_Get_EC_Battle_Participant_Attack_Log] = ECAttackLog;
        mTable[PacketType.Req_Request_EC_Reward] = ECReward;
        mTable[PacketType.Req_Init_EC_Friend_Wait_Time] = ECResetWait;
    }

    /// <summary> The season running, or in its break the one ended: 1 from the server's start. </summary>
    static int SeasonNo { get { return 1 + (int)((Now - sSeasonStart) / SeasonCycle); } }

    static long SeasonEnd { get { return sSeasonStart + (SeasonNo - 1) * SeasonCycle + SeasonDays * 86400L; } }

    static bool SeasonBreak { get { return Now >= SeasonEnd; } }

    /// <summary> The season: its number, its end and the next one's start. </summary>
    static void Season(JsonObject res)
    {
        res["season"] = SeasonNo;
        res["csed"] = SeasonEnd;
        res["nssd"] = SeasonEnd + SeasonBreakDays * 86400L;
    }

    /// <summary>
    /// At a new season's start every account's world conquest standing starts anew (its points,
    /// grade, wins and losses; the grade it had kept as the old one), and its empire conquest clears,
    /// diamond openings and first-clear rewards.
    /// </summary>
    void NewSeason()
    {
        if (mSeason == SeasonNo)
            return;
        mSeason = SeasonNo;
        foreach (ServerAccount a in Accounts)
        {
            foreach (int region in a.WCRegions.Keys.ToList())
                a.WCRegions[region] = new ServerWCRegion { OldGrade = a.WCRegions[region].Grade };
            a.ECClearBits = 0;
            a.ECCashCount = 0;
            a.ECFirstRewards.Clear();
        }
    }

    /// <summary>
    /// The colosseum's flags and each region's standing, with its winner: the first of the region's
    /// ranking, once it has points.
    /// </summary>
    void WCInfo(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        res["cf"] = a.ColosseumEntry;
        res["calarm"] = a.ColosseumAlarm;
        res["info"] = new JsonArray(Enum.GetValues<RegionType>().Where(r => r != RegionType.NONE).Select(r =>
        {
            ServerWCRegion wc = a.WCRegion((int)r);
            ServerAccount w = RankedBy((int)r).FirstOrDefault(u => u.WCRegion((int)r).Point > 0);
            return (JsonNode)new JsonObject {
                ["r"] = (int)r, ["grade"] = wc.Grade, ["old_grade"] = wc.OldGrade, ["point"] = wc.Point, ["win"] = wc.Win,
                ["lose"] = wc.Lose, ["wu"] = w?.UserIndex ?? 0, ["wgno"] = 1, ["wnick"] = w?.Nick ?? "", ["wrci"] = w == null ? 0 : Leader(w),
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

    /// <summary> The region's opponents as last drawn, each with the result of its battle; status 1 in a season's break. </summary>
    void WCOpponents(ServerAccount a, int region, JsonObject res)
    {
        if (SeasonBreak)
        {
            res["status"] = 1;
            return;
        }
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
    /// refresh starts the wait; a paid one (within it) takes nothing, as its reply carries no goods
    /// the client reads.
    /// </summary>
    void WCRefresh(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int region = (int)req["region"];
        ServerWCRegion wc = a.WCRegion(region);
        wc.Opponents.Clear();
        wc.Results.Clear();
        wc.Opponents.AddRange(Accounts.Where(o => o != a && o.Nick != null && DefendDeck(o, region).Any(c => c != null))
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
            ["ci"] = c?.Index ?? 0, ["cu"] = c?.Uid ?? 0, ["cl"] = c?.Level ?? 0, ["bll"] = c?.BreakLimit ?? 0,
        }).ToArray());
    }

    static int Leader(ServerAccount a)
    {
        return a.GetCard(a.RepresentativeCard)?.Index ?? 0;
    }

    /// <summary>
    /// A battle against the opponent at pos (or the one of the match to revenge), a sword spent
    /// (error 350 without one); the opponent's defend deck comes with the progress id. Status 1 in a
    /// season's break.
    /// </summary>
    void WCStart(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        if (SeasonBreak)
        {
            res["status"] = 1;
            return;
        }
        if (a.Sword < 1)
        {
            res["error"] = 350;
            return;
        }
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
                .Select(c => (JsonNode)new JsonObject { ["cu"] = c.Uid, ["cl"] = c.Level, ["ce"] = c.Exp }).ToArray());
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
        if (win)
            a.Did(S_Event_Bingo.MissionDetail.MissionType.PVP, 1);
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
        return Accounts.Where(a => a.Nick != null).OrderByDescending(a => a.WCRegion(region).Point).ToList();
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

    // 제국정벌: the stages opened on the server, every account's

    readonly List<ServerECBattle> mECBattles = new List<ServerECBattle>();

    bool Running(ServerECBattle b)
    {
        return !b.Clear && b.Expire > Now;
    }

    /// <summary>
    /// The season, the account's cleared stages and diamond openings, its running stage, whether a
    /// reward waits, and how many of the others' stages run at each stage.
    /// </summary>
    void ECDetail(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        Season(res);
        res["bit"] = a.ECClearBits;
        res["cc"] = a.ECCashCount;
        res["my_stage"] = mECBattles.Where(b => b.Owner == a && Running(b)).Select(b => b.Stage).FirstOrDefault();
        res["r"] = mECBattles.Any(b => Rewardable(a, b));
        res["pi"] = new JsonArray(mECBattles.Where(b => b.Owner != a && Running(b)).GroupBy(b => b.Stage)
            .Select(g => (JsonNode)new JsonObject { ["si"] = g.Key, ["oc"] = g.Count() }).ToArray());
    }

    /// <summary> An ended stage the account owned or fought in, whose reward it has not taken. </summary>
    bool Rewardable(ServerAccount a, ServerECBattle b)
    {
        return !Running(b) && (b.Owner == a || b.Log.Any(l => l.User == a)) && !b.Rewarded.Contains(a.UserIndex)
            && b.End + ECRewardSeconds > Now;
    }

    /// <summary>
    /// Status 0: the stage's running battles, with the time they have left; status 1: the ended
    /// ones whose reward waits, with the time since they ended.
    /// </summary>
    void ECProgress(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        bool running = (int)req["status"] == 0;
        IEnumerable<ServerECBattle> list = running ? mECBattles.Where(b => Running(b) && b.Stage == (int)req["stage"]) : mECBattles.Where(b => Rewardable(a, b));
        res["d"] = new JsonArray(list.Select(b =>
        {
            JsonObject d = new JsonObject {
                ["duid"] = b.Duid, ["stage"] = b.Stage, ["oui"] = b.Owner.UserIndex, ["ogno"] = 1, ["onick"] = b.Owner.Nick,
            };
            if (running)
            {
                d["eta_expire"] = b.Expire - Now;
                d["pf"] = mAccounts.Values.Any(u => u.ECBattle == b && u.ProgressUID != 0);
                d["rh_total"] = b.Hp.Sum();
            }
            else
            {
                d["eta_expire"] = Math.Max(1, Now - b.End);        // the client counts the reward's wait from it
                d["clear"] = b.Clear;
            }
            return (JsonNode)d;
        }).ToArray());
    }

    /// <summary>
    /// A stage opened with a ticket or, with cash 1, with diamonds (ECOpenPriceTable: the price of
    /// the area by the season's diamond openings); its enemies' HP from ECBattleTable. Status 1 in a
    /// season's break.
    /// </summary>
    void ECOpen(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int stage = (int)req["stage"];
        if (SeasonBreak)
        {
            res["status"] = 1;
            return;
        }
        if ((int)req["cash"] == 1)
        {
            a.Cash -= ServerTables.ECOpenPrice(a.ECCashCount, ServerTables.ECStageArea(stage));
            a.ECCashCount++;
        }
        else
        {
            a.DayECTickets();
            a.Item((int)ItemIndexType.EC_TICKET) -= 1;
        }
        ServerECBattle b = new ServerECBattle { Duid = mNextProgressUid++, Stage = stage, Owner = a, Expire = Now + ECBattleSeconds, Hp = ServerTables.ECStageHp(stage) };
        mECBattles.Add(b);
        res["duid"] = b.Duid;
        res["cc"] = a.ECCashCount;
    }

    /// <summary>
    /// The other accounts' representative cards (the client keeps its friends'), each with the
    /// seconds it still waits after helping the account.
    /// </summary>
    void ECFriendCards(ServerSession s, JsonObject req, JsonObject res)
    {
        res["card"] = new JsonArray(Accounts.Where(o => o != s.Account && o.GetCard(o.RepresentativeCard) != null).Select(o =>
        {
            ServerCard c = o.GetCard(o.RepresentativeCard);
            return (JsonNode)new JsonObject {
                ["coui"] = o.UserIndex, ["cogno"] = 1, ["cuid"] = c.Uid, ["ci"] = c.Index, ["cl"] = c.Level, ["bll"] = c.BreakLimit,
                ["eta"] = Math.Max(0, s.Account.ECHelperWait.GetValueOrDefault(o.UserIndex) - Now),
            };
        }).ToArray());
    }

    /// <summary> The waits of the friends' heroes sent (frui) ended, each paid in friendship points while they last, else in diamonds. </summary>
    void ECResetWait(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int fp = 0, cash = 0;
        foreach (JsonNode friend in (JsonArray)req["frui"])
        {
            if (fp + ECResetFP <= a.AllyPoint)
                fp += ECResetFP;
            else
                cash += ECResetCash;
            a.ECHelperWait.Remove((long)friend);
        }
        a.AllyPoint -= fp;
        a.Cash -= cash;
        res["ulp"] = fp;
        res["uc"] = cash;
        res["tlp"] = a.AllyPoint;
        res["tc"] = a.Cash;
    }

    /// <summary>
    /// A battle in a running stage for the stage's keys (status 4 for too few, 1 for a stage ended,
    /// 5 in a season's break): its enemies' HP left, and a helper's friendship with the stage's owner.
    /// </summary>
    void ECStart(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerECBattle b = mECBattles.FirstOrDefault(x => x.Duid == (long)req["duid"]);
        // no keys while the free empire conquest event runs; a free start (fef) when it does not
        // run answers status 2, a paid one while it does 3
        bool free = Runs(S_EventListInfo.EventType.FREE_EC);
        int keys = free ? 0 : ServerTables.ECStageKeys(b.Stage);
        if (SeasonBreak)
        {
            res["status"] = 5;
            return;
        }
        if (!Running(b))
        {
            res["status"] = 1;
            return;
        }
        if ((int)req["fef"] != (free ? 1 : 0))
        {
            res["status"] = free ? 3 : 2;
            return;
        }
        if (a.Key < keys)
        {
            res["status"] = 4;
            return;
        }
        a.Key -= keys;
        a.Did(S_Event_Bingo.MissionDetail.MissionType.KEY, keys);
        if (req.ContainsKey("fr_ui"))
            a.ECHelperWait[(long)req["fr_ui"]] = Now + ECHelperWaitSeconds;
        a.ECBattle = b;
        a.ECCards = ((JsonArray)req["card_uid"]).Select(uid => a.GetCard((long)uid)?.Index ?? 0).ToArray();
        Progress(a, res);
        res["rh"] = new JsonArray(b.Hp.Select(hp => (JsonNode)hp).ToArray());
        res["use_bp"] = keys;
        res["tlp"] = a.Friendship.GetValueOrDefault(b.Owner.UserIndex);
    }

    /// <summary> The damage done (rh_delta a slot) taken from the stage's HP and logged; the account's total. </summary>
    void ECEnd(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerECBattle b = a.ECBattle;
        JsonArray delta = (JsonArray)req["rh_delta"];
        for (int i = 0; i < b.Hp.Length; i++)
            b.Hp[i] = Math.Max(0, b.Hp[i] + (int)delta[i]);
        b.Log.Add(new ServerECAttack { User = a, No = b.Log.Count + 1, Cards = a.ECCards, Damage = (int)req["dd"], Time = Now });
        if (b.Clear)
            b.Owner.ECClearBits |= 1L << (b.Stage - 1);
        if (b.Clear)
            Alarm(a, S_ChatInfo.EventType.eClearEC, ServerTables.Value("ECStageTable", b.Stage, 1));
        a.ProgressUID = 0;
        res["total_dd"] = b.Log.Where(l => l.User == a).Sum(l => l.Damage);
    }

    /// <summary> Everyone who fought in the stage, with their damage, and whether they fight now. </summary>
    void ECParticipants(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerECBattle b = mECBattles.First(x => x.Duid == (long)req["duid"]);
        res["p"] = new JsonArray(b.Log.Select(l => l.User).Distinct().Select(u => (JsonNode)new JsonObject {
            ["ui"] = u.UserIndex, ["gno"] = 1, ["nick"] = u.Nick, ["rci"] = Leader(u),
            ["dd"] = b.Log.Where(l => l.User == u).Sum(l => l.Damage), ["a"] = u.ECBattle == b && u.ProgressUID != 0,
        }).ToArray());
    }

    /// <summary> A participant's battles in the stage, all on one page. </summary>
    void ECAttackLog(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerECBattle b = mECBattles.First(x => x.Duid == (long)req["duid"]);
        res["log"] = new JsonArray(b.Log.Where(l => l.User.UserIndex == (long)req["pui"]).Select(l => (JsonNode)new JsonObject {
            ["no"] = l.No, ["ci"] = new JsonArray(l.Cards.Select(c => (JsonNode)c).ToArray()), ["dd"] = l.Damage,
        }).ToArray());
    }

    /// <summary>
    /// An ended stage's reward, once: for a clear the stage's first-clear reward (ECStageTable's
    /// first reward, the owner's first clear of it) and its clear reward (the second; a helper's is
    /// the support reward, with its support rank's bonus), each an ECRewardTable row's item.
    /// </summary>
    void ECReward(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerECBattle b = mECBattles.First(x => x.Duid == (long)req["duid"]);
        JsonArray items = new JsonArray();
        if (Rewardable(a, b) && b.Clear)
        {
            int[] rewards = ServerTables.ECStageRewards(b.Stage);
            if (b.Owner == a && a.ECFirstRewards.Add(b.Stage))
                items.Add(ECRewardItem(a, rewards[0], S_ECRewardItem.RewardType.FIRST_CLEAR, 0));
            if (b.Owner == a)
                items.Add(ECRewardItem(a, rewards[1], S_ECRewardItem.RewardType.CLEAR, 0));
            else
                items.Add(ECRewardItem(a, rewards[1], S_ECRewardItem.RewardType.SUPPORT, SupportRank(a, b)));
        }
        b.Rewarded.Add(a.UserIndex);
        res["items"] = items;
    }

    /// <summary> A helper's place among the stage's helpers by their damage, 1 the most. </summary>
    static int SupportRank(ServerAccount a, ServerECBattle b)
    {
        Func<ServerAccount, int> damage = u => b.Log.Where(l => l.User == u).Sum(l => l.Damage);
        return 1 + b.Log.Select(l => l.User).Distinct().Count(u => u != b.Owner && damage(u) > damage(a));
    }

    /// <summary> A reward's item given, its count by the bonus of a support rank (cb, 0 for none). </summary>
    static JsonNode ECRewardItem(ServerAccount a, int reward, S_ECRewardItem.RewardType type, int rank)
    {
        int[] item = ServerTables.ECReward(reward);
        int count = item[1] * (rank >= 1 && rank <= ECSupportBonus.Length ? ECSupportBonus[rank - 1] : 1);
        a.Item(item[0]) += count;
        return new JsonObject {
            ["type"] = (int)S_ECRewardItem.ItemType.ITEM, ["rt"] = (int)type, ["cb"] = rank,
            ["gii"] = item[0], ["giq"] = count, ["tiq"] = a.Item(item[0]),
        };
    }
}
