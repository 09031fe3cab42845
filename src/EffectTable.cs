/*
 * Reads effect rows into a map keyed by EffectID, which GetEffectInfo serves. When no row exists,
 * EffectManager falls back to the id's own name as the file name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectTable : TableBase
{
    static Dictionary<EffectID, EffectInfo> mList = new Dictionary<EffectID, EffectInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static EffectInfo GetEffectInfo(EffectID id)
    {
        EffectInfo info;
        if (mList.TryGetValue(id, out info))
            return info;

        return null;
    }

    /// <summary>
    /// Columns: index (an EffectID), life time in seconds (0 plays until stopped), file name.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        EffectInfo info = new EffectInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        // A row with fewer than three columns throws IndexOutOfRangeException. A non-numeric index
        // or time throws FormatException from Parse.
        info.index = int.Parse(split[idx++]);
        info.life_time = float.Parse(split[idx++]);
        info.file_name = split[idx++];

        // A repeated index keeps the first row's time and file.
        if (mList.ContainsKey((EffectID)info.index))
        {
            LogManager.Log(LogType.Warning, "[EffectTable] already exist index : {0}", info.index);
            return;
        }

        mList.Add((EffectID)info.index, info);
    }
}
