// Stand-in for the game server's shop data: the rows it needs of the client's ShopTable,
// PackageTable, VipTable, HSRefreshTable, ItemTable and CampaignBuffTable, and the periods of
// ShopTable's purchase limits.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class ServerTables
{
    /// <summary> The shop's rows on sale (ShopTable's last column, the use flag, is 1). </summary>
    public static List<string[]> ShopRows()
    {
        return Rows("ShopTable").Where(r => r[21] == "1").ToList();
    }

    /// <summary> The packages on sale (PackageTable's last column, the use flag, is 1). </summary>
    public static List<string[]> PackageRows()
    {
        return Rows("PackageTable").Where(r => r[7] == "1").ToList();
    }

    /// <summary> The VIP level those points reach (VipTable: level, total points). </summary>
    public static int VipLevel(int points)
    {
        return Reached("VipTable", 1, points, 0);
    }

    /// <summary>
    /// The VIP levels up to that one with a daily gift (VipTable: level, the gift's type, index
    /// and count in columns 11 to 13).
    /// </summary>
    public static List<string[]> VipDailyGifts(int vipLevel)
    {
        return Rows("VipTable").Where(r => int.Parse(r[0]) >= 1 && int.Parse(r[0]) <= vipLevel && r[11] != "0").ToList();
    }

    /// <summary>
    /// A refresh's cost in diamonds after count refreshes (HSRefreshTable: the refresh, its cost;
    /// the last row's cost stands for the refreshes beyond it).
    /// </summary>
    public static int HiddenShopRefreshCost(int count)
    {
        int cost = 0;
        foreach (string[] row in Rows("HSRefreshTable"))
        {
            cost = int.Parse(row[1]);
            if (int.Parse(row[0]) == count + 1)
                break;
        }
        return cost;
    }

    /// <summary>
    /// The equipment a box of equipment holds (RandomBoxTable: its equipment type, 0 for any, and
    /// grades in columns 5 to 7).
    /// </summary>
    public static List<int> BoxEquips(string[] box)
    {
        return Equips(int.Parse(box[5]), int.Parse(box[6]), int.Parse(box[7]));
    }

    /// <summary>
    /// The running period of a shop entry's purchase limit (ShopTable column 13), as the client's
    /// ShopInfo.MaxRemainTime counts its length: the UTC month, the week from Monday, the day, or
    /// two of the Monday weeks counted from the epoch's first. Returns its start and gives its end;
    /// an entry whose limit never resets has no period (DateTime.MinValue).
    /// </summary>
    public static DateTime ShopPeriod(int shopIndex, DateTime now, out DateTime end)
    {
        string[] row = Row("ShopTable", shopIndex);
        DateTime monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)), start = DateTime.MinValue;
        end = DateTime.MinValue;
        switch (row == null ? ShopInfo.SalesType.NONE : (ShopInfo.SalesType)int.Parse(row[13]))
        {
            case ShopInfo.SalesType.MONTH: start = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc); end = start.AddMonths(1); break;
            case ShopInfo.SalesType.WEEK: start = monday; end = start.AddDays(7); break;
            case ShopInfo.SalesType.DAY: start = now.Date; end = start.AddDays(1); break;
            case ShopInfo.SalesType.WEEK_x2: start = monday.AddDays(-7 * ((monday - FirstMonday).Days / 7 % 2)); end = start.AddDays(14); break;
        }
        return start;
    }

    static readonly DateTime FirstMonday = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc);

    /// <summary> Indices of ItemTable's items of that item type (column 3). </summary>
    public static List<int> Items(int itemType)
    {
        return Rows("ItemTable").Where(r => int.Parse(r[3]) == itemType).Select(r => int.Parse(r[0])).ToList();
    }

    /// <summary> Indices of CampaignBuffTable's buffs. </summary>
    public static List<int> Buffs()
    {
        return Rows("CampaignBuffTable").Select(r => int.Parse(r[0])).ToList();
    }
}
