/*
 * Turns delimited rows into CampaignBossInfo records keyed by index. Each record holds the boss
 * card, its level, eight stats, three skill slots and five drop slots. Lookups return null for
 * unknown indexes, and for a repeated index the first row is kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignBossTable : TableBase
{
    static Dictionary<int, CampaignBossInfo> _dic = new Dictionary<int, CampaignBossInfo>();

    public override void Clear()
    {
        _dic.Clear();
    }

    public static CampaignBossInfo GetCampaignBossInfo(int index)
    {
        CampaignBossInfo info = null;
        if (_dic.TryGetValue(index, out info) == true)
            return info;

        return null;
    }

    protected override void Parsing(string line, char separator)
    {
        // Parsing writes into stat, skill_data and dropData without creating the stat object or
        // the arrays. The CampaignBossInfo constructor must therefore provide them, with at least
        // 3 skill slots and 5 drop slots.
        CampaignBossInfo newInfo = new CampaignBossInfo();
        string[] split = line.Split(separator);
        // idx advances once per column, so a row needs 3 + 8 + 3×2 + 5×2 = 27 columns, in the
        // order read below.
        int idx = 0;

        newInfo.index = int.Parse(split[idx++]);
        newInfo.boss_card_index = int.Parse(split[idx++]);
        newInfo.level = int.Parse(split[idx++]);

        newInfo.stat.atk = int.Parse(split[idx++]);
        newInfo.stat.def = int.Parse(split[idx++]);
        newInfo.stat.hp = int.Parse(split[idx++]);
        newInfo.stat.atk_speed = int.Parse(split[idx++]);
        newInfo.stat.cri_rate = int.Parse(split[idx++]);
        newInfo.stat.cri_damage = int.Parse(split[idx++]);
        newInfo.stat.effect_hit = int.Parse(split[idx++]);
        newInfo.stat.effect_res = int.Parse(split[idx++]);

        // Each skill slot takes two columns, skill index and then maxup. For example, columns 11
        // and 12 fill slot 0.
        for (int i = 0; i < 3; ++i)
        {
            newInfo.skill_data[i] = new CardSkillData();
            newInfo.skill_data[i].skill_index = int.Parse(split[idx++]);
            newInfo.skill_data[i].skill_maxup = int.Parse(split[idx++]);
        }

        // Each drop slot takes a type column followed by a value column.
        for (int i = 0; i < 5; ++i)
        {
            newInfo.dropData[i] = new CampaignBossInfo.CampaignBossDropData();
            newInfo.dropData[i].drop_type = int.Parse(split[idx++]);
            newInfo.dropData[i].drop_value = int.Parse(split[idx++]);
        }

        InsertData(newInfo);
    }

    void InsertData(CampaignBossInfo newInfo)
    {
        // A repeated index logs a warning and is dropped.
        if (_dic.ContainsKey(newInfo.index) == true)
        {
            LogManager.Log(LogType.Warning, "[CampaignBossTable] already exist index : {0}", newInfo.index);
            return;
        }

        _dic.Add(newInfo.index, newInfo);
    }
}
