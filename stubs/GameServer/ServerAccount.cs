// Stand-in for the game server's account store: one small in-memory account per sign-in key, made
// from a starting account (a few heroes, a deck, some goods), and the session a connection holds.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;

public class ServerCard
{
    public long Uid;
    public int Index;
    public int Level = 1;
    public int Exp;
    public int BreakLimit;
    public int[] SkillLevel = { 1, 1, 1 };
    public bool Lock;

    /// <summary> A card as GetCardListPacket reads it. </summary>
    public JsonObject ToJson()
    {
        return new JsonObject {
            ["cu"] = Uid, ["ci"] = Index, ["cl"] = Level, ["ce"] = Exp, ["bll"] = BreakLimit,
            ["sl_1"] = SkillLevel[0], ["sl_2"] = SkillLevel[1], ["sl_3"] = SkillLevel[2], ["l"] = Lock,
        };
    }
}

public partial class ServerAccount
{
    public long UserIndex;
    public string Nick;                 // null until the nickname is chosen
    public int Level = 1;
    public int Exp = 0;
    public int Gold = 10000;
    public int Cash = 100;
    public int Energy = 30;             // cp
    public int Key = 5;                 // bp
    public int Sword = 5;               // kp
    public int AllyPoint = 1000;        // a first hire's worth of friendship points
    public int Mileage = 0;
    public int Honor = 0;
    public int BaseDeck = 1;
    public long RepresentativeCard;
    public long GuestId;
    public long ProgressUID;
    public int CampaignIndex;           // the campaign of ProgressUID
    public int[] CampaignEvents = new int[0];   // its route, a slot each
    public int BossDrop;                // the card its boss dropped, given with the reward
    public long NextUid = 1;
    public readonly List<ServerCard> Cards = new List<ServerCard>();
    public readonly Dictionary<int, List<long>> Decks = new Dictionary<int, List<long>>();
    public readonly List<long> CampaignClearBits = new List<long>();
    public readonly List<int> Tutorials = new List<int>();          // the finished tutorials
    public readonly List<int> TutorialItems = new List<int>();      // the tutorial gifts given
    public JsonObject Settings;         // the push switches and quiet hours saved, as the main reply hands them back
    public readonly Dictionary<int, int> Items = new Dictionary<int, int>();    // the other items' counts

    public ServerAccount(long userIndex)
    {
        UserIndex = userIndex;
        List<long> deck = new List<long>();
        foreach (int index in ServerTables.StartHeroes(3))
        {
            ServerCard card = AddCard(index);
            if (deck.Count < 5)
                deck.Add(card.Uid);
        }
        while (deck.Count < 5)
            deck.Add(0);
        Decks[1] = deck;
        RepresentativeCard = Cards.Count > 0 ? Cards[0].Uid : 0;
        StartEvents();
    }

    public ServerCard AddCard(int index)
    {
        ServerCard card = new ServerCard { Uid = NextUid++, Index = index };
        Cards.Add(card);
        return card;
    }

    /// <summary> Exp gained, and the level the total reaches. </summary>
    public void AddExp(int exp)
    {
        Exp += exp;
        Level = ServerTables.Level(Exp);
    }

    public ServerCard GetCard(long uid)
    {
        return Cards.Find(c => c.Uid == uid);
    }

    /// <summary>
    /// Marks the campaign cleared in the bit layout UserInfo reads: a word per difficulty and
    /// episode (20 episodes a difficulty), a bit per chapter.
    /// </summary>
    public void SetCampaignClear(int campaignIndex)
    {
        int difficulty, episode, chapter;
        if (!ServerTables.Campaign(campaignIndex, out difficulty, out episode, out chapter) || difficulty < 1 || episode < 1 || chapter < 1)
            return;
        int word = (difficulty - 1) * 20 + (episode - 1);
        while (CampaignClearBits.Count <= word)
            CampaignClearBits.Add(0);
        CampaignClearBits[word] |= 1L << (chapter - 1);
    }

    /// <summary> The count of an item: the goods (and exp) by their ItemIndexType, the others in Items. </summary>
    public ref int Item(int index)
    {
        switch ((ItemIndexType)index)
        {
            case ItemIndexType.GOLD: return ref Gold;
            case ItemIndexType.DIAMOND: return ref Cash;
            case ItemIndexType.FP: return ref AllyPoint;
            case ItemIndexType.HONOR: return ref Honor;
            case ItemIndexType.ENERGY: return ref Energy;
            case ItemIndexType.KEY: return ref Key;
            case ItemIndexType.SWORD: return ref Sword;
            case ItemIndexType.MILEAGE: return ref Mileage;
            case ItemIndexType.EXP: return ref Exp;
        }
        return ref CollectionsMarshal.GetValueRefOrAddDefault(Items, index, out _);
    }

    /// <summary> Goods, as the main, session and new-check replies read them. </summary>
    public void AddGoods(JsonObject res)
    {
        res["exp"] = Exp;
        res["gold"] = Gold;
        res["cash"] = Cash;
        res["cp"] = Energy;
        res["bp"] = Key;
        res["kp"] = Sword;
        res["ally_point"] = AllyPoint;
        res["mileage"] = Mileage;
        res["honor"] = Honor;
    }
}

public class ServerSession
{
    public ServerAccount Account;
}
