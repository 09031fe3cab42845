/// <summary>
/// How a VIP benefit is listed: its name, its row (order) and whether it is shown.
/// </summary>
public class VipBoonInfo
{
    public VipInfo.BenefitType type;
    public int name_id;
    public int order;
    public bool isShow;
}
