// Stand-in for the game server's shop records of an account: what it bought of each shop entry
// and when (a count of an earlier period of the entry's purchase limit no longer counts), the
// gifts of shop entries it can send, its VIP points, its special hires, its real-money transactions, its black market (hidden
// shop) and its starter package's sale.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerAccount
{
    public int VipPoint;
    public int SpecialHires;                // heroes hired at the special hire
    public readonly Dictionary<int, int> Bought = new Dictionary<int, int>();          // shop or package index → times bought
    public readonly Dictionary<int, DateTime> BoughtTime = new Dictionary<int, DateTime>();    // shop or package index → when last bought
    public readonly Dictionary<int, int> GiftCounts = new Dictionary<int, int>();      // shop index → its gifts left to send
    public readonly Dictionary<long, int> Transactions = new Dictionary<long, int>();  // registered real-money purchase → its shop or package index
    public long HiddenShopEnd;              // unix seconds the black market closes, 0 before it opens
    public int HiddenShopRefresh;           // its lists bought with cash so far
    public List<JsonObject> HiddenShopItems;    // its slots (null until asked for)
    public long StarterPackageEnd;          // unix seconds the starter package's sale ends, 0 before it is new
    public DateTime LastMainDay;            // the UTC day of the last main reply

    public int VipLevel { get { return ServerTables.VipLevel(VipPoint); } }

    public int HiddenShopSeconds { get { return (int)Math.Max(0, HiddenShopEnd - DateTimeOffset.UtcNow.ToUnixTimeSeconds()); } }

    /// <summary>
    /// Opens the black market for the stand-in's time (the campaign's black market event):
    /// a fresh list at the first look, no refreshes yet. Returns the seconds it stays open.
    /// </summary>
    public int StartHiddenShop()
    {
        HiddenShopEnd = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ServerHandlers.HiddenShopTime;
        HiddenShopItems = null;
        HiddenShopRefresh = 0;
        return ServerHandlers.HiddenShopTime;
    }

    /// <summary>
    /// Whether the run's clear makes the starter package new: the first of the first episode's
    /// fifth chapter (from which MainUI offers the packages), which starts its sale for the
    /// stand-in's time.
    /// </summary>
    public bool NewStarterPackage()
    {
        int difficulty, episode, chapter;
        ServerTables.Campaign(CampaignIndex, out difficulty, out episode, out chapter);
        if (StarterPackageEnd != 0 || difficulty != 1 || episode != 1 || chapter != 5)
            return false;
        StarterPackageEnd = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ServerHandlers.StarterPackageTime;
        return true;
    }

    /// <summary> Times bought in the running period of the entry's purchase limit. </summary>
    public int BoughtCount(int index)
    {
        int count;
        DateTime time, end;
        Bought.TryGetValue(index, out count);
        return BoughtTime.TryGetValue(index, out time) && time < ServerTables.ShopPeriod(index, DateTime.UtcNow, out end) ? 0 : count;
    }

    /// <summary> Count more of the entry bought now. </summary>
    public void AddBought(int index, int count)
    {
        Bought[index] = BoughtCount(index) + count;
        BoughtTime[index] = DateTime.UtcNow;
    }

    /// <summary>
    /// The main reply's VIP level and points, the day's first sign-in after one on an earlier day
    /// (which mails the attendance's reward and the VIP daily gifts of the account's level and those
    /// below, VipTable's; any day's first counts the daily join), and
    /// the black market's time.
    /// </summary>
    public void AddShop(JsonObject res)
    {
        res["vl"] = VipLevel;
        res["vp"] = VipPoint;
        bool newDay = LastMainDay < DateTime.UtcNow.Date;
        bool firstToday = LastMainDay != default(DateTime) && newDay;
        res["dfl"] = firstToday;
        LastMainDay = DateTime.UtcNow.Date;
        NewAchievementDay();
        if (firstToday)
            Mail(S_GiftInfo.GiftType.ITEM, (int)S_GiftInfo.SendType.Event_Attendance, 0, (int)ItemIndexType.DIAMOND, ServerHandlers.AttendDiamonds, null);
        foreach (string[] gift in firstToday ? ServerTables.VipDailyGifts(VipLevel) : new List<string[]>())
            Mail((S_GiftInfo.GiftType)int.Parse(gift[11]), (int)S_GiftInfo.SendType.Vip_Benefit, int.Parse(gift[0]), int.Parse(gift[12]), int.Parse(gift[13]), null);
        if (HiddenShopSeconds > 0)
            res["eta_hs"] = HiddenShopSeconds;
    }

    /// <summary> The entries bought and those with gifts to send, as the shop list's `bi` reads them. </summary>
    public JsonArray BoughtJson()
    {
        return new JsonArray(Bought.Keys.Union(GiftCounts.Keys).Select(i => (JsonNode)new JsonObject {
            ["ii"] = i, ["t"] = BoughtCount(i), ["ap"] = GiftCounts.GetValueOrDefault(i),
        }).ToArray());
    }
}
