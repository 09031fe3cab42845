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
            { PacketType.Req_Save_Settings,           (s, req, res) => s.Account.Settings = new JsonObject {
                ["sp"] = (int)req["sp"] == 1, ["ecp"] = (int)req["ecp"] == 1, ["rpts"] = (int)req["rpts"] == 1, ["rst"] = (int)req["rst"], ["ret"] = (int)req["ret"] } },
            { PacketType.Req_Update_Tutorial,         (s, req, res) => s.Account.Tutorials.Add((int)req["tutorial"]) },
            { PacketType.Req_Receive_Tutorial_Item,   TutorialItem },
            { PacketType.Req_Get_Google_RSA_Key,      (s, req, res) => res["key"] = "local" },
            { PacketType.Req_Get_Alliance_List,       (s, req, res) => Lists(res, "alliances") },

            // 카드, 덱
            { PacketType.Req_Get_User_Cards,          UserCards },
            { PacketType.Req_Get_Card_Collection,     CardCollection },
            { PacketType.Req_Get_Decks,               Decks },
            { PacketType.Req_Save_Deck,               (s, req, res) => SaveDeck(s.Account, (int)req["deck_num"], req) },
            { PacketType.Req_Set_Representative_Card, (s, req, res) => s.Account.RepresentativeCard = (long)req["card_uid"] },
            { PacketType.Req_Lock_Card,               LockCard },

            // 월드정복
            { PacketType.Req_Get_WorldConquest_Defend_Deck,  DefendDeck },
            { PacketType.Req_Save_WorldConquest_Defend_Deck, (s, req, res) => SaveDeck(s.Account, 100 + (int)req["region"], req) },
            { PacketType.Req_Get_WorldConquest_Ranking,      Ranking },
        };
        AddHeroesHandlers();
        AddEquipmentHandlers();
        AddEventsHandlers();
        AddSocialHandlers();
        AddConquestHandlers();
        AddShopHandlers();
        AddBattlesHandlers();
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
                NewSeason();                        // a season's end starts the next
                if (session.Account != null)
                    Refill(session.Account);        // before the request spends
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
            // The deck's heroes get what the won battles that earned that exp would have given them.
            HeroExp(account, ServerTables.LevelExp(StartLevel) / BattleExp * BattleHeroExp, new JsonObject());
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
        Refill(a);
        a.AddGoods(res);
        a.AddShop(res);
        res["skip"] = a.DaySkipTickets();
        res["ec_ticket"] = a.DayECTickets();
        // (the skip and conquest tickets only in "skip" and "ec_ticket": the client adds the list's count of an item to it)
        res["items"] = new JsonArray(a.Items.Where(i => i.Key != (int)ItemIndexType.SKIP_TICKET && i.Key != (int)ItemIndexType.EC_TICKET).Select(i => (JsonNode)new JsonObject { ["ii"] = i.Key, ["iq"] = i.Value }).ToArray());
        res["tutorials"] = new JsonArray(a.Tutorials.Select(i => (JsonNode)i).ToArray());
        res["ti"] = new JsonArray(a.TutorialItems.Select(i => (JsonNode)i).ToArray());
        res["ct"] = new JsonArray(1, 1, 1);
        if (a.Settings != null)
            res["settings"] = new JsonArray(a.Settings.DeepClone());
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

    void Progress(ServerAccount a, JsonObject res)
    {
        a.ProgressUID = mNextProgressUid++;
        res["puid"] = a.ProgressUID;
    }

    /// <summary> Keys, energy and swords refilled for the time gone. </summary>
    static void Refill(ServerAccount a)
    {
        a.RefillKeys(KeyRefill);
        a.RefillEnergy(KeyRefill);
        a.RefillSwords(KeyRefill);
    }

    /// <summary> The account's totals, under the keys the replies carry them in. </summary>
    static void Totals(ServerAccount a, JsonObject res)
    {
        res["eta_bp"] = a.RefillKeys(KeyRefill);
        res["eta_cp"] = a.RefillEnergy(KeyRefill);
        res["eta_kp"] = a.RefillSwords(KeyRefill);
        res["level"] ??= a.Level;       // (another account's level, where a reply names one)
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
    }
}
