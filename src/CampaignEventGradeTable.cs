/*
 * Maps each adventure event type to display data parsed from delimited rows, and resolves the
 * sprite names shown for campaign events. InsertData keeps one entry per event type. It also
 * builds a pool of icon names from NORMAL and EVENT rows, seeded with the box and empty icons,
 * which the parameterless GetCampaignEventSpriteName picks from at random. Special-adventure and
 * list lookups draw on fixed icon arrays and on CampaignBuffTable and EquipTable.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignEventGradeInfo
{
    public Adventure_EventType eventType;
    public ShowType showType;
    public bool isHidden;
    public bool isEventBattle;
    public string icon_name;
    public int event_desc_id;
    public int item_name_id;
    public int item_tooltip_id;

    public enum ShowType
    {
        NONE = 0,
        NORMAL = 1,
        EVENT = 2,
        SPECIAL_EVENT = 3,
    }

    public string GetName
    {
        get
        {
            return MessageManager.GetMessage(item_name_id);
        }
    }

    public string GetTooltip
    {
        get
        {
            return MessageManager.GetMessage(item_tooltip_id);
        }
    }
}

public class CampaignEventGradeTable : TableBase
{
    /// <summary>
    /// Each of these arrays ends with "icon_event_empty", so a random pick can return the empty
    /// icon. For example, gold has a 1 in 5 chance of it.
    /// </summary>
    static readonly string[] SPECIAL_GOLD_ICON_NAME_LIST = { "icon_gold_x1", "icon_gold_x2", "icon_gold_x3", "icon_gold_x5", "icon_event_empty" };
    static readonly string[] SPECIAL_EXP_ICON_NAME_LIST = { "icon_exp_x1", "icon_exp_x2", "icon_exp_x3", "icon_exp_x5", "icon_event_empty" };
    static readonly string[] SPECIAL_STONE_ICON_NAME_LIST = { "icon_upgrade_01", "icon_upgrade_02", "icon_upgrade_03", "icon_upgrade_04", "icon_event_empty" };
    static readonly string[] SPECIAL_EQUIP_ICON_NAME_LIST = { "icon_equip", "icon_equip_01", "icon_equip_02", "icon_event_empty" };

    static Dictionary<Adventure_EventType, CampaignEventGradeInfo> mList = new Dictionary<Adventure_EventType, CampaignEventGradeInfo>();
    /// <summary>
    /// This is the random icon pool. It stays empty until a NORMAL or EVENT row is inserted.
    /// </summary>
    static List<string> mIconNameList = new List<string>();

    public override void Clear()
    {
        mList.Clear();
        mIconNameList.Clear();
    }

    public static CampaignEventGradeInfo GetCampaignEventGradeInfo(Adventure_EventType type)
    {
        CampaignEventGradeInfo info;
        if (mList.TryGetValue(type, out info))
        {
            return info;
        }

        return null;
    }

    public static string GetCampaignEventSpriteName(Adventure_EventType type, bool isHidden)
    {
        CampaignEventGradeInfo info;
        if (mList.TryGetValue(type, out info))
        {
            // A hidden EVENT row shows "icon_event_box" instead of its own icon, while hidden
            // NORMAL or SPECIAL_EVENT rows still show icon_name. An unknown type gives
            // "icon_event_empty".
            if (isHidden && info.showType == CampaignEventGradeInfo.ShowType.EVENT)
            {
                return "icon_event_box";
            }
            else
            {
                return info.icon_name;
            }
        }

        return "icon_event_empty";
    }

    public static string GetCampaignEventSpriteName()
    {
        // With an empty pool, Random.Range(0, 0) returns 0 and the index throws. Otherwise any of
        // the pool's names can be returned with equal chance.
        int select = Random.Range(0, mIconNameList.Count);
        return mIconNameList[select];
    }

    public static string GetSpecialCampaignEventSpriteName(CampaignSpcAdvInfo.SpcAdvType type)
    {
        // BUFF delegates to CampaignBuffTable, so that table must already be loaded with at least
        // one grade-2 buff. Any type not listed here returns string.Empty.
        if (type == CampaignSpcAdvInfo.SpcAdvType.BUFF)
        {
            return CampaignBuffTable.GetSpecialBuffIconName();
        }
        else if (type == CampaignSpcAdvInfo.SpcAdvType.GOLD)
        {
            int select = Random.Range(0, SPECIAL_GOLD_ICON_NAME_LIST.Length);
            return SPECIAL_GOLD_ICON_NAME_LIST[select];
        }
        else if (type == CampaignSpcAdvInfo.SpcAdvType.XP)
        {
            int select = Random.Range(0, SPECIAL_EXP_ICON_NAME_LIST.Length);
            return SPECIAL_EXP_ICON_NAME_LIST[select];
        }
        else if (type == CampaignSpcAdvInfo.SpcAdvType.STONE)
        {
            int select = Random.Range(0, SPECIAL_STONE_ICON_NAME_LIST.Length);
            return SPECIAL_STONE_ICON_NAME_LIST[select];
        }
        else if (type == CampaignSpcAdvInfo.SpcAdvType.EQUIP)
        {
            int select = Random.Range(0, SPECIAL_EQUIP_ICON_NAME_LIST.Length);
            return SPECIAL_EQUIP_ICON_NAME_LIST[select];
        }

        return string.Empty;
    }

    public static string GetCampaignEventSpriteName_GetList(Adventure_EventType type, int value)
    {
        // For eEquip, value is an equipment index. Grade below 3 gives "icon_equip", grade 3 gives
        // "icon_equip_01", and higher grades give "icon_equip_02". An unknown equipment index
        // falls back to "icon_equip".
        if (type == Adventure_EventType.eEquip)
        {
            EquipInfo equipInfo = EquipTable.GetEquipInfo(value);
            if (equipInfo != null)
            {
                if (equipInfo.grade < 3)
                {
                    return "icon_equip";
                }
                else if (equipInfo.grade == 3)
                {
                    return "icon_equip_01";
                }
                else
                {
                    return "icon_equip_02";
                }
            }
            else
            {
                return "icon_equip";
            }
        }
        if (type == Adventure_EventType.eSpecial_Buff)
        {
            // For eSpecial_Buff, value is a buff index, and an unknown buff gives string.Empty.
            CampaignBuffInfo info = CampaignBuffTable.GetCampaignBuffInfo(value);
            if (info != null)
                return info.iconName;

            return string.Empty;
        }
        else
        {
            // Every other type ignores value and uses the non-hidden sprite for that type.
            return GetCampaignEventSpriteName(type, false);
        }
    }

    protected override void Parsing(string line, char separator)
    {
        CampaignEventGradeInfo newInfo = new CampaignEventGradeInfo();
        string[] split = line.Split(separator);
        int idx = 0;
        // A row needs 8 columns: event type, show type, two flags, icon name and three message
        // ids. Each flag is true only for "1".
        newInfo.eventType = (Adventure_EventType)int.Parse(split[idx++]);
        newInfo.showType = (CampaignEventGradeInfo.ShowType)int.Parse(split[idx++]);
        newInfo.isHidden = int.Parse(split[idx++]) == 1;
        newInfo.isEventBattle = int.Parse(split[idx++]) == 1;
        newInfo.icon_name = split[idx++];
        newInfo.event_desc_id = int.Parse(split[idx++]);
        newInfo.item_name_id = int.Parse(split[idx++]);
        newInfo.item_tooltip_id = int.Parse(split[idx++]);
        InsertData(newInfo);
    }

    void InsertData(CampaignEventGradeInfo newInfo)
    {
        // A repeated event type is logged with its integer value and returns here, so it never
        // reaches the icon pool.
        if (mList.ContainsKey(newInfo.eventType) == true)
        {
            LogManager.Log(LogType.Warning, "[CampaignEventGradeTable] already exist index : {0}", (int)newInfo.eventType);
            return;
        }

        mList.Add(newInfo.eventType, newInfo);

        // NONE rows are kept for lookup but add nothing to the pool. SPECIAL_EVENT rows also skip
        // the pool, because they fail the check below.
        if (newInfo.showType == CampaignEventGradeInfo.ShowType.NONE)
        {
            return;
        }

        if (newInfo.showType == CampaignEventGradeInfo.ShowType.NORMAL || newInfo.showType == CampaignEventGradeInfo.ShowType.EVENT)
        {
            // The first qualifying row seeds the pool with the box and empty icons. For example,
            // two NORMAL rows produce a pool of four names.
            if (mIconNameList.Count == 0)
            {
                mIconNameList.Add("icon_event_box");
                mIconNameList.Add("icon_event_empty");
            }

            mIconNameList.Add(newInfo.icon_name);
        }
    }
}
