using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hero cards keyed by index, and the same cards grouped by their original (book) index.
/// </summary>
public class CardTable : TableBase
{
    static Dictionary<int, CardInfo> mList = new Dictionary<int, CardInfo>();
    static Dictionary<int, Dictionary<int, CardInfo>> mOriginalSet = new Dictionary<int, Dictionary<int, CardInfo>>();

    public override void Clear()
    {
        mList.Clear();
        mOriginalSet.Clear();
    }

    public static CardInfo GetCardInfo(int index)
    {
        CardInfo info;
        if (mList.TryGetValue(index, out info))
            return info;

        return null;
    }

    /// <summary>
    /// The cards of one original, keyed by card index; an empty set when the original has none.
    /// </summary>
    public static Dictionary<int, CardInfo> GetOriginalSet(int originalIndex)
    {
        Dictionary<int, CardInfo> set;
        if (mOriginalSet.TryGetValue(originalIndex, out set))
            return set;

        return new Dictionary<int, CardInfo>();
    }

    /// <summary>
    /// Columns: index, name, group, original, grade, birth grade, max level, army, property, sex,
    /// character, image, then the eight stats at level 1 and at max level, the base skill, three
    /// skill and max-up pairs, the skill enchant item and its seven counts, then break limit,
    /// upgrade stuff link and upgrade result.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        CardInfo info = new CardInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.index = int.Parse(split[idx++]);
        info.name_id = int.Parse(split[idx++]);
        info.group_id = int.Parse(split[idx++]);
        info.original_index = int.Parse(split[idx++]);
        info.grade = int.Parse(split[idx++]);
        info.birth_grade = int.Parse(split[idx++]);
        info.max_level = int.Parse(split[idx++]);
        info.army_index = int.Parse(split[idx++]);
        info.property = (CardProperty)int.Parse(split[idx++]);
        info.sex = int.Parse(split[idx++]);
        info.character = int.Parse(split[idx++]);
        info.image_name = split[idx++];

        for (int i = 0; i < 2; ++i)
        {
            CardStatInfo stat = new CardStatInfo();
            stat.atk = int.Parse(split[idx++]);
            stat.def = int.Parse(split[idx++]);
            stat.hp = int.Parse(split[idx++]);
            stat.atk_speed = int.Parse(split[idx++]);
            stat.cri_rate = int.Parse(split[idx++]);
            stat.cri_damage = int.Parse(split[idx++]);
            stat.effect_hit = int.Parse(split[idx++]);
            stat.effect_res = int.Parse(split[idx++]);
            info.stat[i] = stat;
        }

        info.base_skill_index = int.Parse(split[idx++]);
        for (int i = 0; i < 3; ++i)
        {
            info.skill_data[i] = new CardSkillData();
            info.skill_data[i].skill_index = int.Parse(split[idx++]);
            info.skill_data[i].skill_maxup = int.Parse(split[idx++]);
        }

        info.skill_enchant_item_index = int.Parse(split[idx++]);
        for (int i = 0; i < 7; ++i)
            info.skill_enchant_item_count[i] = int.Parse(split[idx++]);

        info.break_limit_index = int.Parse(split[idx++]);
        info.upgrade_link_index = int.Parse(split[idx++]);
        info.upgrade_result_index = int.Parse(split[idx++]);

        InsertData(info);
    }

    void InsertData(CardInfo newInfo)
    {
        if (mList.ContainsKey(newInfo.index))
        {
            LogManager.Log(LogType.Warning, "[CardTable] already exist index : {0}", newInfo.index);
            return;
        }

        mList.Add(newInfo.index, newInfo);

        Dictionary<int, CardInfo> set;
        if (mOriginalSet.TryGetValue(newInfo.original_index, out set) == false)
        {
            set = new Dictionary<int, CardInfo>();
            mOriginalSet.Add(newInfo.original_index, set);
        }
        set.Add(newInfo.index, newInfo);
    }
}
