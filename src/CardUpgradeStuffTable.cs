/*
 * Reads upgrade material rows into a static dictionary keyed by index. GetCardUpgradeStuffInfo
 * returns the row, or null for an unknown index, so callers must check for null.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardUpgradeStuffTable : TableBase
{
    static Dictionary<int, CardUpgradeStuffInfo> mList = new Dictionary<int, CardUpgradeStuffInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static CardUpgradeStuffInfo GetCardUpgradeStuffInfo(int index)
    {
        CardUpgradeStuffInfo info;
        if (mList.TryGetValue(index, out info))
            return info;

        return null;
    }

    /// <summary>
    /// Columns: index, then two item and count pairs.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        CardUpgradeStuffInfo info = new CardUpgradeStuffInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.index = int.Parse(split[idx++]);
        // stuff_index.Length (2) drives the loop and both arrays, so a row needs 1 + 2×2 = 5
        // columns. Each item column comes right before its count column.
        for (int i = 0; i < info.stuff_index.Length; ++i)
        {
            info.stuff_index[i] = int.Parse(split[idx++]);
            info.stuff_count[i] = int.Parse(split[idx++]);
        }

        // A duplicate index keeps the first row and logs a warning.
        if (mList.ContainsKey(info.index))
        {
            LogManager.Log(LogType.Warning, "[CardUpgradeStuffTable] already exist index : {0}", info.index);
            return;
        }

        mList.Add(info.index, info);
    }
}
