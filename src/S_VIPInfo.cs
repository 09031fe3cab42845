/// <summary>
/// Stores a VIP level and point count; raising the level looks up the new level's empire conquest
/// ticket benefit and lifts the user's ticket count to it if lower (e.g. benefit 5.0 with 3 tickets
/// gives 5, with 7 stays 7), while equal or lower levels skip it.
/// </summary>
public class S_VIPInfo
{
    private int vip_level;
    public int VipLevel
    {
        get { return vip_level; }
        set
        {
            if (vip_level < value)
            {
                float ticc = VipTable.GetBenefit(value, VipInfo.BenefitType.eEmpireConquestTicket);
                if (MonoSingleton<UserInfo>.Instance.ECInfo.TicketCount < ticc)
                {
                    MonoSingleton<UserInfo>.Instance.ECInfo.TicketCount = (int)ticc;
                }
            }
            vip_level = value;
        }
    }

    public int vip_point;
}
