using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// VIP grades in file order, from grade 0 up.
/// </summary>
public class VipTable : TableBase
{
    static List<VipInfo> mList = new List<VipInfo>();

    public static List<VipInfo> GetList
    {
        get { return mList; }
    }

    public override void Clear()
    {
        mList.Clear();
    }

    public static VipInfo GetVipInfo(int level)
    {
        return mList.Find(x => x.level == level);
    }

    /// <summary>
    /// The grade's value of one benefit, 0 when the grade is unknown.
    /// </summary>
    public static float GetBenefit(int level, VipInfo.BenefitType type)
    {
        VipInfo info = GetVipInfo(level);
        if (info == null)
            return 0;

        for (int i = 0; i < info.benefits.Length; ++i)
        {
            if (info.benefits[i].benefit_type == type)
                return info.benefits[i].benefit_value;
        }
        return 0;
    }

    /// <summary>
    /// Columns: level, total point, one value per benefit type in BenefitType order, the daily
    /// gift (type, index, value, icon, tooltip), then the shop item (use, icon, tooltip).
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        VipInfo info = new VipInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.level = int.Parse(split[idx++]);
        info.total_point = int.Parse(split[idx++]);
        for (int i = 0; i < info.benefits.Length; ++i)
        {
            info.benefits[i] = new VipInfo.VipBenefit();
            info.benefits[i].benefit_type = (VipInfo.BenefitType)(i + 1);
            info.benefits[i].benefit_value = float.Parse(split[idx++]);
        }

        info.daily_gift.gift_type = (LOOT_TYPE)int.Parse(split[idx++]);
        info.daily_gift.gift_index = int.Parse(split[idx++]);
        info.daily_gift.gift_value = int.Parse(split[idx++]);
        info.daily_gift.gift_icon = split[idx++];
        info.daily_gift.gift_tip = int.Parse(split[idx++]);

        info.vipShop.isUse = int.Parse(split[idx++]) == 1;
        info.vipShop.shop_icon = split[idx++];
        info.vipShop.shop_tooltip = int.Parse(split[idx++]);

        if (GetVipInfo(info.level) != null)
        {
            LogManager.Log(LogType.Warning, "[VipTable] already exist level : {0}", info.level);
            return;
        }

        mList.Add(info);
    }
}
