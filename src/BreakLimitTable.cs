/*
 * Parses delimited text rows into BreakLimitInfo records keyed by index and serves lookups by
 * index. Each row is read column by column through one advancing cursor and then handed to
 * InsertData, which keeps the first row for each index.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakLimitInfo
{
    public int index;
    public int stuff_item_index;
    /// <summary>
    /// Each of the three arrays holds five entries, one for each of the five columns that Parsing
    /// reads into it.
    /// </summary>
    public int[] stuff_item_counts = new int[5];
    public int[] cost_values = new int[5];
    public int[] stat_up_values = new int[5];
}

public class BreakLimitTable : TableBase
{
    static Dictionary<int, BreakLimitInfo> mList = new Dictionary<int, BreakLimitInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static BreakLimitInfo GetBreakLimitInfo(int index)
    {
        BreakLimitInfo info;
        if (mList.TryGetValue(index, out info))
        {
            return info;
        }

        return null;
    }

    protected override void Parsing(string line, char separator)
    {
        BreakLimitInfo newInfo = new BreakLimitInfo();
        // A row needs 17 columns in this order: index, material item index, five counts, five
        // costs and five stat-up values. A shorter row makes split indexing throw.
        string[] split = line.Split(separator);
        int idx = 0;

        newInfo.index = int.Parse(split[idx++]);
        newInfo.stuff_item_index = int.Parse(split[idx++]);

        for (int i = 0; i < 5; ++i)
        {
            newInfo.stuff_item_counts[i] = int.Parse(split[idx++]);
        }
        for (int i = 0; i < 5; ++i)
        {
            newInfo.cost_values[i] = int.Parse(split[idx++]);
        }
        for(int i = 0; i < 5; ++i)
        {
            newInfo.stat_up_values[i] = int.Parse(split[idx++]);
        }

        InsertData(newInfo);
    }

    void InsertData(BreakLimitInfo newInfo)
    {
        // For a repeated index, the first row is kept and later rows only log a warning.
        if (mList.ContainsKey(newInfo.index) == true)
        {
            LogManager.Log(LogType.Warning, "[BreakLimitTable] already exist index : {0}", newInfo.index);
            return;
        }

        mList.Add(newInfo.index, newInfo);
    }
}
