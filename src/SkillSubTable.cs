using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sub effects keyed by index, and found again by sub type and buff type.
/// </summary>
public class SkillSubTable : TableBase
{
    static Dictionary<int, SkillSubInfo> mList = new Dictionary<int, SkillSubInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static SkillSubInfo GetSkillSubInfo(int index)
    {
        SkillSubInfo info;
        if (mList.TryGetValue(index, out info))
            return info;

        return null;
    }

    /// <summary>
    /// The first row of that sub type and buff type; BuffType.NONE takes either kind.
    /// </summary>
    public static SkillSubInfo GetSkillSubInfo(SubSkillType type, SkillSubInfo.BuffType buffType)
    {
        Dictionary<int, SkillSubInfo>.Enumerator it = mList.GetEnumerator();
        while (it.MoveNext())
        {
            SkillSubInfo info = it.Current.Value;
            if (info.sub_type != (int)type)
                continue;

            if (buffType == SkillSubInfo.BuffType.NONE || info.buff_type == buffType)
                return info;
        }

        return null;
    }

    /// <summary>
    /// Columns: index, name, sub type, buff type, value, icon.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        SkillSubInfo info = new SkillSubInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.index = int.Parse(split[idx++]);
        info.name_id = int.Parse(split[idx++]);
        info.sub_type = int.Parse(split[idx++]);
        info.buff_type = (SkillSubInfo.BuffType)int.Parse(split[idx++]);
        info.value = int.Parse(split[idx++]);
        info.sub_icon_name = split[idx++];

        if (mList.ContainsKey(info.index))
        {
            LogManager.Log(LogType.Warning, "[SkillSubTable] already exist index : {0}", info.index);
            return;
        }

        mList.Add(info.index, info);
    }
}
