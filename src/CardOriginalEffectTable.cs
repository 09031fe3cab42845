using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Set effects grouped by original, in file order (ascending condition).
/// </summary>
public class CardOriginalEffectTable : TableBase
{
    static Dictionary<int, List<CardOriginalEffectInfo>> mList = new Dictionary<int, List<CardOriginalEffectInfo>>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static List<CardOriginalEffectInfo> GetOriginalEffectList(int osIndex)
    {
        List<CardOriginalEffectInfo> list;
        if (mList.TryGetValue(osIndex, out list))
            return list;

        return new List<CardOriginalEffectInfo>();
    }

    /// <summary>
    /// The strongest effect whose condition the card count meets, or null.
    /// </summary>
    public static CardOriginalEffectInfo GetOriginalEffect(int osIndex, int count)
    {
        List<CardOriginalEffectInfo> list;
        if (mList.TryGetValue(osIndex, out list) == false)
            return null;

        CardOriginalEffectInfo result = null;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].condition <= count)
                result = list[i];
        }
        return result;
    }

    /// <summary>
    /// Columns: index, original, condition, effect type (a sub effect index), effect value.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        CardOriginalEffectInfo info = new CardOriginalEffectInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.index = int.Parse(split[idx++]);
        info.os_index = int.Parse(split[idx++]);
        info.condition = int.Parse(split[idx++]);
        info.effect_type = int.Parse(split[idx++]);
        info.effect_value = int.Parse(split[idx++]);

        List<CardOriginalEffectInfo> list;
        if (mList.TryGetValue(info.os_index, out list) == false)
        {
            list = new List<CardOriginalEffectInfo>();
            mList.Add(info.os_index, list);
        }
        list.Add(info);
    }
}
