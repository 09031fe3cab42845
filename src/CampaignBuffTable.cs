/*
 * Holds campaign buff definitions parsed from delimited rows and keyed by index. It offers helpers
 * that build localized text from message ids, list the buffs of one category, and pick a random
 * special-buff icon. Parsing fills the static dictionary, and the other methods only read it. The
 * icon-name cache is filled on the first GetSpecialBuffIconName call from the rows loaded at that
 * moment, and later calls reuse it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignBuffInfo
{
    public int index;
    public int name_id;
    public CampaignBuffType category;
    public int grade;
    public int value;
    public int duration_time;
    public int max_duration_time;
    public string iconName;

    public int inactive_tooltip;
    public int tooltip;
    public int get_tip;

    public bool isShow;

    public string GetName
    {
        get
        {
            return MessageManager.GetMessage(name_id);
        }
    }

    public string GetTip
    {
         get
        {
            // EXP_BOOSTER tips pass only value as a message argument.
            if (category == CampaignBuffType.EXP_BOOSTER)
            {
                return MessageManager.GetMessage(tooltip, value);
            }
            else
            {
                // Other categories pass duration_time / 60 using integer division, followed by
                // value. For example, 1800 becomes 30 and 90 becomes 1.
                return MessageManager.GetMessage(tooltip, duration_time / 60, value);
            }
        }
    }

    public string GetInactiveTip
    {
        get
        {
            return MessageManager.GetMessage(inactive_tooltip);
        }
    }

    public string GetEventTip
    {
        get
        {
            return MessageManager.GetMessage(get_tip, value);
        }
    }
}

public class CampaignBuffTable : TableBase
{
    static Dictionary<int, CampaignBuffInfo> _dic = new Dictionary<int, CampaignBuffInfo>();

    /// <summary>
    /// Exposes the live dictionary, so callers read and can change the same instance that Parsing
    /// fills.
    /// </summary>
    public static Dictionary<int, CampaignBuffInfo> GetDictionary
    {
        get
        {
            return _dic;
        }
    }

    public override void Clear()
    {
        _dic.Clear();
    }

    public static CampaignBuffInfo GetCampaignBuffInfo(int index)
    {
        CampaignBuffInfo info = null;
        if (_dic.TryGetValue(index, out info) == true)
            return info;

        return null;
    }

    public static List<CampaignBuffInfo> GetCampaignBuffList(CampaignBuffType category)
    {
        // Returns null, not an empty list, when no buff matches the category, so callers must
        // check for null.
        List<CampaignBuffInfo> result = null;

        foreach (var data in _dic.Values)
        {
            if (data.category == category)
            {
                if (result == null)
                    result = new List<CampaignBuffInfo>();

                result.Add(data);
            }
        }

        if (result != null)
            result.Sort((x, y) => { return y.grade.CompareTo(x.grade); });

        return result;
    }

    private static List<string> mBuffIconNameList = null;

    public static string GetSpecialBuffIconName()
    {
        // Collects the iconName of every grade-2 buff once. If no grade-2 buff exists,
        // Random.Range(0, 0) returns 0 and indexing the empty list throws.
        if (mBuffIconNameList == null)
        {
            mBuffIconNameList = new List<string>();
            foreach (var data in _dic.Values)
            {
                if (data.grade == 2)
                    mBuffIconNameList.Add(data.iconName);
            }
        }

        // The int overload of Random.Range excludes the maximum, so select ranges from 0 to Count
        // - 1.
        int select = UnityEngine.Random.Range(0, mBuffIconNameList.Count);
        return mBuffIconNameList[select];
    }

    protected override void Parsing(string line, char separator)
    {
        CampaignBuffInfo newInfo = new CampaignBuffInfo();
        string[] split = line.Split(separator);
        // A row needs 12 columns. iconName is taken as raw text, and every other column is parsed
        // as an integer.
        int idx = 0;

        newInfo.index = int.Parse(split[idx++]);
        newInfo.name_id = int.Parse(split[idx++]);
        newInfo.category = (CampaignBuffType)int.Parse(split[idx++]);
        newInfo.grade = int.Parse(split[idx++]);
        newInfo.value = int.Parse(split[idx++]);
        newInfo.duration_time = int.Parse(split[idx++]);
        newInfo.max_duration_time = int.Parse(split[idx++]);
        newInfo.iconName = split[idx++];

        newInfo.inactive_tooltip = int.Parse(split[idx++]);
        newInfo.tooltip = int.Parse(split[idx++]);
        newInfo.get_tip = int.Parse(split[idx++]);

        // Only the text "1" makes isShow true.
        newInfo.isShow = int.Parse(split[idx++]) == 1;

        InsertData(newInfo);
    }

    void InsertData(CampaignBuffInfo newInfo)
    {
        // A repeated index logs a warning and is dropped.
        if (_dic.ContainsKey(newInfo.index) == true)
        {
            LogManager.Log(LogType.Warning, "[CampaignBuffTable] already exist index : {0}", newInfo.index);
            return;
        }

        _dic.Add(newInfo.index, newInfo);
    }
}
