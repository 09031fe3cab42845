using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hero challenge missions grouped by day; day 0 holds the reward for clearing every day.
/// temp_value2 and temp_value3 flag a mission as new and as locked when it opens.
/// </summary>
public class HeroChallengeTable : TableBase
{
    static Dictionary<int, List<AchievementInfo>> mList = new Dictionary<int, List<AchievementInfo>>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static List<AchievementInfo> GetHeroChallengeList(int day)
    {
        List<AchievementInfo> list;
        if (mList.TryGetValue(day, out list))
            return list;

        return new List<AchievementInfo>();
    }

    public static AchievementInfo GetHeroChallengeInfo(int day, AchievementEventType id)
    {
        return GetHeroChallengeList(day).Find(x => x.id == id);
    }

    /// <summary>
    /// The mission that follows this one (whose prev_id is its id), or null.
    /// </summary>
    public static AchievementInfo GetNextInfo(AchievementInfo info)
    {
        foreach (List<AchievementInfo> list in mList.Values)
        {
            AchievementInfo next = list.Find(x => x.prev_id == info.id);
            if (next != null)
                return next;
        }
        return null;
    }

    /// <summary>
    /// Columns: day, id, title, message, previous id, need value, new flag, lock flag, then two
    /// rewards (type, index, value).
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        string[] split = line.Split(separator);
        int idx = 0;

        int day = int.Parse(split[idx++]);
        AchievementInfo info = new AchievementInfo();
        info.id = (AchievementEventType)int.Parse(split[idx++]);
        info.title_id = int.Parse(split[idx++]);
        info.message_id = int.Parse(split[idx++]);
        info.prev_id = (AchievementEventType)int.Parse(split[idx++]);
        info.need_value = int.Parse(split[idx++]);
        info.temp_value2 = int.Parse(split[idx++]);
        info.temp_value3 = int.Parse(split[idx++]);

        for (int i = 0; i < 2; ++i)
        {
            info.reward[i] = new AchievementInfo.RewardInfo();
            info.reward[i].reward_type = int.Parse(split[idx++]);
            info.reward[i].reward_index = int.Parse(split[idx++]);
            info.reward[i].reward_value = int.Parse(split[idx++]);
        }

        List<AchievementInfo> list;
        if (mList.TryGetValue(day, out list) == false)
        {
            list = new List<AchievementInfo>();
            mList.Add(day, list);
        }
        list.Add(info);
    }
}
