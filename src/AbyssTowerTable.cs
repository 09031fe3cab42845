/*
 * Loads abyss tower floor rows into one list per difficulty and answers lookups by difficulty and
 * floor or by a packed index. Parsing appends each row to its difficulty's list in file order.
 * GetAbyssTowerInfo(diff, floor) reads that list by position, so each difficulty's rows must
 * arrive sorted by floor, starting at 1, with no gaps. IsBoss and IsMiddleBoss classify a floor
 * using the step constants defined here.
 */
using System.Collections.Generic;

public class AbyssTowerInfo
{
    public int index;
    public DifficultyType diff;
    public int floor;
    public int enter_cost;
    public int phase_count;
    public int[] enemy_link_index = new int[3];
    public int reward_type;
    public int reward_index;
    public int reward_value;
    public int trait;
    public string[] map_name = new string[2];
    public int[] sound_id = new int[2];

    public bool IsBoss
    {
        get
        {
            // Every tenth floor is a boss: 10, 20, 30 and so on.
            return floor % AbyssTowerTable.ABYSS_TOWER_FLOOR_STEP == 0;
        }
    }

    public bool IsMiddleBoss
    {
        get
        {
            // Floors divisible by 5 but not by 10 are middle bosses, such as 5 and 15. Floor 10 is
            // excluded because IsBoss is already true there.
            return !IsBoss && (floor % AbyssTowerTable.ABYSS_TOWER_MIDDLE_STEP == 0);
        }
    }
}

public class AbyssTowerTable : TableBase
{
    public const int ABYSS_TOWER_FLOOR_STEP = 10;
    public const int ABYSS_TOWER_MIDDLE_STEP = 5;
    public const int ABYSS_TOWER_MAX_FLOOR_STEP = 10;

    /// <summary>
    /// Lists hold floors in load order, and no duplicate check is made. A repeated floor therefore
    /// shifts every later position by one.
    /// </summary>
    static Dictionary<DifficultyType, List<AbyssTowerInfo>> mList = new Dictionary<DifficultyType, List<AbyssTowerInfo>>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static List<AbyssTowerInfo> GetAbyssTowerInfoList(DifficultyType diff)
    {
        List<AbyssTowerInfo> list;
        if(mList.TryGetValue(diff, out list) == true)
        {
            return list;
        }

        return null;
    }

    public static AbyssTowerInfo GetAbyssTowerInfo(DifficultyType diff, int floor)
    {
        // Floors above 100 return null. Below that, the floor is used as a 1-based list position,
        // so a floor of 0 or less, or one beyond the list's length, throws
        // ArgumentOutOfRangeException.
        if(floor > 100)
            return null;

        List<AbyssTowerInfo> list;
        if (mList.TryGetValue(diff, out list) == true)
        {
            return list[floor - 1];
        }

        return null;
    }

    public static AbyssTowerInfo GetAbyssTowerInfo(int index)
    {
        // The packed index holds the difficulty in its thousands and the floor below that. For
        // example, 2035 gives (DifficultyType)2 and floor 35.
        DifficultyType diff = (DifficultyType)(index / 1000);
        int floor = index % 1000;
        return GetAbyssTowerInfo(diff, floor);
    }

    protected override void Parsing(string line, char separator)
    {
        AbyssTowerInfo info = new AbyssTowerInfo();
        string[] stringSpline = line.Split(separator);

        int Idx = 0;
        // A line needs 16 fields. The two map names are kept as raw strings, and every other field
        // must parse as an integer.
        info.index = int.Parse(stringSpline[Idx++]);
        info.diff = (DifficultyType)(int.Parse(stringSpline[Idx++]));
        info.floor = int.Parse(stringSpline[Idx++]);
        info.enter_cost = int.Parse(stringSpline[Idx++]);
        info.phase_count = int.Parse(stringSpline[Idx++]);

        for (int i = 0; i < 3; ++i)
        {
            info.enemy_link_index[i] = int.Parse(stringSpline[Idx++]);
        }

        info.reward_type = int.Parse(stringSpline[Idx++]);
        info.reward_index = int.Parse(stringSpline[Idx++]);
        info.reward_value = int.Parse(stringSpline[Idx++]);
        info.trait = int.Parse(stringSpline[Idx++]);

        for (int i = 0; i < 2; ++i)
        {
            info.map_name[i] = stringSpline[Idx++];
        }

        for (int i = 0; i < 2; ++i)
        {
            info.sound_id[i] = int.Parse(stringSpline[Idx++]);
        }
        
        InsertData(info);
    }

    void InsertData(AbyssTowerInfo newInfo)
    {
        List<AbyssTowerInfo> list;
        if(mList.TryGetValue(newInfo.diff, out list) == false)
        {
            list = new List<AbyssTowerInfo>();
            mList.Add(newInfo.diff, list);
        }

        list.Add(newInfo);
    }
}
