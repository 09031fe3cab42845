// Stand-in for the game server's request handling: a table of handlers keyed by request type. Each
// reply starts as { error: 0, status: 0 } with empty lists under the keys the client reads without
// a check and the account's totals under the keys the replies carry them in; a handler adds what
// the client's reply parser reads, from the request and the account, so that what a screen saves
// is what it later reads back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    readonly GameServer mServer;
    readonly Dictionary<string, ServerAccount> mAccounts = new Dictionary<string, ServerAccount>();
    readonly Dictionary<PacketType, Action<ServerSession, JsonObject, JsonObject>> mTable;
    long mNextUserIndex = 10001;

    // each account once, though a linked sign-in is a second key for it
    public ICollection<ServerAccount> Accounts { get { return mAccounts.Values.Distinct().ToList(); } }
    public int StartLevel = 1;          // the level a new account starts at (--level)
    long mNextProgressUid = 1;
    readonly Random mRandom = new Random();

    public ServerHandlers(GameServer server)
    {
        mServer = server;
        mTable = new Dictionary<PacketType, Action<ServerSession, JsonObject, JsonObject>> {
            // 로그인: the account is found (or made) by the sign-in's id
            { PacketType.Req_Login,                   (s, req, res) => Login(s, "dev:" + (string)req["id"], res) },
            { PacketType.Req_Login_Google_User,       (s, req, res) => Login(s, "google:" + (string)req["token"], res) },
            { PacketType.Req_Login_Facebook_User,     (s, req, res) => Login(s, "facebook:" + (string)req["facebook_id"], res) },
            { PacketType.Req_Login_Naver_User,        (s, req, res) => Login(s, "naver:" + (string)req["naver_id"], res) },
            { PacketType.Req_Login_Guest_User,        GuestLogin },
            { PacketType.Req_Main,                    Main },
            { PacketType.Req_CheckSessionPacket,      (s, req, res) => { s.Account = Find((long)req["user_index"]); s.Account.AddGoods(res); } },
            { PacketType.Req_Check_Nickname,          (s, req, res) => res["status"] = mAccounts.Values.Any(a => a.Nick == (string)req["user_nick"]) ? 1 : 0 },
            { PacketType.Req_Init_Data,               (s, req, res) => Find((long)req["user_index"]).Nick = (string)req["nick"] },
            { PacketType.Req_Heart_Beat,              (s, req, res) => res["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
            { PacketType.Req_Check_New,               (s, req, res) => s.Account.AddGoods(res) },
            { PacketType.Req_Update_Tutorial,         (s, req, res) => s.Account.Tutorials.Add((int)req["tutorial"]) },
            { PacketType.Req_Receive_Tutorial_Item,   TutorialItem },
            { PacketType.Req_Get_Google_RSA_Key,      (s, req, res) => res["key"] = "local" },
            { PacketType.Req_Get_DailyDungeon_Status, (s, req, res) => { res["tdt"] = 1; res["ee"] = 3600; } },
            { PacketType.Req_Get_Alliance_List,       (s, req, res) => Lists(res, "alliances") },
            { PacketType.Req_Get_Existing_Special_Campaign, (s, req, res) => Lists(res, "c") },

            // 카드, 덱
            { PacketType.Req_Get_User_Cards,          UserCards },
            { PacketType.Req_Get_Card_Collection,     (s, req, res) => { Lists(res, "mlc", "mbllc", "mlfr"); res["ac"] = new JsonArray(s.Account.Cards.Select(c => (JsonNode)(long)c.Index).ToArray()); } },
            { PacketType.Req_Get_Decks,               Decks },
            { PacketType.Req_Save_Deck,               (s, req, res) => SaveDeck(s.Account, (int)req["deck_num"], req) },
            { PacketType.Req_Set_Representative_Card, (s, req, res) => s.Account.RepresentativeCard = (long)req["card_uid"] },
            { PacketType.Req_Lock_Card,               LockCard },

            // 월드정복
            { PacketType.Req_Get_WorldConquest_Defend_Deck,  DefendDeck },
            { PacketType.Req_Save_WorldConquest_Defend_Deck, (s, req, res) => SaveDeck(s.Account, 100 + (int)req["region"], req) },
            { PacketType.Req_Get_WorldConquest_Ranking,      Ranking },

            // 캠페인
            { PacketType.Req_Get_Campaign_Progress,    (s, req, res) => res["bit"] = new JsonArray(s.Account.CampaignClearBits.Select(b => (JsonNode)b).ToArray()) },
            { PacketType.Req_Start_Campaign,           StartCampaign },
            { PacketType.Req_Update_Campaign_Progress, UpdateCampaign },
            { PacketType.Req_End_Campaign_Battle,      EndCampaignBattle },
            { PacketType.Req_Request_Campaign_Reward,  CampaignReward },
            { PacketType.Req_Giveup_Campaign,          (s, req, res) => s.Account.ProgressUID = 0 },

            // the other battles: a new progress id each start
            { PacketType.Req_Start_Special_Campaign,     (s, req, res) => Progress(s.Account, res) },
            { PacketType.Req_Start_Dungeon,              (s, req, res) => Progress(s.Account, res) },
            { PacketType.Req_Start_Abyss_Tower,          (s, req, res) => Progress(s.Account, res) },
            { PacketType.Req_Start_Hero_Tower,           (s, req, res) => Progress(s.Account, res) },
        };
        AddHeroesHandlers();
        AddEquipmentHandlers();
        AddEventsHandlers();
        AddSocialHandlers();
        AddConquestHandlers();
        AddShopHandlers();
    }

    /// <summary> The reply to one request (its type + 1 is written by the caller). </summary>
    public JsonObject Handle(ServerSession session, PacketType type, JsonObject req)
    {
        JsonObject res = new JsonObject {
            ["error"] = 0, ["status"] = 0, ["eof"] = true,
            ["items"] = new JsonArray(), ["cards"] = new JsonArray(), ["equipments"] = new JsonArray(),
        };
        Action<ServerSession, JsonObject, JsonObject> handler;
        mTable.TryGetValue(type, out handler);
        try
        {
            lock (mAccounts)
            {
                if (handler != null)
                    handler(session, req, res);
                if (session.Account != null)
                    Totals(session.Account, res);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("[Server] {0} : {1}", type, e.Message);
        }
        return res;
    }

    /// <summary> Empty lists under the keys of lists the account has none of. </summary>
    static void Lists(JsonObject res, params string[] keys)
    {
        foreach (string key in keys)
            res[key] = new JsonArray();
    }

    ServerAccount Find(long userIndex)
    {
        return mAccounts.Values.First(a => a.UserIndex == userIndex);
    }

    void Login(ServerSession session, string key, JsonObject res)
    {
        ServerAccount account;
        if (!mAccounts.TryGetValue(key, out account))
        {
            account = new ServerAccount(mNextUserIndex++);
            account.AddExp(ServerTables.LevelExp(StartLevel));
            account.GiftedLevel = account.Level;
            mAccounts.Add(key, account);
        }
        session.Account = account;

        res["user_index"] = account.UserIndex;
        res["gno"] = 1;
        res["rno"] = 1;
        res["session_id"] = 1;
        res["gs_ip"] = mServer.Host;
        res["gs_port"] = mServer.Port;
        res["cs_ip"] = mServer.Host;
        res["cs_port"] = mServer.ChatPort;
    }

    void GuestLogin(ServerSession s, JsonObject req, JsonObject res)
    {
        long guestId = (long)req["guest_id"];
        if (guestId <= 0)
            guestId = mNextUserIndex;
        Login(s, "guest:" + guestId, res);
        res["guest_id"] = guestId;
    }

    /// <summary> 로비 진입: status 1 until a nickname is chosen. </summary>
    void Main(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account = Find((long)req["user_index"]);
        if (a.Nick == null)
        {
            res["status"] = 1;
            return;
        }
        res["nick"] = a.Nick;
        res["level"] = a.Level;
        res["last_deck_num"] = a.BaseDeck;
        res["rcu"] = a.RepresentativeCard;
        res["csb"] = a.CardSlotBonus;
        res["cas"] = a.ArchiveSlot;
        res["equip_slot"] = a.EquipSlot;
        res["lard"] = 0;
        res["lre"] = false;
        a.AddGoods(res);
        a.AddShop(res);
        res["items"] = new JsonArray(a.Items.Select(i => (JsonNode)new JsonObject { ["ii"] = i.Key, ["iq"] = i.Value }).ToArray());
        res["tutorials"] = new JsonArray(a.Tutorials.Select(i => (JsonNode)i).ToArray());
        res["ti"] = new JsonArray(a.TutorialItems.Select(i => (JsonNode)i).ToArray());
        res["ct"] = new JsonArray(1, 1, 1);
    }

    /// <summary> A tutorial's gift, once: a hero, an equipment or hiring scrolls. </summary>
    void TutorialItem(ServerSession s, JsonObject req, JsonObject res)
    {
        int type = (int)req["type"];
        res["type"] = type;
        if (s.Account.TutorialItems.Contains(type))
            return;
        s.Account.TutorialItems.Add(type);
        switch ((TutorialRequestType)type)
        {
            case TutorialRequestType.Request_Hero:
            case TutorialRequestType.Request_Gift_Hero:
                ServerCard card = s.Account.AddCard(ServerTables.StartHeroes(4)[3]);
                res["ci"] = card.Index;
                res["cui"] = card.Uid;
                break;
            case TutorialRequestType.Request_Equip:
                s.Account.AddEquip(ServerTables.FirstIndex("EquipTable")).Write(res);
                break;
            default:
                int scroll = (int)(type == (int)TutorialRequestType.Request_EmployScroll ? ItemIndexType.NORMAL_SCROLL : ItemIndexType.LUXURY_SCROLL);
                s.Account.Item(scroll) += 1;
                res["ii"] = scroll;
                res["iq"] = s.Account.Item(scroll);
                break;
        }
    }

    void UserCards(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = Find((long)req["user_index"]);
        bool archived = (int)req["a"] == 1;
        res["cards"] = new JsonArray((archived ? a.ArchivedCards : a.Cards).Select(c => (JsonNode)c.ToJson()).ToArray());
    }

    void Decks(ServerSession s, JsonObject req, JsonObject res)
    {
        JsonArray cards = new JsonArray();
        foreach (KeyValuePair<int, List<long>> deck in s.Account.Decks.Where(d => d.Key < 100))
            foreach (long uid in deck.Value)
                cards.Add(new JsonObject { ["deck_num"] = deck.Key, ["card_uid"] = uid });
        res["deck_cards"] = cards;
    }

    void DefendDeck(ServerSession s, JsonObject req, JsonObject res)
    {
        res["cards"] = DefendDeckJson(Find((long)req["user_index"]), (int)req["region"]);
    }

    /// <summary> A region's ranking: every account with a name, by its points in the region. </summary>
    void Ranking(ServerSession s, JsonObject req, JsonObject res)
    {
        int region = (int)req["region"];
        res["users"] = new JsonArray(RankedBy(region).Select((a, i) => (JsonNode)new JsonObject {
            ["r"] = i + 1, ["ui"] = a.UserIndex, ["gno"] = 1, ["nick"] = a.Nick, ["ul"] = a.Level, ["lci"] = Leader(a),
            ["win"] = a.WCRegion(region).Win, ["lose"] = a.WCRegion(region).Lose, ["p"] = a.WCRegion(region).Point,
        }).ToArray());
    }

    /// <summary> A deck as SaveDeckPacket sends it: card_uid_1 … card_uid_5. </summary>
    static void SaveDeck(ServerAccount a, int deckNum, JsonObject req)
    {
        List<long> deck = new List<long>();
        for (int i = 1; req.ContainsKey("card_uid_" + i); i++)
            deck.Add((long)req["card_uid_" + i]);
        a.Decks[deckNum] = deck;
    }

    void LockCard(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerCard card = s.Account.GetCard((long)req["cu"]);
        card.Lock = (int)req["lock"] == 1;
        res["lock"] = card.Lock;
    }

    // The stand-in's amounts, which no table of the client holds: a gold or exp event's, a won
    // battle's, and an energy event's.
    const int EventGold = 100, EventExp = 50, BattleGold = 50, BattleExp = 20, EventEnergy = 5;

    void StartCampaign(ServerSession s, JsonObject req, JsonObject res)
    {
        Progress(s.Account, res);
        s.Account.CampaignIndex = (int)req["campaign_index"];
        res["used_cp"] = 0;
        // one event a slot of the route (the placeholder route has eleven): gold, a battle, exp,
        // energy, a battle, a battle, then empty slots
        s.Account.CampaignEvents = new[] { 1, 21, 2, 3, 21, 21, 0, 0, 0, 0, 0 };
        res["cam_events"] = new JsonArray(s.Account.CampaignEvents.Select(t => (JsonNode)new JsonObject { ["type"] = t }).ToArray());
    }

    /// <summary> The route's next event (step s counts its events from 1): what it gives. </summary>
    void UpdateCampaign(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int[] events = a.CampaignEvents.Where(t => t != 0).ToArray();
        int step = (int)req["s"];
        switch (step >= 1 && step <= events.Length ? (Adventure_EventType)events[step - 1] : Adventure_EventType.eEmpty)
        {
            case Adventure_EventType.eGold:
                a.Gold += EventGold;
                res["get_gold"] = EventGold;
                break;
            case Adventure_EventType.eExp:
                a.AddExp(EventExp);
                res["get_exp"] = EventExp;
                break;
            case Adventure_EventType.eEnergy:
                a.Energy += EventEnergy;
                res["get_cp"] = EventEnergy;
                break;
        }
    }

    // A won battle's gold and exp, and the boss's drop (step 99); the deck's cards with their level
    // and exp after the battle.
    void EndCampaignBattle(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        res["result"] = (int)req["result"];
        if ((int)req["result"] == 1)
        {
            a.Gold += BattleGold;
            a.AddExp(BattleExp);
            res["get_gold"] = BattleGold;
            res["get_exp"] = BattleExp;
            List<int> drops = (int)req["step"] == 99 ? ServerTables.BossDrops(a.CampaignIndex) : new List<int>();
            if (drops.Count > 0)
            {
                a.BossDrop = drops[mRandom.Next(drops.Count)];
                res["get_item_type"] = 1;
                res["get_item_index"] = a.BossDrop;
                res["get_item_quantity"] = 1;
            }
        }
        res["cards"] = new JsonArray(a.Decks[a.BaseDeck].Select(uid => a.GetCard(uid)).Where(c => c != null)
            .Select(c => (JsonNode)new JsonObject { ["cu"] = c.Uid, ["cl"] = c.Level, ["ce"] = 0 }).ToArray());
    }

    /// <summary> The chapter cleared, and the boss's card given. </summary>
    void CampaignReward(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        a.SetCampaignClear(a.CampaignIndex);
        a.ProgressUID = 0;
        if (a.BossDrop != 0)
        {
            ServerCard card = a.AddCard(a.BossDrop);
            res["cards"] = new JsonArray(new JsonObject { ["cui"] = card.Uid, ["ci"] = card.Index });
            a.BossDrop = 0;
        }
    }

    void Progress(ServerAccount a, JsonObject res)
    {
        a.ProgressUID = mNextProgressUid++;
        res["puid"] = a.ProgressUID;
    }

    /// <summary> The account's totals, under the keys the replies carry them in. </summary>
    static void Totals(ServerAccount a, JsonObject res)
    {
        res["level"] = a.Level;
        res["user_level"] = a.Level;
        res["total_exp"] = a.Exp;
        res["user_exp"] = a.Exp;
        res["total_gold"] = a.Gold;
        res["user_gold"] = a.Gold;
        res["total_cp"] = a.Energy;
        res["total_bp"] = a.Key;
        res["total_kp"] = a.Sword;
        res["total_cash"] = a.Cash;
        res["total_honor"] = a.Honor;
        res["total_mil"] = a.Mileage;
        res["eta_cp"] = 300;
        res["eta_bp"] = 300;
        res["eta_kp"] = 300;
    }
}
