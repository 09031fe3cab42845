// Stand-in for the game server's account store, its battles' part: the campaign run in progress
// (its deck, route and finds), the special campaigns found, the dungeon run in progress, the
// equipment battles dropped, the refill of keys, energy and swords, the day's skip tickets, the
// hero tower's climb and the abyss tower's clears.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class ServerAccount
{
    public int CampaignDeck = 1;                                    // the deck of the run in progress
    public readonly List<int> CampaignCards = new List<int>();      // the cards its route's events found
    public readonly List<int> CampaignEquips = new List<int>();     // the equipment its route's events found
    public readonly Dictionary<int, long> SpecialCampaigns = new Dictionary<int, long>();  // found: index, its end (unix seconds)
    public readonly Dictionary<int, int> SpecialClears = new Dictionary<int, int>();       // their clears
    public int SpecialIndex, BossBattle;                            // the special campaign in progress (0 none), the run's boss battle
    public int[][] SpecialGains = new int[0][];                     // its route's gains a slot: item and count
    public int DungeonType, DungeonIndex, DungeonPhases;           // the dungeon run in progress, its phases won
    public long KeyTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();    // when the next key's time began
    public long EnergyTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), SwordTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();   // the next energy's, sword's time
    public int TowerDay = -1, TowerFloor = 1, TowerWon;             // the hero tower's day, floor to climb, floor last won
    public List<long> TowerDeck = new List<long>();                 // its battle's heroes
    public readonly Dictionary<long, double> TowerHP = new Dictionary<long, double>();    // their HP left, a share of the most
    public readonly Dictionary<long, double> TowerEnemyHP = new Dictionary<long, double>();   // the floor's enemies' HP its last try left
    public int AbyssSeason = -1, AbyssIndex;                       // the abyss tower's season, the floor in progress
    public readonly int[] AbyssClears = new int[4];                 // the last floor cleared a difficulty this season (0 none)
    public DateTime SkipTicketDay;                                  // the UTC day the skip tickets were last given
    public int SkipTicketVip;                                       // the VIP level they were given for

    /// <summary>
    /// Keys refilled, one each that many seconds, up to the level's most (PcLevelTable column 4);
    /// the seconds to the next key. Energy (column 3) and swords (GameInfoTable's max_sword) the same.
    /// </summary>
    public int RefillKeys(int seconds)
    {
        return Refill(ref Key, ref KeyTime, ServerTables.Value("PcLevelTable", Level, 4), seconds);
    }

    public int RefillEnergy(int seconds)
    {
        return Refill(ref Energy, ref EnergyTime, ServerTables.Value("PcLevelTable", Level, 3), seconds);
    }

    public int RefillSwords(int seconds)
    {
        return Refill(ref Sword, ref SwordTime, ServerTables.GameInfo("max_sword"), seconds);
    }

    static int Refill(ref int count, ref long time, int max, int seconds)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        int refills = (int)((now - time) / seconds);
        if (count >= max)
            time = now;
        else
        {
            count = Math.Min(max, count + refills);
            time += refills * (long)seconds;
        }
        return (int)(seconds - (now - time));
    }

    /// <summary>
    /// The skip tickets (item 1008), the main reply's `skip`: each UTC day the VIP level's instant
    /// clears (VipTable column 4) at the least, and a VIP level reached during the day adds its
    /// instant clears beyond those of the level they were given for.
    /// </summary>
    public int DaySkipTickets()
    {
        ref int tickets = ref Item((int)ItemIndexType.SKIP_TICKET);
        if (SkipTicketDay < DateTime.UtcNow.Date)
            tickets = Math.Max(tickets, ServerTables.Value("VipTable", VipLevel, 4));
        else if (VipLevel > SkipTicketVip)
            tickets += ServerTables.Value("VipTable", VipLevel, 4) - ServerTables.Value("VipTable", SkipTicketVip, 4);
        SkipTicketDay = DateTime.UtcNow.Date;
        SkipTicketVip = VipLevel;
        return tickets;
    }

    /// <summary> The cards of a deck, its empty slots left out. </summary>
    public List<ServerCard> DeckCards(int deckNum)
    {
        List<ServerCard> cards = new List<ServerCard>();
        List<long> deck;
        if (Decks.TryGetValue(deckNum, out deck))
            foreach (long uid in deck)
                if (GetCard(uid) != null)
                    cards.Add(GetCard(uid));
        return cards;
    }
}
