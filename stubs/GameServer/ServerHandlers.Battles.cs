// Stand-in for the game server's battles: the campaign's route, computed by the game's event rules
// for the chapter, its steps, battles, retries, reward and immediate complete; the special
// campaigns its route finds, and their runs (a route of special events and battles); the dungeons (daily, equipment, stone): the day's type, their keys,
// battles, retries and rewards; the hero tower: its floors, each floor's enemy team (in what its
// owner's heroes wear, with the HP its last try left them), battle, fastest clear and reward; the
// abyss tower: its season (a UTC week), floors, battles and rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    // The stand-in's amounts, which no table of the client holds: a gold, exp, energy or key
    // event's; a won battle's gold, account exp and each deck hero's exp; the route's slots (the
    // map's MAX_STEP) and the chance in a hundred of a slot's EVENT and SPECIAL_EVENT events.
    const int EventGold = 100, EventExp = 50, EventEnergy = 5, EventKey = 1, BattleGold = 50, BattleExp = 20, BattleHeroExp = 500;
    const int RouteSlots = 6, EventChance = 20, SpecialChance = 10;
    // A key's, energy's and sword's refill time in seconds.
    const int KeyRefill = 300;

    // The dungeons' tables by DungeonType (the same leading columns: index, type, difficulty,
    // name, keys, continue item and count, phases, three enemy groups, then the rewards).
    static readonly string[] DungeonTables = { null, "DungeonTable", "EquipDungeonTable", "StoneDungeonTable" };

    // The hero tower's enemy team where no other account has a deck: the card table's first heroes
    // at a level a floor, their uids numbered from this one.
    const int TowerTeamSize = 3, TowerTeamUid = 900000;

    // The hero tower's fastest clear of each floor: the account's name, its leader's card, the seconds.
    readonly Dictionary<int, (string Nick, int Card, int Time)> mTowerRecords = new Dictionary<int, (string, int, int)>();

    // The abyss tower's first clear of each floor this season: its index, the account's name.
    readonly Dictionary<int, string> mAbyssFirstClears = new Dictionary<int, string>();
    int mAbyssSeason;

    void AddBattlesHandlers()
    {
        // 캠페인
        mTable[PacketType.Req_Get_Campaign_Progress] = (s, req, res) => res["bit"] = new JsonArray(s.Account.CampaignClearBits.Select(b => (JsonNode)b).ToArray());
        mTable[PacketType.Req_Start_Campaign] = StartCampaign;
        mTable[PacketType.Req_Update_Campaign_Progress] = UpdateCampaign;
        mTable[PacketType.Req_Start_Campaign_Battle] = (s, req, res) => res["error"] = s.Account.ProgressUID == 0 ? 1 : 0;
        mTable[PacketType.Req_End_Campaign_Battle] = EndCampaignBattle;
        mTable[PacketType.Req_Retry_Campaign] = RetryCampaign;
        mTable[PacketType.Req_Request_Campaign_Reward] = CampaignReward;
        mTable[PacketType.Req_Giveup_Campaign] = (s, req, res) => s.Account.ProgressUID = 0;
        mTable[PacketType.Req_Complete_Campaign_Immediately] = CompleteCampaignImmediately;
        mTable[PacketType.Req_Get_Existing_Special_Campaign] = (s, req, res) => res["c"] = SpecialCampaignList(s.Account);
        mTable[PacketType.Req_Start_Special_Campaign] = StartSpecialCampaign;
        mTable[PacketType.Req_Update_Special_Campaign_Progress] = UpdateSpecialCampaign;
        mTable[PacketType.Req_Special_Start_Campaign_Battle] = mTable[PacketType.Req_Start_Campaign_Battle];
        mTable[PacketType.Req_End_Special_Campaign_Battle] = EndCampaignBattle;
        mTable[PacketType.Req_Retry_Special_Campaign] = (s, req, res) => Retry(s.Account, "CampaignSpcAdvTable", s.Account.SpecialIndex, 10, res);
        mTable[PacketType.Req_Request_Special_Campaign_Reward] = SpecialCampaignReward;
        mTable[PacketType.Req_Giveup_Special_Campaign] = (s, req, res) => s.Account.ProgressUID = 0;

        // 던전
        mTable[PacketType.Req_Get_DailyDungeon_Status] = DailyDungeonStatus;
        mTable[PacketType.Req_Start_Dungeon] = StartDungeon;
        mTable[PacketType.Req_End_Dungeon] = (s, req, res) => s.Account.DungeonPhases += (int)req["result"];
        mTable[PacketType.Req_Retry_Dungeon] = (s, req, res) => Retry(s.Account, DungeonTables[s.Account.DungeonType], s.Account.DungeonIndex, 5, res);
        mTable[PacketType.Req_Request_Dungeon_Reward] = DungeonReward;
        mTable[PacketType.Req_Giveup_Dungeon] = (s, req, res) => s.Account.ProgressUID = 0;

        // 영웅의 탑
        mTable[PacketType.Req_Get_Hero_Tower_Progress] = HeroTowerProgress;
        mTable[PacketType.Req_Get_Hero_Tower_Floor_Info] = HeroTowerFloor;
        mTable[PacketType.Req_Start_Hero_Tower] = StartHeroTower;
        mTable[PacketType.Req_End_Hero_Tower_Battle] = EndHeroTowerBattle;
        mTable[PacketType.Req_Request_Hero_Tower_Reward] = HeroTowerReward;
        mTable[PacketType.Req_Giveup_Hero_Tower] = (s, req, res) => s.Account.ProgressUID = 0;

        // 심연의 탑
        mTable[PacketType.Req_Get_Abyss_Tower_Progress] = AbyssTowerProgress;
        mTable[PacketType.Req_Start_Abyss_Tower] = StartAbyssTower;
        mTable[PacketType.Req_End_Abyss_Tower_Battle] = (s, req, res) => s.Account.DungeonPhases += (int)req["result"];
        mTable[PacketType.Req_Request_Abyss_Tower_Reward] = AbyssTowerReward;
        mTable[PacketType.Req_Giveup_Abyss_Tower] = (s, req, res) => s.Account.ProgressUID = 0;
    }

    void StartCampaign(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        // a change of path keeps the run, only the route is new, for one energy less than the entry
        int cost = ServerTables.Value("CampaignTable", (int)req["campaign_index"], 8) - (int)req["change_path"];
        if (a.Energy < cost)
        {
            res["error"] = 10002;   // too little energy
            return;
        }
        Progress(a, res);
        a.CampaignIndex = (int)req["campaign_index"];
        a.BossBattle = ServerTables.Value("CampaignTable", a.CampaignIndex, 12);
        a.SpecialIndex = 0;
        a.CampaignDeck = (int)req["deck_num"];
        a.CampaignCards.Clear();
        a.CampaignEquips.Clear();
        a.Energy -= cost;
        a.Did(S_Event_Bingo.MissionDetail.MissionType.ENEGY, cost);
        res["used_cp"] = cost;
        res["gd"] = Runs(S_EventListInfo.EventType.GOLD_DOUBLE);
        a.CampaignEvents = Route(a.CampaignIndex);
        res["cam_events"] = new JsonArray(a.CampaignEvents.Select(t => (JsonNode)new JsonObject { ["type"] = t }).ToArray());
    }

    /// <summary>
    /// A chapter's route by the game's event rules (CampaignEventGradeTable): each slot an event
    /// of the NORMAL show type, or by chance one of the EVENT or SPECIAL_EVENT type; an event
    /// battle only where the chapter links one (CampaignTable column 14), an equipment event only
    /// where it names a drop equipment (column 15), a special campaign only where its episode has
    /// one; a special campaign's events (101 and up) not.
    /// </summary>
    int[] Route(int campaignIndex)
    {
        int difficulty, episode, chapter;
        ServerTables.Campaign(campaignIndex, out difficulty, out episode, out chapter);
        Func<int, bool> possible = t =>
            (t != (int)Adventure_EventType.ePbBattle || ServerTables.Value("CampaignTable", campaignIndex, 14) != 0)
            && (t != (int)Adventure_EventType.eEquip || ServerTables.Value("CampaignTable", campaignIndex, 15) != 0)
            && (t != (int)Adventure_EventType.eSpecialAdv || ServerTables.SpecialCampaigns(difficulty, episode).Count > 0)
            && t < (int)Adventure_EventType.eSpecial_Gold_x1;
        List<int>[] pools = new[] { 1, 2, 3 }.Select(show => ServerTables.RouteEvents(show).Where(possible).ToList()).ToArray();
        int[] route = new int[RouteSlots];
        for (int i = 0; i < RouteSlots; i++)
        {
            int roll = mRandom.Next(100);
            List<int> pool = roll < SpecialChance && pools[2].Count > 0 ? pools[2] : roll < SpecialChance + EventChance && pools[1].Count > 0 ? pools[1] : pools[0];
            route[i] = pool[mRandom.Next(pool.Count)];
        }
        return route;
    }

    /// <summary> The route's next event (step s counts its events from 1): what it gives. </summary>
    void UpdateCampaign(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int[] events = a.CampaignEvents.Where(t => t != 0).ToArray();
        int step = (int)req["s"];
        if (step >= 1 && step <= events.Length)
            RouteEvent(a, (Adventure_EventType)events[step - 1], res);
    }

    /// <summary>
    /// What a route's event gives, under the step reply's keys: gold, exp (the account's and the
    /// deck heroes'), energy, keys, a hire scroll, a buff (CampaignBuffTable, the account's for its time), a hero or the
    /// chapter's drop equipment (CampaignTable column 15; these two given with the reward) under ei. Battles give theirs at
    /// their end; the black market's and the special campaign's events theirs with the reward.
    /// </summary>
    void RouteEvent(ServerAccount a, Adventure_EventType type, JsonObject res)
    {
        switch (type)
        {
            case Adventure_EventType.eGold:
                a.Gold += EventGold * GoldTimes;
                res["get_gold"] = EventGold * GoldTimes;
                break;
            case Adventure_EventType.eExp:
                a.AddExp(EventExp);
                res["get_exp"] = EventExp;
                HeroExp(a, EventExp, res);
                break;
            case Adventure_EventType.eEnergy:
                a.Energy += EventEnergy;
                res["get_cp"] = EventEnergy;
                break;
            case Adventure_EventType.eKey:
                a.Key += EventKey;
                res["get_bp"] = EventKey;
                break;
            case Adventure_EventType.eGacha:
                a.Item((int)ItemIndexType.NORMAL_SCROLL) += 1;
                res["ei"] = (int)ItemIndexType.NORMAL_SCROLL;
                break;
            case Adventure_EventType.eBuff:
                List<int> buffs = ServerTables.Indices("CampaignBuffTable");
                res["ei"] = buffs[mRandom.Next(buffs.Count)];
                a.AddBuff((int)res["ei"]);
                a.BuffEvents[(int)res["ei"]] = new[] { (int)Campaign_EventType.FIND_CHAPTER, a.CampaignIndex };
                break;
            case Adventure_EventType.eBlackMarket:
                a.StartHiddenShop();
                break;
            case Adventure_EventType.eCard:
                List<int> heroes = ServerTables.Heroes();
                a.CampaignCards.Add(heroes[mRandom.Next(heroes.Count)]);
                res["ei"] = a.CampaignCards[a.CampaignCards.Count - 1];
                break;
            case Adventure_EventType.eEquip:
                a.CampaignEquips.Add(ServerTables.Value("CampaignTable", a.CampaignIndex, 15));
                res["ei"] = a.CampaignEquips[a.CampaignEquips.Count - 1];
                break;
        }
    }

    /// <summary>
    /// Exp for each hero of the run's deck, its level by CardLevelTable; the deck's cards with
    /// their level and exp under "cards".
    /// </summary>
    static void HeroExp(ServerAccount a, int exp, JsonObject res)
    {
        JsonArray cards = new JsonArray();
        foreach (ServerCard c in a.DeckCards(a.CampaignDeck))
        {
            c.Exp += exp;
            c.Level = ServerTables.CardLevel(Card(c, ServerTables.CardGrade), c.Level, Card(c, ServerTables.CardMaxLevel), c.Exp);
            cards.Add(new JsonObject { ["cu"] = c.Uid, ["cl"] = c.Level, ["ce"] = c.Exp });
        }
        res["cards"] = cards;
    }

    // A won battle's gold and exp, the heroes' exp, and the boss's drop (step 99).
    void EndCampaignBattle(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        res["result"] = (int)req["result"];
        if ((int)req["result"] != 1)
        {
            HeroExp(a, 0, res);
            return;
        }
        a.Gold += BattleGold * GoldTimes;
        a.AddExp(BattleExp);
        res["get_gold"] = BattleGold * GoldTimes;
        res["get_exp"] = BattleExp;
        HeroExp(a, BattleHeroExp, res);
        List<int> drops = (int)req["step"] == 99 ? ServerTables.BossDrops(a.BossBattle) : new List<int>();
        if (drops.Count > 0)
        {
            a.BossDrop = drops[mRandom.Next(drops.Count)];
            res["get_item_type"] = 1;
            res["get_item_index"] = a.BossDrop;
            res["get_item_quantity"] = 1;
        }
    }

    /// <summary>
    /// A lost battle fought again for the chapter's continue item (CampaignTable columns 9 and
    /// 10, a skip ticket): error 1 for too few.
    /// </summary>
    void RetryCampaign(ServerSession s, JsonObject req, JsonObject res)
    {
        Retry(s.Account, "CampaignTable", s.Account.CampaignIndex, 9, res);
    }

    /// <summary> A battle of the run fought again for the continue item and count of that row's columns. </summary>
    static void Retry(ServerAccount a, string table, int index, int column, JsonObject res)
    {
        int item = ServerTables.Value(table, index, column), count = ServerTables.Value(table, index, column + 1);
        if (a.ProgressUID == 0 || a.Item(item) < count)
        {
            res["error"] = 1;
            return;
        }
        a.Item(item) -= count;
        res["uii"] = item;
        res["uiq"] = count;
        res["tiq"] = a.Item(item);
    }

    /// <summary>
    /// The chapter cleared: the heroes its route's events found and the boss's card given, in the
    /// route's order, and the equipment its route found; the special campaign its route found, for its
    /// time (CampaignSpcAdvTable column 7); npn when it makes the starter package new; the event item
    /// found (eii, eiq).
    /// </summary>
    void CampaignReward(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        CampaignAlarm(a);
        a.SetCampaignClear(a.CampaignIndex);
        a.ProgressUID = 0;
        JsonArray cards = new JsonArray();
        foreach (int index in a.CampaignCards.Concat(a.BossDrop != 0 ? new[] { a.BossDrop } : new int[0]))
        {
            ServerCard card = a.AddCard(index);
            cards.Add(new JsonObject { ["cui"] = card.Uid, ["ci"] = card.Index });
        }
        res["cards"] = cards;
        JsonArray equips = new JsonArray();
        foreach (ServerEquip equip in a.CampaignEquips.Select(a.AddEquip).ToList())
            equips.Add(equip.Write(new JsonObject { ["eui"] = equip.Uid }));
        res["equipments"] = equips;
        res["eta_hs"] = a.HiddenShopSeconds;
        res["npn"] = a.NewStarterPackage();
        a.BossDrop = 0;
        a.CampaignCards.Clear();
        a.CampaignEquips.Clear();
        FreeMileage(a, 1, res);
        EventItemFound(a, res);
        if (a.CampaignEvents.Contains((int)Adventure_EventType.eSpecialAdv))
        {
            int special = FindSpecialCampaign(a);
            res["sci"] = special;
            res["eta_sci"] = a.SpecialCampaigns[special] - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }

    /// <summary> A special campaign of the run's episode, found now for its time. </summary>
    int FindSpecialCampaign(ServerAccount a)
    {
        int difficulty, episode, chapter;
        ServerTables.Campaign(a.CampaignIndex, out difficulty, out episode, out chapter);
        List<int> specials = ServerTables.SpecialCampaigns(difficulty, episode);
        int special = specials[mRandom.Next(specials.Count)];
        a.SpecialCampaigns[special] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ServerTables.Value("CampaignSpcAdvTable", special, 7);
        return special;
    }

    /// <summary> The special campaigns found and not yet ended, as the main reply's "c" lists them. </summary>
    static JsonArray SpecialCampaignList(ServerAccount a)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return new JsonArray(a.SpecialCampaigns.Where(c => c.Value > now)
            .Select(c => (JsonNode)new JsonObject { ["ci"] = c.Key, ["cc"] = a.SpecialClears.GetValueOrDefault(c.Key), ["eta"] = c.Value - now }).ToArray());
    }

    /// <summary>
    /// A cleared chapter played t times at once for a skip ticket and its energy each: each run
    /// a route by the rules, its events', won battles' and boss's gains listed under "gi" by run
    /// (it: 1 a hero, 2 equipment, 3 an item with its total, 4 a buff, 5 the black market's time, 6 a
    /// special campaign, 7 the event item found); error 1 for an uncleared chapter, too few tickets or
    /// too little energy.
    /// </summary>
    void CompleteCampaignImmediately(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int index = (int)req["ci"], times = (int)req["t"];
        int cost = ServerTables.Value("CampaignTable", index, 8) * times;
        int difficulty, episode, chapter;
        ServerTables.Campaign(index, out difficulty, out episode, out chapter);
        int word = (difficulty - 1) * 20 + (episode - 1);
        bool cleared = word >= 0 && word < a.CampaignClearBits.Count && (a.CampaignClearBits[word] & (1L << (chapter - 1))) != 0;
        if (!cleared || a.Item((int)ItemIndexType.SKIP_TICKET) < times || a.Energy < cost)
        {
            res["error"] = 1;
            return;
        }
        a.Item((int)ItemIndexType.SKIP_TICKET) -= times;
        a.Energy -= cost;
        a.Did(S_Event_Bingo.MissionDetail.MissionType.ENEGY, cost);
        a.CampaignIndex = index;
        a.CampaignDeck = (int)req["d"];
        res["gd"] = Runs(S_EventListInfo.EventType.GOLD_DOUBLE);
        int gold = a.Gold, exp = a.Exp;
        JsonArray got = new JsonArray();
        for (int t = 1; t <= times; t++)
        {
            a.CampaignCards.Clear();
            a.CampaignEvents = Route(index);
            int battles = 1;    // the boss
            foreach (int type in a.CampaignEvents.Where(e => e != 0))
            {
                JsonObject step = new JsonObject();
                RouteEvent(a, (Adventure_EventType)type, step);
                if (type == (int)Adventure_EventType.eNormalBattle || type == (int)Adventure_EventType.ePbBattle)
                    battles++;
                else if (type == (int)Adventure_EventType.eGacha)
                    got.Add(new JsonObject { ["t"] = t, ["it"] = 3, ["ii"] = (int)step["ei"], ["iq"] = 1, ["tiq"] = a.Item((int)step["ei"]) });
                else if (type == (int)Adventure_EventType.eBuff)
                    got.Add(new JsonObject { ["t"] = t, ["it"] = 4, ["ii"] = (int)step["ei"] });
                else if (type == (int)Adventure_EventType.eEquip)
                    got.Add(a.AddEquip((int)step["ei"]).Write(new JsonObject { ["t"] = t, ["it"] = 2 }));
                else if (type == (int)Adventure_EventType.eBlackMarket)
                    got.Add(new JsonObject { ["t"] = t, ["it"] = 5, ["iq"] = a.HiddenShopSeconds });
                else if (type == (int)Adventure_EventType.eSpecialAdv)
                {
                    int special = FindSpecialCampaign(a);
                    got.Add(new JsonObject { ["t"] = t, ["it"] = 6, ["ii"] = special, ["iq"] = a.SpecialCampaigns[special] - DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
                }
            }
            a.Gold += BattleGold * battles * GoldTimes;
            a.AddExp(BattleExp * battles);
            HeroExp(a, BattleHeroExp * battles, res);
            List<int> drops = ServerTables.BossDrops(ServerTables.Value("CampaignTable", index, 12));
            if (drops.Count > 0)
                a.CampaignCards.Add(drops[mRandom.Next(drops.Count)]);
            foreach (ServerCard card in a.CampaignCards.Select(a.AddCard).ToList())
                got.Add(new JsonObject { ["t"] = t, ["it"] = 1, ["cui"] = card.Uid, ["ci"] = card.Index });
            int[] found = FindEventItem(a);
            if (found != null)
                got.Add(new JsonObject { ["t"] = t, ["it"] = 7, ["ii"] = found[0], ["iq"] = found[1] });
        }
        a.CampaignCards.Clear();
        a.CampaignEquips.Clear();
        res["gi"] = got;
        res["ts"] = a.Item((int)ItemIndexType.SKIP_TICKET);
        res["get_gold"] = a.Gold - gold;
        res["get_exp"] = a.Exp - exp;
        FreeMileage(a, times, res);
    }

    /// <summary>
    /// The day's daily dungeon (UTC): Monday to Thursday fire, water, wind and earth, Friday to
    /// Sunday all of them; the seconds to the next day.
    /// </summary>
    void DailyDungeonStatus(ServerSession s, JsonObject req, JsonObject res)
    {
        DateTime now = DateTime.UtcNow;
        int day = ((int)now.DayOfWeek + 6) % 7;     // Monday 0
        res["tdt"] = day < 4 ? day + 1 : (int)DailyDungeonType.ALL;
        res["ee"] = (int)Math.Ceiling((now.Date.AddDays(1) - now).TotalSeconds);
    }

    /// <summary> A dungeon entered for its keys (its table's column 4): error 350 for too few. </summary>
    void StartDungeon(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int type = (int)req["type"], index = (int)req["index"];
        int cost = ServerTables.Value(DungeonTables[type], index, 4);
        if (a.Key < cost)
        {
            res["error"] = 350;
            return;
        }
        a.Key -= cost;
        a.Did(S_Event_Bingo.MissionDetail.MissionType.KEY, cost);
        Progress(a, res);
        a.DungeonType = type;
        a.DungeonIndex = index;
        a.DungeonPhases = 0;
        a.CampaignDeck = (int)req["deck_num"];
        res["use_bp"] = cost;
    }

    /// <summary>
    /// A dungeon's reward, its phases won: a won battle's gold and exp a phase, its heroes' exp,
    /// and its drop: the daily and stone dungeons' item (columns 11 to 13: index, least and most),
    /// the equipment dungeon's equipment, one of its drops (columns 11, 14, 17 and 20); the event
    /// item found (eii, eiq).
    /// </summary>
    void DungeonReward(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        string table = DungeonTables[a.DungeonType];
        int phases = Math.Max(a.DungeonPhases, 1);
        a.ProgressUID = 0;
        a.Gold += BattleGold * phases;
        a.AddExp(BattleExp * phases);
        res["get_gold"] = BattleGold * phases;
        res["get_exp"] = BattleExp * phases;
        HeroExp(a, BattleHeroExp * phases, res);
        FreeMileage(a, 1, res);
        EventItemFound(a, res);
        if (a.DungeonType == (int)DungeonType.EQUIP)
        {
            List<int> drops = new[] { 11, 14, 17, 20, 23 }.Select(c => ServerTables.Value(table, a.DungeonIndex, c)).Where(e => e != 0).ToList();
            ServerEquip equip = a.AddEquip(drops[mRandom.Next(drops.Count)]);
            EquipAlarm(a, S_ChatInfo.EventType.eGetEquip, equip, ServerTables.Value(table, a.DungeonIndex, 1) == (int)EquipDungeonType.ANCIENT ? S_ChatInfo.SubEventType_Equip.eAcient : S_ChatInfo.SubEventType_Equip.eCreation);
            res["equipments"] = new JsonArray(equip.Write(new JsonObject()));
            return;
        }
        int item = ServerTables.Value(table, a.DungeonIndex, 11);
        int count = mRandom.Next(ServerTables.Value(table, a.DungeonIndex, 12), ServerTables.Value(table, a.DungeonIndex, 13) + 1);
        a.Item(item) += count;
        res["item_index"] = item;
        res["item_quantity"] = count;
    }

    /// <summary>
    /// The hero tower's day (a day a UTC day, the tower anew at its end: id), the floor to climb
    /// (from 1) and the heroes' HP (a share of the most) the floors before left.
    /// </summary>
    void HeroTowerProgress(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        DateTime now = DateTime.UtcNow;
        int day = (int)(now.Date - DateTime.UnixEpoch).TotalDays;
        if (a.TowerDay != day)
        {
            a.TowerDay = day;
            a.TowerFloor = 1;
            a.TowerHP.Clear();
            a.TowerEnemyHP.Clear();
        }
        res["day"] = day;
        res["floor"] = a.TowerFloor;
        res["id"] = new DateTimeOffset(now.Date.AddDays(1)).ToUnixTimeSeconds();
        res["cards"] = new JsonArray(a.TowerHP.Select(h => (JsonNode)new JsonObject { ["cu"] = h.Key, ["hp"] = h.Value }).ToArray());
    }

    /// <summary>
    /// A floor's enemy team: the deck of another account that has one (the accounts in turn a
    /// floor), else the card table's first heroes at the floor's level.
    /// </summary>
    List<ServerCard> TowerTeam(ServerAccount a, int floor, out ServerAccount owner)
    {
        List<ServerAccount> others = mAccounts.Values.Where(o => o != a && o.Nick != null && o.DeckCards(o.BaseDeck).Count > 0).ToList();
        owner = others.Count > 0 ? others[(floor - 1) % others.Count] : null;
        if (owner != null)
            return owner.DeckCards(owner.BaseDeck);
        return ServerTables.StartHeroes(TowerTeamSize).Select((index, i) => new ServerCard { Uid = TowerTeamUid + i, Index = index, Level = floor }).ToList();
    }

    /// <summary>
    /// A floor's enemy team as the floor info lists it, on the floor to climb with the HP the last
    /// try left them, and the floor's fastest clear; status 1 for a day's tower that has been reset.
    /// </summary>
    void HeroTowerFloor(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int floor = (int)req["floor"];
        if ((int)req["day"] != (int)(DateTime.UtcNow.Date - DateTime.UnixEpoch).TotalDays)
        {
            res["status"] = 1;
            return;
        }
        ServerAccount owner;
        List<ServerCard> team = TowerTeam(a, floor, out owner);
        res["oun"] = owner != null ? owner.Nick : "";
        res["ourci"] = team[0].Index;
        res["ou_cards"] = new JsonArray(team.Select(c =>
        {
            JsonObject card = new JsonObject { ["ci"] = c.Index, ["cu"] = c.Uid, ["cl"] = c.Level, ["bll"] = c.BreakLimit };
            if (floor == a.TowerFloor && a.TowerEnemyHP.ContainsKey(c.Uid))
                card["hp"] = a.TowerEnemyHP[c.Uid];
            return (JsonNode)card;
        }).ToArray());
        (string Nick, int Card, int Time) record;
        if (mTowerRecords.TryGetValue(floor, out record))
        {
            res["sr_nick"] = record.Nick;
            res["sr_rci"] = record.Card;
            res["sr_time"] = record.Time;
        }
    }

    /// <summary>
    /// The floor entered for its keys (HeroTowerTable column 1): the enemy team's cards to fight and
    /// what they wear; status 1 for too few keys, 2 for a floor not the one to climb.
    /// </summary>
    void StartHeroTower(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int floor = (int)req["floor"], cost = ServerTables.Value("HeroTowerTable", floor, 1);
        res["eta_i"] = a.RefillKeys(KeyRefill);
        if (floor != a.TowerFloor || ServerTables.Row("HeroTowerTable", floor) == null)
        {
            res["status"] = 2;
            return;
        }
        if (a.Key < cost)
        {
            res["error"] = 350;
            return;
        }
        a.Key -= cost;
        a.Did(S_Event_Bingo.MissionDetail.MissionType.KEY, cost);
        Progress(a, res);
        res["uii"] = (int)ItemIndexType.KEY;
        res["uiq"] = cost;
        res["tiq"] = a.Key;
        ServerAccount owner;
        List<ServerCard> team = TowerTeam(a, floor, out owner);
        res["cards"] = new JsonArray(team.Select(c => (JsonNode)new JsonObject {
            ["cu"] = c.Uid, ["ci"] = c.Index, ["cl"] = c.Level, ["bll"] = c.BreakLimit,
            ["sl1"] = c.SkillLevel[0], ["sl2"] = c.SkillLevel[1], ["sl3"] = c.SkillLevel[2],
        }).ToArray());
        if (owner != null)
            res["equipments"] = new JsonArray(owner.Equips.Where(e => team.Any(c => c.Uid == e.CardUid)).Select(e => (JsonNode)e.Write(new JsonObject())).ToArray());
        a.TowerDeck = ((JsonArray)req["cards"]).Select(c => (long)c).ToList();
    }

    /// <summary>
    /// The floor's battle: the heroes' and the enemies' HP left kept, the floor climbed if won and
    /// its fastest clear if the quickest.
    /// </summary>
    void EndHeroTowerBattle(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        JsonArray hp = (JsonArray)req["my_rh"], enemyHp = (JsonArray)req["ou_rh"];
        for (int i = 0; i < a.TowerDeck.Count && i < hp.Count; i++)
            if (a.TowerDeck[i] > 0)
                a.TowerHP[a.TowerDeck[i]] = (double)hp[i];
        ServerAccount owner;
        List<ServerCard> team = TowerTeam(a, a.TowerFloor, out owner);
        for (int i = 0; i < team.Count && i < enemyHp.Count; i++)
            a.TowerEnemyHP[team[i].Uid] = (double)enemyHp[i];
        if ((int)req["result"] == 1)
        {
            a.TowerWon = a.TowerFloor;
            int time = (int)req["time"];
            if (!mTowerRecords.ContainsKey(a.TowerFloor) || time < mTowerRecords[a.TowerFloor].Time)
                mTowerRecords[a.TowerFloor] = (a.Nick, Leader(a), time);
        }
    }

    /// <summary>
    /// A won floor's rewards (HeroTowerTable: type, index and value, twice; type 1 an item), and
    /// the next floor open.
    /// </summary>
    void HeroTowerReward(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        a.ProgressUID = 0;
        if (a.TowerWon != a.TowerFloor)
        {
            res["error"] = 1;
            return;
        }
        JsonArray items = new JsonArray();
        for (int column = 4; column < 10; column += 3)
        {
            int type = ServerTables.Value("HeroTowerTable", a.TowerFloor, column), item = ServerTables.Value("HeroTowerTable", a.TowerFloor, column + 1);
            int count = ServerTables.Value("HeroTowerTable", a.TowerFloor, column + 2);
            if (type != (int)RewardType.ITEM)
                continue;
            a.Item(item) += count;
            HeroTowerAlarm(a, item, count);
            items.Add(new JsonObject { ["it"] = type, ["rb"] = false, ["gii"] = item, ["giq"] = count, ["tiq"] = a.Item(item) });
        }
        res["items"] = items;
        a.TowerFloor++;
        a.TowerEnemyHP.Clear();
    }

    /// <summary>
    /// The running season, a UTC week from Monday (its number since the epoch's week), and the
    /// account's clears anew when a new one has begun; the season's end (the next one's start).
    /// </summary>
    long AbyssSeason(ServerAccount a)
    {
        DateTime monday = DateTime.UtcNow.Date.AddDays(-(((int)DateTime.UtcNow.DayOfWeek + 6) % 7));
        int season = (int)((monday - DateTime.UnixEpoch).TotalDays / 7);
        if (mAbyssSeason != season)
        {
            mAbyssSeason = season;
            mAbyssFirstClears.Clear();
        }
        if (a.AbyssSeason != season)
        {
            a.AbyssSeason = season;
            Array.Clear(a.AbyssClears);
        }
        return new DateTimeOffset(monday.AddDays(7)).ToUnixTimeSeconds();
    }

    /// <summary> The season, its end and the next's start, the last floor cleared a difficulty, the first clears. </summary>
    void AbyssTowerProgress(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        long end = AbyssSeason(a);
        res["season"] = a.AbyssSeason;
        res["csed"] = end;
        res["nssd"] = end;
        res["info"] = new JsonArray(a.AbyssClears.Select(c => (JsonNode)c).ToArray());
        res["fc"] = new JsonArray(mAbyssFirstClears.Select(f => (JsonNode)new JsonObject { ["index"] = f.Key, ["nick"] = f.Value }).ToArray());
    }

    /// <summary>
    /// A floor entered for its keys (AbyssTowerTable column 3; none while the free abyss tower
    /// event runs): status 3 for a season that has ended, 1 for a free start (fef) when the event
    /// does not run, 2 for a paid one while it does; error 1 for too few keys or a floor not the
    /// next of its difficulty.
    /// </summary>
    void StartAbyssTower(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        AbyssSeason(a);
        bool free = Runs(S_EventListInfo.EventType.FREE_AT);
        int index = (int)req["index"], cost = free ? 0 : ServerTables.Value("AbyssTowerTable", index, 3);
        if ((int)req["season"] != a.AbyssSeason)
        {
            res["status"] = 3;
            return;
        }
        if ((int)req["fef"] != (free ? 1 : 0))
        {
            res["status"] = free ? 2 : 1;
            return;
        }
        int cleared = a.AbyssClears[index / 1000 - 1];
        if (a.Key < cost || index != (cleared == 0 ? index / 1000 * 1000 + 1 : cleared + 1))
        {
            res["error"] = 1;
            return;
        }
        a.Key -= cost;
        a.Did(S_Event_Bingo.MissionDetail.MissionType.KEY, cost);
        Progress(a, res);
        res["use_bp"] = cost;
        a.AbyssIndex = index;
        a.DungeonPhases = 0;
    }

    /// <summary>
    /// A floor's reward once its phases are won (AbyssTowerTable columns 4, 8 to 10: phases, the
    /// reward's type, 1 an item, 3 a hero, its index and count); the floor cleared, and first
    /// cleared this season by the account if no one had.
    /// </summary>
    void AbyssTowerReward(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        a.ProgressUID = 0;
        int index = a.AbyssIndex;
        if (a.DungeonPhases < ServerTables.Value("AbyssTowerTable", index, 4))
        {
            res["error"] = 1;
            return;
        }
        int type = ServerTables.Value("AbyssTowerTable", index, 8), item = ServerTables.Value("AbyssTowerTable", index, 9);
        int count = ServerTables.Value("AbyssTowerTable", index, 10);
        JsonArray items = new JsonArray();
        if (type == 1)
        {
            a.Item(item) += count;
            items.Add(new JsonObject { ["type"] = (int)Adventure_EventType.eItem, ["gii"] = item, ["giq"] = count, ["tiq"] = a.Item(item) });
        }
        else if (type == 3)
        {
            ServerCard card = a.AddCard(item);
            items.Add(new JsonObject { ["type"] = (int)Adventure_EventType.eCard, ["cui"] = card.Uid, ["ci"] = card.Index });
        }
        res["items"] = items;
        a.AbyssClears[index / 1000 - 1] = index;
        AbyssAlarm(a, index);
        if (!mAbyssFirstClears.ContainsKey(index))
            mAbyssFirstClears[index] = a.Nick;
    }

    /// <summary>
    /// A special campaign found and not ended, started for its enter item (CampaignSpcAdvTable
    /// columns 8 and 9; a change of path for its change item, 12 and 13): its route, each slot a
    /// special event (CampaignEventGradeTable's SPECIAL_EVENT rows from 101: gold, exp, a stone,
    /// equipment, a buff) or an event battle, with what each gives under "gi"; error 1 for a special
    /// campaign not found or too few items.
    /// </summary>
    void StartSpecialCampaign(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int index = (int)req["ci"], column = (int)req["cp"] == 1 ? 12 : 8;
        int item = ServerTables.Value("CampaignSpcAdvTable", index, column), cost = ServerTables.Value("CampaignSpcAdvTable", index, column + 1);
        long end;
        if (!a.SpecialCampaigns.TryGetValue(index, out end) || end <= DateTimeOffset.UtcNow.ToUnixTimeSeconds() || a.Item(item) < cost)
        {
            res["error"] = 1;
            return;
        }
        a.Item(item) -= cost;
        Progress(a, res);
        res["uii"] = item;
        res["uiq"] = cost;
        res["tiq"] = a.Item(item);
        res["eta_i"] = a.RefillKeys(KeyRefill);
        a.SpecialIndex = index;
        a.BossBattle = ServerTables.Value("CampaignSpcAdvTable", index, 17);
        a.CampaignDeck = (int)req["di"];
        res["gd"] = Runs(S_EventListInfo.EventType.GOLD_DOUBLE);
        a.CampaignCards.Clear();
        int[] specials = ServerTables.RouteEvents(3).Where(t => t >= (int)Adventure_EventType.eSpecial_Gold_x1).Append((int)Adventure_EventType.ePbBattle).ToArray();
        a.CampaignEvents = Enumerable.Range(0, RouteSlots).Select(i => specials[mRandom.Next(specials.Length)]).ToArray();
        a.SpecialGains = a.CampaignEvents.Select(SpecialGain).ToArray();
        res["events"] = new JsonArray(a.CampaignEvents.Select(t => (JsonNode)new JsonObject { ["type"] = t }).ToArray());
        res["gi"] = new JsonArray(a.SpecialGains.Select(g => (JsonNode)new JsonObject { ["ii"] = g[0], ["iq"] = g[1] }).ToArray());
    }

    /// <summary>
    /// What a special event gives (item and count): gold and exp events 1, 2, 3 or 5 times a gold
    /// or exp event's, a stone event one of its stone (the stones 3001 to 3004 in its order), an
    /// equipment event a piece of EquipTable of grade 3 and up (as its type says; given with the
    /// reward), a buff event one of CampaignBuffTable's buffs; a battle nothing.
    /// </summary>
    int[] SpecialGain(int type)
    {
        int[] times = { 1, 2, 3, 5 };
        if (type >= 101 && type <= 104)
            return new[] { (int)ItemIndexType.GOLD, EventGold * times[type - 101] * GoldTimes };
        if (type >= 111 && type <= 114)
            return new[] { 0, EventExp * times[type - 111] };
        if (type >= 121 && type <= 124)
            return new[] { 3001 + type - 121, 1 };
        if (type == (int)Adventure_EventType.eSpecial_Equip)
        {
            List<int> equips = ServerTables.Equips(0, 3, int.MaxValue);
            return new[] { equips[mRandom.Next(equips.Count)], 1 };
        }
        if (type == (int)Adventure_EventType.eSpecial_Buff)
        {
            List<int> buffs = ServerTables.Indices("CampaignBuffTable");
            return new[] { buffs[mRandom.Next(buffs.Count)], 1 };
        }
        return new[] { 0, 0 };
    }

    /// <summary>
    /// The special route's next event (step s from 1): its gain given (a buff as its episode's
    /// campaign event; equipment with the reward), its count under giq.
    /// </summary>
    void UpdateSpecialCampaign(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int step = (int)req["s"];
        if (step < 1 || step > a.CampaignEvents.Length)
            return;
        int type = a.CampaignEvents[step - 1], item = a.SpecialGains[step - 1][0], count = a.SpecialGains[step - 1][1];
        if (type >= 111 && type <= 114)
            HeroExp(a, count, res);
        else if (type == (int)Adventure_EventType.eSpecial_Buff)
        {
            a.AddBuff(item);
            a.BuffEvents[item] = new[] { (int)Campaign_EventType.FIND_EPISODE, ServerTables.Value("CampaignSpcAdvTable", a.SpecialIndex, 4) };
        }
        else if (item != 0 && type != (int)Adventure_EventType.eSpecial_Equip)
            a.Item(item) += count;
        res["giq"] = count;
    }

    /// <summary>
    /// A special campaign's boss beaten: the deck's heroes under "deck", the boss's card and the
    /// route's equipment given, and the special campaign's clears counted. The client sets the i-th
    /// of "cards" and of "equipments" on its i-th found event, the route's and then the boss's: the
    /// route's keep what they found (uid 0), and a slot of no equipment event holds no piece (uid 0).
    /// </summary>
    void SpecialCampaignReward(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        a.ProgressUID = 0;
        HeroExp(a, 0, res);
        res["deck"] = res["cards"].DeepClone();
        JsonArray cards = new JsonArray(a.SpecialGains.Select(g => (JsonNode)new JsonObject { ["cui"] = 0, ["ci"] = g[0] }).ToArray());
        if (a.BossDrop != 0)
        {
            ServerCard card = a.AddCard(a.BossDrop);
            cards.Add(new JsonObject { ["cui"] = card.Uid, ["ci"] = card.Index });
            a.BossDrop = 0;
        }
        res["cards"] = cards;
        int last = Array.LastIndexOf(a.CampaignEvents, (int)Adventure_EventType.eSpecial_Equip);
        res["equipments"] = new JsonArray(Enumerable.Range(0, last + 1).Select(i => (JsonNode)(a.CampaignEvents[i] == (int)Adventure_EventType.eSpecial_Equip
            ? a.AddEquip(a.SpecialGains[i][0]) : new ServerEquip(0, 0)).Write(new JsonObject())).ToArray());
        a.SpecialClears[a.SpecialIndex] = a.SpecialClears.GetValueOrDefault(a.SpecialIndex) + 1;
        FreeMileage(a, 1, res);
    }
}
