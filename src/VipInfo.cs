/// <summary>
/// A VIP grade: the points that reach it, one benefit of each type, the daily gift and the VIP
/// shop item.
/// </summary>
public class VipInfo
{
    public enum BenefitType
    {
        eNone = 0,
        eAutoPlay = 1,
        eAutoPlay_Once = 2,
        eImmediatelyComplete = 3,
        eEmpireConquestTicket = 4,
        eExtraExp = 5,
        eExtraGold = 6,
        eBonusStat = 7,
        eItemUpgradeRate = 8,
        eBattleSpeed = 9,
        COUNT,
    }

    public class VipBenefit
    {
        public BenefitType benefit_type;
        public float benefit_value;

        public VipBoonInfo BoonInfo
        {
            get { return VipBoonTable.GetVipBoonInfo(benefit_type); }
        }

        /// <summary>
        /// Shown when the boon is listed and the grade has some of it.
        /// </summary>
        public bool IsShow
        {
            get { return BoonInfo != null && BoonInfo.isShow && benefit_value > 0; }
        }
    }

    public class VipDailyGift
    {
        public LOOT_TYPE gift_type;
        public int gift_index;
        public int gift_value;
        public string gift_icon;
        public int gift_tip;
    }

    public class VipShop
    {
        public bool isUse;
        public string shop_icon;
        public int shop_tooltip;
    }

    public int level;
    public int total_point;
    public VipBenefit[] benefits = new VipBenefit[(int)BenefitType.COUNT - 1];
    public VipDailyGift daily_gift = new VipDailyGift();
    public VipShop vipShop = new VipShop();
}
