/*
 * Turns separated text rows into CampaignBattleInfo objects held in a static dictionary keyed by
 * battle index. Each Parsing call reads one row left to right, and GetCampaignBattleInfo looks a
 * battle up. Clear empties the dictionary, so rows parsed afterwards start from nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignBattleTable : TableBase
{
    static Dictionary<int, CampaignBattleInfo> mList = new Dictionary<int, CampaignBattleInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static CampaignBattleInfo GetCampaignBattleInfo(int index)
    {
        CampaignBattleInfo info;
        // An unknown index gives null, so callers must check before reading enemy slots.
        if (mList.TryGetValue(index, out info))
            return info;

        return null;
    }

    /// <summary>
    /// Columns: index, boss link, then five enemies, each card, level, eight stats and three skill
    /// pairs.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        CampaignBattleInfo info = new CampaignBattleInfo();
        string[] split = line.Split(separator);
        // Column cursor: every field takes the next column, so the column order has to match the
        // reads exactly.
        int idx = 0;

        info.index = int.Parse(split[idx++]);
        info.link_boss_index = int.Parse(split[idx++]);

        // Each of the five slots takes 2 + 8 + 3×2 = 16 columns, so a row needs 2 + 5×16 = 82
        // columns. A short row throws IndexOutOfRangeException, and a non-numeric column makes
        // int.Parse throw.
        for (int i = 0; i < info.enemyInfo.Length; ++i)
        {
            CampaignBattleInfo.EnemyInfo enemy = new CampaignBattleInfo.EnemyInfo();
            enemy.index = int.Parse(split[idx++]);
            enemy.level = int.Parse(split[idx++]);
            enemy.stat.atk = int.Parse(split[idx++]);
            enemy.stat.def = int.Parse(split[idx++]);
            enemy.stat.hp = int.Parse(split[idx++]);
            enemy.stat.atk_speed = int.Parse(split[idx++]);
            enemy.stat.cri_rate = int.Parse(split[idx++]);
            enemy.stat.cri_damage = int.Parse(split[idx++]);
            enemy.stat.effect_hit = int.Parse(split[idx++]);
            enemy.stat.effect_res = int.Parse(split[idx++]);
            for (int j = 0; j < 3; ++j)
            {
                enemy.skill_data[j] = new CardSkillData();
                enemy.skill_data[j].skill_index = int.Parse(split[idx++]);
                enemy.skill_data[j].skill_maxup = int.Parse(split[idx++]);
            }
            info.enemyInfo[i] = enemy;
        }

        // The first row with an index wins. A later duplicate is parsed in full, then logged and
        // dropped.
        if (mList.ContainsKey(info.index))
        {
            LogManager.Log(LogType.Warning, "[CampaignBattleTable] already exist index : {0}", info.index);
            return;
        }

        mList.Add(info.index, info);
    }
}
