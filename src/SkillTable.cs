/*
 * Loads skill rows from delimited text into a static map from index to SkillInfo and serves
 * lookups from it. Parsing reads one row through a single column cursor. It fills the scalar
 * fields first, then each coefficient, sub effect and upgrade slot in array order; Clear empties
 * the map shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skills keyed by index; duplicates are logged and skipped.
/// </summary>
public class SkillTable : TableBase
{
    static Dictionary<int, SkillInfo> mList = new Dictionary<int, SkillInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    /// <summary>
    /// Returns null for an unknown index, so callers must check the result before using it.
    /// </summary>
    public static SkillInfo GetSkillInfo(int index)
    {
        SkillInfo info;
        if (mList.TryGetValue(index, out info))
            return info;

        return null;
    }

    /// <summary>
    /// Columns: index, original, name, tooltip, icon, effect, skill type, target type, target
    /// count, ai type, ai value, priority, cooldown, sound, two coefficient pairs, three sub effects
    /// (link, value, rate, duration), then seven upgrade steps (option, sub slot, value, text).
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        SkillInfo info = new SkillInfo();
        string[] split = line.Split(separator);
        // Every read below shares this column cursor and advances it by one, so the order of reads
        // must match the column order of the file exactly.
        int idx = 0;

        info.index = int.Parse(split[idx++]);
        info.original_index = int.Parse(split[idx++]);
        info.name_id = int.Parse(split[idx++]);
        info.tooltip = int.Parse(split[idx++]);
        info.skill_icon = split[idx++];
        info.effect_name = split[idx++];
        info.skill_type = (SkillInfo.SkillType)int.Parse(split[idx++]);
        info.target_type = (SkillInfo.TargetType)int.Parse(split[idx++]);
        info.target_count = int.Parse(split[idx++]);
        info.ai_type = (SkillInfo.AIType)int.Parse(split[idx++]);
        info.ai_value = int.Parse(split[idx++]);
        info.priority = int.Parse(split[idx++]);
        info.cooldown = int.Parse(split[idx++]);
        info.link_sound_index = int.Parse(split[idx++]);

        // The array lengths set in SkillInfo decide how many columns a row needs. The 14 fields
        // above fill columns 0-13, so with two coefficient slots the sub effects start at column
        // 18. With three sub effects and seven upgrade steps a row needs 58 columns. A shorter row
        // throws IndexOutOfRangeException, and a non-number throws FormatException.
        for (int i = 0; i < info.coefficientInfo.Length; ++i)
        {
            info.coefficientInfo[i] = new SkillInfo.CoefficientInfo();
            info.coefficientInfo[i].coefficient_type = int.Parse(split[idx++]);
            info.coefficientInfo[i].coefficient_value = int.Parse(split[idx++]);
        }

        for (int i = 0; i < info.subEffectInfo.Length; ++i)
        {
            info.subEffectInfo[i] = new SkillInfo.SubEffectInfo();
            info.subEffectInfo[i].link_index = int.Parse(split[idx++]);
            info.subEffectInfo[i].value = int.Parse(split[idx++]);
            info.subEffectInfo[i].rate = int.Parse(split[idx++]);
            info.subEffectInfo[i].duration = int.Parse(split[idx++]);
        }

        for (int i = 0; i < info.upgradeInfo.Length; ++i)
        {
            info.upgradeInfo[i] = new SkillInfo.UpgradeInfo();
            info.upgradeInfo[i].option_type = (SkillInfo.SkillOptionType)int.Parse(split[idx++]);
            info.upgradeInfo[i].sub_num = int.Parse(split[idx++]);
            info.upgradeInfo[i].value = int.Parse(split[idx++]);
            info.upgradeInfo[i].text_id = int.Parse(split[idx++]);
        }

        // The whole row is parsed before this check, so a malformed duplicate still throws. A
        // well-formed duplicate is logged and dropped, and the first row is kept.
        if (mList.ContainsKey(info.index))
        {
            LogManager.Log(LogType.Warning, "[SkillTable] already exist index : {0}", info.index);
            return;
        }

        mList.Add(info.index, info);
    }
}
