/*
 * Loads special achievement detail rows into per-group lists keyed by group_id. Parsing reads
 * twelve fields and appends open rows to their group's list, creating the list on first use.
 * GetList returns the static dictionary itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementSpeDetailTable : TableBase
{
    private static Dictionary<AchievementEventType, List<AchievementInfo>> mList = new Dictionary<AchievementEventType, List<AchievementInfo>>();

    public static Dictionary<AchievementEventType, List<AchievementInfo>> GetList
    {
        get
        {
            return mList;
        }
    }

    public override void Clear()
    {
        mList.Clear();
    }

    protected override void Parsing(string line, char separator)
    {
        string[] stringSpline = line.Split(separator);

        // Unlike the normal detail layout, there is no prev_id column, so prev_id keeps its
        // default value.
        int idx = 0; AchievementInfo info = new AchievementInfo();

        info.id = (AchievementEventType)(int.Parse(stringSpline[idx++]));
        info.title_id = int.Parse(stringSpline[idx++]);
        info.message_id = int.Parse(stringSpline[idx++]);
        info.group_id = (AchievementEventType)(int.Parse(stringSpline[idx++]));
        info.need_value = int.Parse(stringSpline[idx++]);

        for (int i = 0; i < 2; ++i)
        {
            info.reward[i] = new AchievementInfo.RewardInfo();
            info.reward[i].reward_type = int.Parse(stringSpline[idx++]);
            info.reward[i].reward_index = int.Parse(stringSpline[idx++]);
            info.reward[i].reward_value = int.Parse(stringSpline[idx++]);
        }

        int isOpen = int.Parse(stringSpline[idx++]);
        // Rows with a flag other than 1 never reach the dictionary, so a group with no open rows
        // has no key.
        if (isOpen == 1)
        {
            List<AchievementInfo> list;
            if (mList.TryGetValue(info.group_id, out list) == false)
            {
                list = new List<AchievementInfo>();
                mList.Add(info.group_id, list);
            }
            list.Add(info);
        }
    }
}
