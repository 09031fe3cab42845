// Stand-in for the game server's achievements, hero challenge and events: the account's progress of
// each achievement of the client's tables and its rewards, the hero challenge's days, the events
// the stand-in runs (their lists, pages and tries, whose rewards go by mail, and the event items
// found in won battles) and the campaign's events (the buffs the account's routes found), from the
// request and the account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    // The stand-in's events and amounts, which no table of the client holds: the events it runs
    // (--events) and the days they run from the server's start (the mileage shop's event opens the shop's mileage
    // rows, and while it runs a battle's reward gives free mileage, up to a most a UTC day), the hero challenge's days from an account's making,
    // the songpyeon that won battles find in a UTC day at most (chuseok's daily limit), the event
    // items a won battle finds (songpyeon, lucky boxes, and Christmas letters: the finds that make
    // one box, which takes one of each letter), the event items a new account
    // starts with (songpyeon, a lucky box, one of each Christmas letter), the bingo's daily missions
    // (each the deeds of a UTC day it asks: heroes hired, energy used, keys used, arena battles won), the chuseok exchange (index, price,
    // most exchanges, item, count), the lucky box's gifts (index, boxes opened, item, count), a
    // box's prizes (item, count), a try's status when the account has too few of the event's
    // items, and the message each event's rewards are mailed with (the mailbox shows it as the
    // sender, one text for every language; no S_GiftInfo.SendType names these events, so their
    // event type is 0).
    public List<S_EventListInfo.EventType> Events = new List<S_EventListInfo.EventType> {
        S_EventListInfo.EventType.CHUSEOK, S_EventListInfo.EventType.BINGO,
        S_EventListInfo.EventType.LUCKY_BOX, S_EventListInfo.EventType.CHRISTMAS,
    };
    const int EventDays = 7;
    public const int MileageShopDays = 7, FreeMileagePerRun = 20, FreeMileageDayMost = 100;
    public const int AttendDiamonds = 10;       // the attendance's reward, mailed at a day's first sign-in
    const int HeroChallengeDays = 7, ChuseokDailyLimit = 100;
    const int SongpyeonFound = 10, LuckyBoxesFound = 1, ChristmasFindsPerBox = 2;
    public static readonly Dictionary<int, int> EventStartItems = new Dictionary<int, int> {
        { (int)ItemIndexType.SONGPYEON, 10 }, { (int)ItemIndexType.LUCKY_BOX, 1 },
        { (int)ItemIndexType.CHRISTMAS_M, 1 }, { (int)ItemIndexType.CHRISTMAS_E, 1 }, { (int)ItemIndexType.CHRISTMAS_R, 1 },
        { (int)ItemIndexType.CHRISTMAS_Y, 1 }, { (int)ItemIndexType.CHRISTMAS_C, 1 }, { (int)ItemIndexType.CHRISTMAS_H, 1 },
        { (int)ItemIndexType.CHRISTMAS_I, 1 }, { (int)ItemIndexType.CHRISTMAS_S, 1 }, { (int)ItemIndexType.CHRISTMAS_T, 1 },
        { (int)ItemIndexType.CHRISTMAS_A, 1 },
    };
    static readonly Dictionary<S_Event_Bingo.MissionDetail.MissionType, int> BingoMissions = new Dictionary<S_Event_Bingo.MissionDetail.MissionType, int> {
        { S_Event_Bingo.MissionDetail.MissionType.EMPLOY, 1 }, { S_Event_Bingo.MissionDetail.MissionType.ENEGY, 6 },
        { S_Event_Bingo.MissionDetail.MissionType.KEY, 2 }, { S_Event_Bingo.MissionDetail.MissionType.PVP, 1 },
    };
    static readonly int[][] ChuseokExchanges = {
        new[] { 1, 5, 5, (int)ItemIndexType.GOLD, 1000 },
        new[] { 2, 10, 3, (int)ItemIndexType.DIAMOND, 50 },
        new[] { 3, 30, 1, (int)ItemIndexType.LUXURY_SCROLL, 1 },
    };
    static readonly int[][] LuckyBoxGifts = {
        new[] { 1, 1, (int)ItemIndexType.GOLD, 1000 },
        new[] { 2, 5, (int)ItemIndexType.DIAMOND, 50 },
        new[] { 3, 10, (int)ItemIndexType.LUXURY_SCROLL, 1 },
    };
    static readonly int[][] BoxPrizes = {
        new[] { (int)ItemIndexType.GOLD, 500 }, new[] { (int)ItemIndexType.DIAMOND, 10 }, new[] { (int)ItemIndexType.NORMAL_SCROLL, 1 },
    };
    const int TooFewItems = 2;
    static readonly Dictionary<S_EventListInfo.EventType, string> EventMailMessages = new Dictionary<S_EventListInfo.EventType, string> {
        { S_EventListInfo.EventType.CHUSEOK, "Chuseok event reward" },
        { S_EventListInfo.EventType.BINGO, "Bingo event reward" },
        { S_EventListInfo.EventType.LUCKY_BOX, "Lucky box event reward" },
        { S_EventListInfo.EventType.CHRISTMAS, "Christmas event reward" },
    };

    readonly DateTimeOffset mStarted = DateTimeOffset.UtcNow;
    readonly Dictionary<int, ServerAchievementRow> mAchievements = ServerTables.Achievements();

    void AddEventsHandlers()
    {
        mTable[PacketType.Req_Get_Event] = CampaignEvents;
        mTable[PacketType.Req_Get_Achievement_List] = AchievementList;
        mTable[PacketType.Req_Update_Achievement] = UpdateAchievement;
        mTable[PacketType.Req_Request_Achievement_Reward] = AchievementReward;
        mTable[PacketType.Req_Get_User_Event_List] = (s, req, res) =>
            res["etl"] = new JsonArray(Events.Where(Runs).Select(t => (JsonNode)new JsonObject { ["et"] = (int)t, ["eta"] = EventSeconds(EventDays) }).ToArray());
        mTable[PacketType.Req_Get_User_Event_List_Detail] = EventDetail;
        mTable[PacketType.Req_Try_User_Event] = TryEvent;
    }

    /// <summary> Whether the stand-in runs the event now. </summary>
    bool Runs(S_EventListInfo.EventType type)
    {
        return Events.Contains(type) && EventSeconds(EventDays) > 0;
    }

    /// <summary> A chapter's gold times this: 2 while the double gold event runs. </summary>
    int GoldTimes { get { return Runs(S_EventListInfo.EventType.GOLD_DOUBLE) ? 2 : 1; } }

    /// <summary> The seconds left of an event that runs that many days from the server's start. </summary>
    int EventSeconds(int days)
    {
        return Math.Max(0, (int)(mStarted.AddDays(days) - DateTimeOffset.UtcNow).TotalSeconds);
    }

    /// <summary>
    /// The seconds left of the mileage shop's event: the shop list's mileage rows while it runs, with
    /// this as their ee (and MileageShopDays in seconds as msps).
    /// </summary>
    public int MileageShopSeconds { get { return EventSeconds(MileageShopDays); } }

    /// <summary>
    /// While the mileage shop's event runs, the free mileage of a reward for that many runs, within
    /// the day's most: get_mil, today_free_mil, today_free_max_mil and total_mil.
    /// </summary>
    void FreeMileage(ServerAccount a, int runs, JsonObject res)
    {
        if (MileageShopSeconds == 0)
            return;
        if (a.FreeMileageDay < DateTime.UtcNow.Date)
        {
            a.FreeMileageDay = DateTime.UtcNow.Date;
            a.FreeMileage = 0;
        }
        int mileage = Math.Min(FreeMileagePerRun * runs, FreeMileageDayMost - a.FreeMileage);
        a.FreeMileage += mileage;
        a.Mileage += mileage;
        res["get_mil"] = mileage;
        res["today_free_mil"] = a.FreeMileage;
        res["today_free_max_mil"] = FreeMileageDayMost;
        res["total_mil"] = a.Mileage;
    }

    /// <summary>
    /// An event item found in a won battle, kept by the account: the running events take turns,
    /// songpyeon while today's are under the chuseok's daily limit, a lucky box, or Christmas
    /// letters, of the letter the account holds fewest of. Its index and count; null while none runs.
    /// </summary>
    int[] FindEventItem(ServerAccount a)
    {
        int today = SongpyeonToday(a), letters = ItemIndexType.CHRISTMAS_L - ItemIndexType.CHRISTMAS_M + 1;
        int[][] finds = new[] {
            Runs(S_EventListInfo.EventType.CHUSEOK) && today < ChuseokDailyLimit ? new[] { (int)ItemIndexType.SONGPYEON, Math.Min(SongpyeonFound, ChuseokDailyLimit - today) } : null,
            Runs(S_EventListInfo.EventType.LUCKY_BOX) ? new[] { (int)ItemIndexType.LUCKY_BOX, LuckyBoxesFound } : null,
            Runs(S_EventListInfo.EventType.CHRISTMAS) ? new[] { Enumerable.Range((int)ItemIndexType.CHRISTMAS_M, letters).OrderBy(i => a.Item(i)).First(), letters / ChristmasFindsPerBox } : null,
        }.Where(f => f != null).ToArray();
        if (finds.Length == 0)
            return null;
        int[] find = finds[a.EventFinds++ % finds.Length];
        a.Item(find[0]) += find[1];
        if (find[0] == (int)ItemIndexType.SONGPYEON)
        {
            a.SongpyeonFound = today + find[1];
            a.SongpyeonDay = DateTime.UtcNow.Date;
        }
        return find;
    }

    /// <summary> A won battle's reward: the event item found, as eii and eiq. </summary>
    void EventItemFound(ServerAccount a, JsonObject res)
    {
        int[] found = FindEventItem(a);
        if (found == null)
            return;
        res["eii"] = found[0];
        res["eiq"] = found[1];
    }

    /// <summary> The songpyeon the account's won battles found this UTC day. </summary>
    static int SongpyeonToday(ServerAccount a)
    {
        return a.SongpyeonDay == DateTime.UtcNow.Date ? a.SongpyeonFound : 0;
    }

    /// <summary>
    /// The campaign's events: each running buff a route found, on the chapter of its route, or a
    /// special campaign's route, on its episode.
    /// </summary>
    void CampaignEvents(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        res["ace"] = new JsonArray(a.BuffEvents.Where(b => a.Buffs.GetValueOrDefault(b.Key) > DateTime.UtcNow).Select(b => (JsonNode)new JsonObject {
            ["eu"] = b.Key, ["er"] = b.Value[0], ["ei"] = b.Value[1], ["bi"] = b.Key,
            ["rs"] = (int)(a.Buffs[b.Key] - DateTime.UtcNow).TotalSeconds,
        }).ToArray());
    }

    /// <summary>
    /// Every achievement of the tables with the account's count and taken reward (each achievement
    /// request on a new UTC day starts the daily ones anew first); the hero challenge's whole
    /// reward counts the challenge's tasks whose rewards are taken. While the challenge runs, its
    /// day and the seconds it has left.
    /// </summary>
    void AchievementList(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        a.NewAchievementDay();
        res["ach"] = new JsonArray(mAchievements.Keys.Select(ai => (JsonNode)new JsonObject {
            ["ai"] = ai, ["cc"] = AchievementCount(a, ai), ["r"] = a.AchievementRewards.Contains(ai),
        }).ToArray());
        TimeSpan since = DateTimeOffset.UtcNow - a.HeroChallengeStart;
        if (since.TotalDays < HeroChallengeDays)
        {
            res["hcd"] = (int)since.TotalDays + 1;
            res["eta_hc"] = (int)(TimeSpan.FromDays(HeroChallengeDays) - since).TotalSeconds;
        }
    }

    /// <summary>
    /// The account's count of an achievement; one of having heroes counts the account's heroes as
    /// AchManager.Check_HaveHero does (their rows name no grade), a count the client makes at
    /// sign-in without sending it.
    /// </summary>
    int AchievementCount(ServerAccount a, int ai)
    {
        if (ai == (int)AchievementEventType.eHC_CLEAR_ALL)
            return mAchievements.Count(r => r.Value.Day > 0 && a.AchievementRewards.Contains(r.Key));
        int count;
        a.AchievementCounts.TryGetValue(ai, out count);
        if (((AchievementEventType)ai).ToString().Contains("HAVE_HERO"))
            count = Math.Max(count, a.Cards.Count);
        return count;
    }

    /// <summary> The client sends an achievement when its count reaches the table's need. </summary>
    void UpdateAchievement(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAchievementRow row;
        s.Account.NewAchievementDay();
        if (mAchievements.TryGetValue((int)req["ai"], out row))
            s.Account.AchievementCounts[(int)req["ai"]] = row.Need;
    }

    /// <summary> An achievement's two rewards, once it is reached: error 350 before, 351 once taken. </summary>
    void AchievementReward(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int ai = (int)req["ai"];
        ServerAchievementRow row;
        a.NewAchievementDay();
        if (!mAchievements.TryGetValue(ai, out row) || AchievementCount(a, ai) < row.Need)
        {
            res["error"] = 350;
            return;
        }
        if (!a.AchievementRewards.Add(ai))
        {
            res["error"] = 351;
            return;
        }
        JsonArray got = new JsonArray();
        foreach (int[] reward in row.Rewards.Where(r => r[0] != 0))
        {
            if (reward[0] == (int)AchievementInfo.RewardType.eExp)
            {
                a.AddExp(reward[2]);
                got.Add(new JsonObject { ["it"] = reward[0], ["ue"] = a.Exp, ["ul"] = a.Level });
            }
            else
                got.Add(Give(a, reward));
        }
        res["gi"] = got;
    }

    /// <summary> An item (type 1) or a hero (type 2) given: the reward's row as the replies read it. </summary>
    static JsonObject Give(ServerAccount a, int[] reward)
    {
        if (reward[0] == (int)RewardType.HERO)
        {
            ServerCard card = a.AddCard(reward[1]);
            return new JsonObject { ["it"] = reward[0], ["ii"] = card.Index, ["cu"] = card.Uid };
        }
        a.Item(reward[1]) += reward[2];
        return new JsonObject { ["it"] = reward[0], ["ii"] = reward[1], ["iq"] = reward[2], ["tiq"] = a.Item(reward[1]) };
    }

    /// <summary> An event's page; status 1 for one the stand-in does not run. </summary>
    void EventDetail(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        S_EventListInfo.EventType type = (S_EventListInfo.EventType)(int)req["et"];
        if (!Runs(type))
        {
            res["status"] = 1;
            return;
        }
        res["et"] = (int)type;
        switch (type)
        {
            case S_EventListInfo.EventType.CHUSEOK:
                res["eii"] = -1;
                res["eiq"] = a.Item((int)ItemIndexType.SONGPYEON);
                res["geiq"] = SongpyeonToday(a);
                res["mgeiq"] = ChuseokDailyLimit;
                res["ril"] = new JsonArray(ChuseokExchanges.Select(e => (JsonNode)new JsonObject {
                    ["ri"] = e[0], ["nv"] = e[1], ["mrp"] = e[2], ["rc"] = Exchanges(a, type, e[0]),
                }).ToArray());
                break;
            case S_EventListInfo.EventType.BINGO:
                res["pbnc"] = BingoCandies(a).Count;
                res["bpn"] = a.BingoPage;
                res["bsb"] = a.BingoMap;
                res["brsb"] = a.BingoRewardMap;
                res["daily_mission"] = new JsonArray(BingoMissions.Keys.Select(m => (JsonNode)new JsonObject {
                    ["mi"] = (int)m, ["mv"] = a.BingoDeeds.GetValueOrDefault((int)m), ["mmv"] = BingoMissions[m],
                    ["used"] = a.BingoMissionsUsed.Contains((int)m),
                }).ToArray());
                break;
            case S_EventListInfo.EventType.LUCKY_BOX:
                res["eii"] = (int)ItemIndexType.LUCKY_BOX;
                res["eiq"] = a.Item((int)ItemIndexType.LUCKY_BOX);
                res["eigc"] = a.LuckyBoxesOpened;
                res["ril"] = new JsonArray(LuckyBoxGifts.Select(g => (JsonNode)new JsonObject {
                    ["ri"] = g[0], ["nv"] = g[1], ["rc"] = Exchanges(a, type, g[0]),
                }).ToArray());
                break;
            case S_EventListInfo.EventType.CHRISTMAS:
                res["eigc"] = a.ChristmasBoxesOpened;
                res["ril"] = new JsonArray(ServerTables.ChristmasPrices().Select(p => (JsonNode)new JsonObject {
                    ["nv"] = p, ["rc"] = Exchanges(a, type, p),
                }).ToArray());
                break;
        }
    }

    static int Exchanges(ServerAccount a, S_EventListInfo.EventType type, int index)
    {
        int count;
        a.EventExchanges.TryGetValue(type + ":" + index, out count);
        return count;
    }

    /// <summary> The bingo's missions reached and not yet turned into a number: a candy each. </summary>
    List<int> BingoCandies(ServerAccount a)
    {
        a.NewBingoDay();
        return BingoMissions.Where(m => a.BingoDeeds.GetValueOrDefault((int)m.Key) >= m.Value && !a.BingoMissionsUsed.Contains((int)m.Key))
            .Select(m => (int)m.Key).ToList();
    }

    /// <summary>
    /// One try of an event (et, est, sli): an exchange, a bingo number, a line's or page's reward, a
    /// box opened, a gift taken. Status 1 for an event the stand-in does not run, TooFewItems when
    /// the account has too few of what it costs (or the gift is not reached or already taken); what
    /// it costs is taken at once, its rewards are mailed (TryUserEventPacket marks the mailbox).
    /// </summary>
    void TryEvent(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        S_EventListInfo.EventType type = (S_EventListInfo.EventType)(int)req["et"];
        int est = (int)req["est"], sli = (int)req["sli"];
        if (!Runs(type))
        {
            res["status"] = 1;
            return;
        }
        res["est"] = est;
        bool done = false;
        switch (type)
        {
            case S_EventListInfo.EventType.CHUSEOK:
                done = Exchange(a, type, ChuseokExchanges.FirstOrDefault(e => e[0] == sli), (int)ItemIndexType.SONGPYEON, res);
                res["eiq"] = a.Item((int)ItemIndexType.SONGPYEON);
                break;
            case S_EventListInfo.EventType.BINGO:
                done = TryBingo(a, type, est, sli, res);
                break;
            case S_EventListInfo.EventType.LUCKY_BOX:
                if (est == (int)S_Event_LuckyBox.SendEventSubType.BOX_OPEN)
                {
                    done = OpenBox(a, type, new[] { (int)ItemIndexType.LUCKY_BOX }, res);
                    a.LuckyBoxesOpened += done ? 1 : 0;
                    res["eiq"] = a.Item((int)ItemIndexType.LUCKY_BOX);
                }
                else
                {
                    int[] gift = LuckyBoxGifts.FirstOrDefault(g => g[0] == sli);
                    done = gift != null && a.LuckyBoxesOpened >= gift[1] && Exchange(a, type, new[] { gift[0], 0, 1, gift[2], gift[3] }, 0, res);
                }
                break;
            case S_EventListInfo.EventType.CHRISTMAS:
                if (est == (int)S_Event_Christmas.SendEventSubType.BOX_OPEN)
                {
                    done = OpenBox(a, type, Enumerable.Range((int)ItemIndexType.CHRISTMAS_M, ItemIndexType.CHRISTMAS_L - ItemIndexType.CHRISTMAS_M + 1).ToArray(), res);
                    a.ChristmasBoxesOpened += done ? 1 : 0;
                }
                else
                {
                    List<int[]> rewards = ServerTables.ChristmasRewards(sli);
                    done = rewards != null && a.ChristmasBoxesOpened >= sli && Exchange(a, type, new[] { sli, 0, 1, 0, 0 }, 0, res);
                    if (done)
                        foreach (int[] reward in rewards)
                            MailReward(a, type, reward);
                }
                break;
        }
        if (!done)
            res["status"] = TooFewItems;
    }

    /// <summary> An exchange (index, price, most, item, count) paid with the event's item: ri and rc. </summary>
    static bool Exchange(ServerAccount a, S_EventListInfo.EventType type, int[] exchange, int payItem, JsonObject res)
    {
        if (exchange == null || Exchanges(a, type, exchange[0]) >= exchange[2] || (payItem != 0 && a.Item(payItem) < exchange[1]))
            return false;
        if (payItem != 0)
            a.Item(payItem) -= exchange[1];
        a.EventExchanges[type + ":" + exchange[0]] = Exchanges(a, type, exchange[0]) + 1;
        if (exchange[3] != 0)
            MailReward(a, type, new[] { (int)RewardType.ITEM, exchange[3], exchange[4] });
        res["ri"] = exchange[0];
        res["rc"] = Exchanges(a, type, exchange[0]);
        return true;
    }

    /// <summary> A box opened with one of each of the items: a prize of BoxPrizes by mail, gii and giq. </summary>
    bool OpenBox(ServerAccount a, S_EventListInfo.EventType type, int[] items, JsonObject res)
    {
        if (items.Any(i => a.Item(i) < 1))
            return false;
        foreach (int i in items)
            a.Item(i) -= 1;
        int[] prize = BoxPrizes[mRandom.Next(BoxPrizes.Length)];
        MailReward(a, type, new[] { (int)RewardType.ITEM, prize[0], prize[1] });
        res["gii"] = prize[0];
        res["giq"] = prize[1];
        return true;
    }

    /// <summary>
    /// A candy (est 1) puts a random number of the board under a reached mission's candy (lpbn, umi);
    /// a line's reward (2, sli its bit) once the line is full; the page's (3) once the board is,
    /// which starts the next page (cp). Each answers the board and the rewards taken.
    /// </summary>
    bool TryBingo(ServerAccount a, S_EventListInfo.EventType type, int est, int sli, JsonObject res)
    {
        S_Event_Bingo board = new S_Event_Bingo { map = a.BingoMap, reward_map = a.BingoRewardMap, page = a.BingoPage };
        bool done = false;
        switch ((S_Event_Bingo.SendEventSubType)est)
        {
            case S_Event_Bingo.SendEventSubType.GET_CANDY:
                List<int> candies = BingoCandies(a);
                List<int> free = Enumerable.Range(0, 25).Where(n => !board.isOnCandy(n)).ToList();
                if (candies.Count == 0 || free.Count == 0)
                    break;
                int number = free[mRandom.Next(free.Count)];
                a.BingoMap |= 1 << number;
                a.BingoMissionsUsed.Add(candies[0]);
                res["lpbn"] = number + 1;
                res["umi"] = candies[0];
                res["pbnc"] = candies.Count - 1;
                done = true;
                break;
            case S_Event_Bingo.SendEventSubType.LINE_REWARD:
                int line = Enumerable.Range(0, 10).FirstOrDefault(l => 1 << l == sli, -1);
                if (line < 0 || !board.isLineClear(line) || (a.BingoRewardMap & sli) != 0)
                    break;
                a.BingoRewardMap |= sli;
                MailReward(a, type, ServerTables.BingoReward(a.BingoPage, line));
                done = true;
                break;
            case S_Event_Bingo.SendEventSubType.ALL_REWARD:
                int[] page = ServerTables.BingoReward(a.BingoPage, -1);
                if (!board.isAllClear() || page == null)
                    break;
                MailReward(a, type, page);
                a.BingoPage++;
                a.BingoMap = a.BingoRewardMap = 0;
                res["cp"] = a.BingoPage;
                done = true;
                break;
        }
        res["bsb"] = a.BingoMap;
        res["brsb"] = a.BingoRewardMap;
        return done;
    }

    /// <summary>
    /// An event's reward (type, index, value) mailed with the event's message and index: an item, a
    /// hero, a buff or a random box. An item set (no gift type; ItemSetTable holds no contents) is
    /// left out.
    /// </summary>
    static void MailReward(ServerAccount a, S_EventListInfo.EventType type, int[] reward)
    {
        S_GiftInfo.GiftType gift;
        switch ((RewardType)reward[0])
        {
            case RewardType.ITEM: gift = S_GiftInfo.GiftType.ITEM; break;
            case RewardType.HERO: gift = S_GiftInfo.GiftType.HERO; break;
            case RewardType.BUFF: gift = S_GiftInfo.GiftType.BUFF; break;
            case RewardType.RANDOM_BOX: gift = S_GiftInfo.GiftType.RANDOM_BOX; break;
            default: return;
        }
        a.Mail(gift, 0, (int)type, reward[1], reward[2], EventMailMessages[type]);
    }
}
