/*
 * Parses special-adventure definitions from delimited rows into CampaignSpcAdvInfo records keyed
 * by index. Each record maps its SpcAdvType to two fixed sprite names, one for the adventure entry
 * and one for display. It gets its title and tooltip text through MessageManager by message id.
 * Lookups return null for unknown indexes, and for a repeated index the first row is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignSpcAdvInfo
{
    public int index;
    public int title_ID;
    public int tooltip;
    public int difficulty;
    public int episode_num;
    public SpcAdvType type;
    public int limit_enter_count;
    public int limit_enter_time;
    public int enter_item_index;
    public int enter_item_count;
    public int continue_item_index;
    public int continue_item_count;
    public int change_item_index;
    public int change_item_count;
    public string map_name;
    public string battle_map_name;
    public int sound_index;
    public int link_boss_battle;
    public int link_event_battle;

    /// <summary>
    /// Values start at 1 and match the integer in the type column. A column value outside 1 to 5
    /// still casts, and both icon getters then return string.Empty.
    /// </summary>
    public enum SpcAdvType
    {
        GOLD = 1,
        XP = 2,
        STONE = 3,
        BUFF = 4,
        EQUIP = 5,
    }

    public string GetName
    {
        get
        {
            return MessageManager.GetMessage(title_ID);
        }
    }

    public string GetTooltip
    {
        get
        {
            return MessageManager.GetMessage(tooltip);
        }
    }

    public string GetIconName
    {
        get
        {
            // Each of the five types has one fixed entry icon.
            switch (type)
            {
                case SpcAdvType.GOLD:
                    return "icon_adv_specialadv_gold";
                case SpcAdvType.XP:
                    return "icon_adv_specialadv_xp";
                case SpcAdvType.STONE:
                    return "icon_adv_specialadv_growth";
                case SpcAdvType.BUFF:
                    return "icon_adv_specialadv_buff";
                case SpcAdvType.EQUIP:
                    return "icon_adv_specialadv_equip";
            }

            return string.Empty;
        }
    }

    public string GetDisplayIconName
    {
        get
        {
            // The GOLD, XP and EQUIP display names also appear in CampaignEventGradeTable's
            // special icon arrays. The BUFF and STONE names do not.
            switch (type)
            {
                case SpcAdvType.GOLD:
                    return "icon_gold_x5";
                case SpcAdvType.XP:
                    return "icon_exp_x5";
                case SpcAdvType.EQUIP:
                    return "icon_equip_02";
                case SpcAdvType.BUFF:
                    return "icon_buff_02";
                case SpcAdvType.STONE:
                    return "icon_upgrade";
            }

            return string.Empty;
        }
    }
}

public class CampaignSpcAdvTable : TableBase
{
    static Dictionary<int, CampaignSpcAdvInfo> mList = new Dictionary<int, CampaignSpcAdvInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static CampaignSpcAdvInfo GetCampaignSpcAdvInfo(int index)
    {
        CampaignSpcAdvInfo info;
        if (mList.TryGetValue(index, out info))
        {
            return info;
        }

        return null;
    }

    protected override void Parsing(string line, char separator)
    {
        CampaignSpcAdvInfo newInfo = new CampaignSpcAdvInfo();
        string[] split = line.Split(separator);
        // A row needs 19 columns in field order. The type column is the sixth, and the two map
        // names are the only columns kept as raw strings.
        int idx = 0;

        newInfo.index = int.Parse(split[idx++]);
        newInfo.title_ID = int.Parse(split[idx++]);
        newInfo.tooltip = int.Parse(split[idx++]);
        newInfo.difficulty = int.Parse(split[idx++]);
        newInfo.episode_num = int.Parse(split[idx++]);

        newInfo.type = (CampaignSpcAdvInfo.SpcAdvType)int.Parse(split[idx++]);
        newInfo.limit_enter_count = int.Parse(split[idx++]);
        newInfo.limit_enter_time = int.Parse(split[idx++]);
        newInfo.enter_item_index = int.Parse(split[idx++]);
        newInfo.enter_item_count = int.Parse(split[idx++]);
        newInfo.continue_item_index = int.Parse(split[idx++]);
        newInfo.continue_item_count = int.Parse(split[idx++]);
        newInfo.change_item_index = int.Parse(split[idx++]);
        newInfo.change_item_count = int.Parse(split[idx++]);
        // Both map names are stored exactly as split, with no trimming.
        newInfo.map_name = split[idx++];
        newInfo.battle_map_name = split[idx++];
        newInfo.sound_index = int.Parse(split[idx++]);
        newInfo.link_boss_battle = int.Parse(split[idx++]);
        newInfo.link_event_battle = int.Parse(split[idx++]);

        InsertData(newInfo);
    }

    void InsertData(CampaignSpcAdvInfo newInfo)
    {
        // A repeated index logs a warning and is dropped.
        if (mList.ContainsKey(newInfo.index) == true)
        {
            LogManager.Log(LogType.Warning, "[CampaignSpcAdvTable] already exist index : {0}", newInfo.index);
            return;
        }

        mList.Add(newInfo.index, newInfo);
    }
}
