// Stand-in for the game server's packages (PackageTable's, bought for real money through the
// shop's transactions): what a package gives, mailed to the account once its purchase is settled.
using System.Collections.Generic;

public partial class ServerHandlers
{
    // The stand-in's amounts, which no table of the client holds: each package's contents (item,
    // count), by its PackageTable index.
    static readonly Dictionary<int, int[][]> PackageContents = new Dictionary<int, int[][]> {
        { 1, new[] { new[] { (int)ItemIndexType.DIAMOND, 300 }, new[] { (int)ItemIndexType.GOLD, 50000 }, new[] { (int)ItemIndexType.SKIP_TICKET, 10 } } },
        { 2, new[] { new[] { (int)ItemIndexType.DIAMOND, 700 }, new[] { (int)ItemIndexType.GOLD, 100000 }, new[] { (int)ItemIndexType.ENERGY, 100 } } },
        { 3, new[] { new[] { (int)ItemIndexType.DIAMOND, 500 } } },
    };

    /// <summary>
    /// A package bought: its contents mailed, sent as the package's (the mailbox names it).
    /// </summary>
    static void MailPackage(ServerAccount a, int index)
    {
        int[][] contents;
        if (!PackageContents.TryGetValue(index, out contents))
            return;
        foreach (int[] item in contents)
            a.Mail(S_GiftInfo.GiftType.ITEM, (int)S_GiftInfo.SendType.PackageEvent_Buy, index, item[0], item[1], null);
    }

    /// <summary>
    /// A package (PackageTable) the account has bought up to its purchase limit (column 3; 0 is
    /// none).
    /// </summary>
    static bool PackageSoldOut(ServerAccount a, string[] package)
    {
        int limit = int.Parse(package[3]);
        return limit > 0 && a.BoughtCount(int.Parse(package[0])) >= limit;
    }
}
