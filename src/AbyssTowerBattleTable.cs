/*
 * Loads abyss tower battle unit rows into a static dictionary keyed by index. Parsing reads one
 * delimited line into an AbyssTowerBattleInfo with its card, level, eight stats and three skill
 * pairs. InsertData then stores it unless the index is already present. GetAbyssTowerBattleInfo
 * returns the record or null, and Clear empties the dictionary that all instances share.
 */
using System.Collections.Generic;

public class AbyssTowerBattleInfo
{
    public int index;
    public int card_index;
    public int level;
    public CardStatInfo stat = new CardStatInfo();
    /// <summary>
    /// Entries stay null until Parsing fills all three slots with new CardSkillData objects.
    /// </summary>
    public CardSkillData[] skill_data = new CardSkillData[3];
}

public class AbyssTowerBattleTable : TableBase
{
    static Dictionary<int, AbyssTowerBattleInfo> mList = new Dictionary<int, AbyssTowerBattleInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static AbyssTowerBattleInfo GetAbyssTowerBattleInfo(int index)
    {
        AbyssTowerBattleInfo info;
        if (mList.TryGetValue(index, out info) == true)
        {
            return info;
        }

        return null;
    }

    protected override void Parsing(string line, char separator)
    {
        AbyssTowerBattleInfo info = new AbyssTowerBattleInfo();
        string[] stringSpline = line.Split(separator);

        // Seventeen fields are read in fixed order: eleven scalar columns, then three skill pairs.
        // A shorter line throws before InsertData runs, so no partial record is stored.
        int Idx = 0;
        info.index = int.Parse(stringSpline[Idx++]);
        info.card_index = int.Parse(stringSpline[Idx++]);
        info.level = int.Parse(stringSpline[Idx++]);
        info.stat.atk = int.Parse(stringSpline[Idx++]);
        info.stat.def = int.Parse(stringSpline[Idx++]);
        info.stat.hp = int.Parse(stringSpline[Idx++]);
        info.stat.atk_speed = int.Parse(stringSpline[Idx++]);
        info.stat.cri_rate = int.Parse(stringSpline[Idx++]);
        info.stat.cri_damage = int.Parse(stringSpline[Idx++]);
        info.stat.effect_hit = int.Parse(stringSpline[Idx++]);
        info.stat.effect_res = int.Parse(stringSpline[Idx++]);

        for (int i = 0; i < 3; ++i)
        {
            info.skill_data[i] = new CardSkillData();
            info.skill_data[i].skill_index = int.Parse(stringSpline[Idx++]);
            info.skill_data[i].skill_maxup = int.Parse(stringSpline[Idx++]);
        }
        InsertData(info);
    }

    void InsertData(AbyssTowerBattleInfo newInfo)
    {
        // A duplicate index is logged and skipped, and the earlier row is kept.
        if (mList.ContainsKey(newInfo.index) == true)
        {
            LogManager.Log(LogType.Error, "[AbyssTowerBattleTable] already exist index : {0}", newInfo.index);
            return;
        }

        mList.Add(newInfo.index, newInfo);
    }
}
