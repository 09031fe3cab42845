using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hero levels keyed by level; each row holds the exp of the seven grades.
/// </summary>
public class CardLevelTable : TableBase
{
    static Dictionary<int, CardLevelInfo> mList = new Dictionary<int, CardLevelInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    static LevelInfo GetLevelInfo(int grade, int level)
    {
        CardLevelInfo info;
        if (mList.TryGetValue(level, out info) && grade > 0 && grade <= info.level_infos.Length)
            return info.level_infos[grade - 1];

        return null;
    }

    /// <summary>
    /// Progress within the level as 0..1; a card at its max level (or past the table) is full.
    /// </summary>
    public static float GetCurrExp(int grade, int level, int maxLevel, int accumExp)
    {
        LevelInfo info = GetLevelInfo(grade, level);
        if (level >= maxLevel || info == null || info.exp <= 0)
            return 1.0f;

        return Mathf.Clamp01((float)(accumExp - info.acc_exp) / info.exp);
    }

    /// <summary>
    /// Walks up from level while the accumulated exp reaches the next level, and returns the
    /// progress within the level reached.
    /// </summary>
    public static float CalcAddExp(int grade, int level, int maxLevel, int accumExp, out int resultLevel)
    {
        resultLevel = level;
        while (resultLevel < maxLevel)
        {
            LevelInfo next = GetLevelInfo(grade, resultLevel + 1);
            if (next == null || accumExp < next.acc_exp)
                break;

            ++resultLevel;
        }

        return GetCurrExp(grade, resultLevel, maxLevel, accumExp);
    }

    /// <summary>
    /// Columns: level, then exp and accumulated exp for grades 1 to 7.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        CardLevelInfo info = new CardLevelInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.level = int.Parse(split[idx++]);
        for (int i = 0; i < info.level_infos.Length; ++i)
        {
            info.level_infos[i] = new LevelInfo();
            info.level_infos[i].exp = int.Parse(split[idx++]);
            info.level_infos[i].acc_exp = int.Parse(split[idx++]);
        }

        if (mList.ContainsKey(info.level))
        {
            LogManager.Log(LogType.Warning, "[CardLevelTable] already exist level : {0}", info.level);
            return;
        }

        mList.Add(info.level, info);
    }
}
