using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gold to raise a skill, keyed by the level it is raised to.
/// </summary>
public class SkillUpgradeCostTable : TableBase
{
    static Dictionary<int, int> mList = new Dictionary<int, int>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static int GetSkillUpgradeCost(int level)
    {
        int cost;
        if (mList.TryGetValue(level, out cost))
            return cost;

        return 0;
    }

    /// <summary>
    /// Columns: level, cost.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        string[] split = line.Split(separator);
        int level = int.Parse(split[0]);
        int cost = int.Parse(split[1]);

        if (mList.ContainsKey(level))
        {
            LogManager.Log(LogType.Warning, "[SkillUpgradeCostTable] already exist level : {0}", level);
            return;
        }

        mList.Add(level, cost);
    }
}
