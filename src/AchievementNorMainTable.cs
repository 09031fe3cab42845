/*
 * Defines the linked achievement record and loads the normal main achievement list. Each open row
 * becomes an AchievementLinkInfo with prev_index and link_index values and two rewards.
 * GetAchievementLinkInfo scans the list for an id, and GetList exposes the static list directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementLinkInfo
{
    public AchievementEventType id;
    public int title_id;
    public AchievementEventType prev_index;
    public AchievementEventType link_index;
    public int need_value;
    public AchievementInfo.RewardInfo[] reward = new AchievementInfo.RewardInfo[2];

    public string GetTitle
    {
        get
        {
            return MessageManager.GetMessage(title_id);
        }
    }
}

public class AchievementNorMainTable : TableBase
{
    private static List<AchievementLinkInfo> mList = new List<AchievementLinkInfo>();

    public static List<AchievementLinkInfo> GetList
    {
        get { return mList; }
    }

    public override void Clear()
    {
        mList.Clear();
    }

    public static AchievementLinkInfo GetAchievementLinkInfo(AchievementEventType id)
    {
        // This is a linear search that returns the first entry with that id, or null when none
        // matches. A duplicate id later in the file is never returned.
        AchievementLinkInfo info = mList.Find(x => x.id == id);
        return info;
    }

    protected override void Parsing(string line, char separator)
    {
        string[] stringSpline = line.Split(separator);

        int idx = 0;
        // Twelve fields are read, and prev_index and link_index are cast to AchievementEventType.
        // The row is kept only if its last field is 1.
        AchievementLinkInfo info = new AchievementLinkInfo();

        info.id = (AchievementEventType)(int.Parse(stringSpline[idx++]));
        info.title_id = int.Parse(stringSpline[idx++]);
        info.prev_index = (AchievementEventType)(int.Parse(stringSpline[idx++]));
        info.link_index = (AchievementEventType)(int.Parse(stringSpline[idx++]));
        info.need_value = int.Parse(stringSpline[idx++]);

        for (int i = 0; i < 2; ++i)
        {
            info.reward[i] = new AchievementInfo.RewardInfo();
            info.reward[i].reward_type = int.Parse(stringSpline[idx++]);
            info.reward[i].reward_index = int.Parse(stringSpline[idx++]);
            info.reward[i].reward_value = int.Parse(stringSpline[idx++]);
        }

        int isOpen = int.Parse(stringSpline[idx++]);
        if (isOpen == 1)
            mList.Add(info);
    }
}
