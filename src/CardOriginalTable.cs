/*
 * Reads original rows (index, name, region, filter, use) into a static dictionary keyed by index.
 * It serves lookups by index, by region and by filter slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardOriginalTable : TableBase
{
    static Dictionary<int, CardOriginalInfo> mList = new Dictionary<int, CardOriginalInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static CardOriginalInfo GetCardOriginalInfo(int index)
    {
        CardOriginalInfo info;
        if (mList.TryGetValue(index, out info))
            return info;

        return null;
    }

    /// <summary>
    /// RegionType.NONE gives every original; another region gives only its own.
    /// </summary>
    public static Dictionary<int, CardOriginalInfo> GetDictionary(RegionType region)
    {
        // Returns the table's own dictionary and not a copy, so a caller that changes it changes
        // the table.
        if (region == RegionType.NONE)
            return mList;

        // Any other region builds a new dictionary on each call and keeps only the originals whose
        // region matches.
        Dictionary<int, CardOriginalInfo> dic = new Dictionary<int, CardOriginalInfo>();
        foreach (KeyValuePair<int, CardOriginalInfo> pair in mList)
        {
            if (pair.Value.region == region)
                dic.Add(pair.Key, pair.Value);
        }
        return dic;
    }

    /// <summary>
    /// Gives the name of the first original the enumeration reaches with this filter. If none
    /// matches, it gives an empty string.
    /// </summary>
    public static string GetFilterName(int filter)
    {
        foreach (CardOriginalInfo info in mList.Values)
        {
            if (info.filter == filter)
                return info.GetOriginalName;
        }
        return string.Empty;
    }

    /// <summary>
    /// Columns: index, name, region, filter, use (1 shows it in the hero book).
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        CardOriginalInfo info = new CardOriginalInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.index = int.Parse(split[idx++]);
        info.name_id = int.Parse(split[idx++]);
        info.region = (RegionType)int.Parse(split[idx++]);
        info.filter = int.Parse(split[idx++]);
        // Only the exact value 1 turns use on. Both 0 and 2 give false.
        info.use = int.Parse(split[idx++]) == 1;

        // The first row with an index is kept. Later duplicates are logged and skipped.
        if (mList.ContainsKey(info.index))
        {
            LogManager.Log(LogType.Warning, "[CardOriginalTable] already exist index : {0}", info.index);
            return;
        }

        mList.Add(info.index, info);
    }
}
