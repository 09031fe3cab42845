/*
 * Loads scenario achievements into a static list in file order, reusing AchievementInfo. The
 * column layout matches the daily table: id, title, message, temp_value, need_value, two reward
 * triples, then an open flag. Only rows whose flag is 1 are kept, and GetList returns the stored
 * list itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementScenarioTable : TableBase
{
    private static List<AchievementInfo> mList = new List<AchievementInfo>();

    public static List<AchievementInfo> GetList
    {
        get { return mList; }
    }

    public override void Clear()
    {
        mList.Clear();
    }

    protected override void Parsing(string line, char separator)
    {
        string[] stringSpline = line.Split(separator);

        int idx = 0;
        AchievementInfo info = new AchievementInfo();

        info.id = (AchievementEventType)(int.Parse(stringSpline[idx++]));
        info.title_id = int.Parse(stringSpline[idx++]);
        info.message_id = int.Parse(stringSpline[idx++]);
        info.temp_value = int.Parse(stringSpline[idx++]);
        info.need_value = int.Parse(stringSpline[idx++]);

        for (int i = 0; i < 2; ++i)
        {
            info.reward[i] = new AchievementInfo.RewardInfo();
            info.reward[i].reward_type = int.Parse(stringSpline[idx++]);
            info.reward[i].reward_index = int.Parse(stringSpline[idx++]);
            info.reward[i].reward_value = int.Parse(stringSpline[idx++]);
        }

        int isOpen = int.Parse(stringSpline[idx++]);
        // Ids are not checked for uniqueness. Closed rows are parsed and then dropped.
        if (isOpen == 1)
            mList.Add(info);
    }
}
