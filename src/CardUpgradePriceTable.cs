/*
 * Fills a static grade-to-price dictionary from text rows. GetUpgradePrice returns 0 for a grade
 * with no row, so a missing row reads the same as a free upgrade.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gold to upgrade a hero, keyed by its grade.
/// </summary>
public class CardUpgradePriceTable : TableBase
{
    static Dictionary<int, int> mList = new Dictionary<int, int>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static int GetUpgradePrice(int grade)
    {
        int price;
        if (mList.TryGetValue(grade, out price))
            return price;

        return 0;
    }

    /// <summary>
    /// Columns: grade, price.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        // Only the first two columns are read, and any extra columns are ignored.
        string[] split = line.Split(separator);
        int grade = int.Parse(split[0]);
        int price = int.Parse(split[1]);

        // A repeated grade keeps its first price and logs a warning.
        if (mList.ContainsKey(grade))
        {
            LogManager.Log(LogType.Warning, "[CardUpgradePriceTable] already exist grade : {0}", grade);
            return;
        }

        mList.Add(grade, price);
    }
}
