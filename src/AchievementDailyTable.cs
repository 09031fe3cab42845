/*
 * Defines the achievement record shared by the achievement tables and loads the daily achievement
 * list. AchievementInfo holds ids, a target need_value, spare temp values and two reward slots.
 * Its GetTitle and GetMessage properties resolve text through MessageManager.
 * AchievementDailyTable.Parsing reads one line per record and keeps it only when its open flag is
 * 1, and GetList exposes the live static list in file order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementInfo
{
    // Kinds of RewardInfo.reward_type, in AchManager.RewardType's order
    public enum RewardType
    {
        eNone = 0,
        eItem,
        eCharacter,
        eExp,
        ePercentage,
    }

    public class RewardInfo
    {
        public int reward_type;
        public int reward_index;
        public int reward_value;
    }

    public AchievementEventType id;
    public AchievementEventType prev_id;
    public AchievementEventType group_id;
    public int title_id;
    public int message_id;
    public int need_value;
    public int temp_value;
    public int temp_value2;
    public int temp_value3;
    /// <summary>
    /// Each table's Parsing fills this with two new RewardInfo objects; until then both slots are
    /// null.
    /// </summary>
    public RewardInfo[] reward = new RewardInfo[2];

    public string GetTitle
    {
        get
        {
            return MessageManager.GetMessage(title_id);
        }
    }

    public string GetMessage
    {
        get
        {
            // The text for message_id is formatted with need_value, passed through
            // Utility.InsertComma, as its argument.
            return MessageManager.GetMessage(message_id, Utility.InsertComma(need_value));
        }
    }
}

public class AchievementDailyTable : TableBase
{
    private static List<AchievementInfo> mList = new List<AchievementInfo>();

    /// <summary>
    /// Returns the stored list itself, so a caller that modifies it changes the table's contents.
    /// </summary>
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

        // Twelve fields are read. The open flag is the last one, so a row is fully parsed before
        // it can be dropped.
        int idx = 0;
        AchievementInfo info = new AchievementInfo();

        info.id = (AchievementEventType)(int.Parse(stringSpline[idx++]));
        info.title_id = int.Parse(stringSpline[idx++]);
        info.message_id = int.Parse(stringSpline[idx++]);
        info.temp_value = int.Parse(stringSpline[idx++]);
        info.need_value= int.Parse(stringSpline[idx++]);

        for (int i = 0; i < 2; ++i)
        {
            info.reward[i] = new AchievementInfo.RewardInfo();
            info.reward[i].reward_type = int.Parse(stringSpline[idx++]);
            info.reward[i].reward_index = int.Parse(stringSpline[idx++]);
            info.reward[i].reward_value = int.Parse(stringSpline[idx++]);
        }

        int isOpen = int.Parse(stringSpline[idx++]);
        // Any value other than 1 drops the row. No duplicate id check is made.
        if(isOpen == 1)
            mList.Add(info);
    }
}
