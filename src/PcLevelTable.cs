using UnityEngine;
using System.Collections.Generic;

public class PcLevelTable : TableBase
{
    static Dictionary<int, PcLevelInfo> mList = new Dictionary<int, PcLevelInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static PcLevelInfo GetLevelInfo(int level)
    {
        PcLevelInfo info;
        if (mList.TryGetValue(level, out info))
            return info;

        return null;
    }

    /// <summary>
    /// Progress within the level as 0..1; the last level in the table is full.
    /// </summary>
    public static float GetCurrExp(int level, int totalExp)
    {
        PcLevelInfo info = GetLevelInfo(level);
        if (info == null || info.level_info.exp <= 0)
            return 1.0f;

        return Mathf.Clamp01((float)(totalExp - info.level_info.acc_exp) / info.level_info.exp);
    }

    /// <summary>
    /// Columns: level, exp, accumulated exp, max energy, max key, max card slot, gift type, gift
    /// index, gift value.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        PcLevelInfo info = new PcLevelInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.level = int.Parse(split[idx++]);
        info.level_info.exp = int.Parse(split[idx++]);
        info.level_info.acc_exp = int.Parse(split[idx++]);
        info.max_energy = int.Parse(split[idx++]);
        info.max_key = int.Parse(split[idx++]);
        info.max_card_slot = int.Parse(split[idx++]);
        info.gift_type = (PcLevelInfo.GiftType)int.Parse(split[idx++]);
        info.gift_index = int.Parse(split[idx++]);
        info.gift_value = int.Parse(split[idx++]);

        if (mList.ContainsKey(info.level))
        {
            LogManager.Log(LogType.Warning, "[PcLevelTable] already exist level : {0}", info.level);
            return;
        }

        mList.Add(info.level, info);
    }
}
