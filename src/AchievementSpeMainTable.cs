/*
 * Loads special main achievements into a static list of AchievementLinkInfo and finds them by id
 * with a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementSpeMainTable : TableBase
{
    private static List<AchievementLinkInfo> mList = new List<AchievementLinkInfo>();

    public static List<AchievementLinkInfo> GetList
    {
        get { return mList; }
    }

    public static AchievementLinkInfo GetAchievementLinkInfo(AchievementEventType id)
    {
        // Returns the first entry with a matching id, or null.
        AchievementLinkInfo info = mList.Find(x => x.id == id);
        return info;
    }

    public override void Clear()
    {
        mList.Clear();
    }

    protected override void Parsing(string line, char separator)
    {
        string[] stringSpline = line.Split(separator);

        int idx = 0;
        // Only ten fields are read: id, title_id, need_value, two reward triples and the open
        // flag. prev_index and link_index are never read and keep the enum's default of 0.
        AchievementLinkInfo info = new AchievementLinkInfo();

        info.id = (AchievementEventType)(int.Parse(stringSpline[idx++]));
        info.title_id= int.Parse(stringSpline[idx++]);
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
