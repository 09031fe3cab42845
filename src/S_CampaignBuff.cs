/// <summary>
/// Holds one campaign buff with its index and remaining time.
/// </summary>
public class S_CampaignBuff
{
    public int buff_index;
    public int remainingTime ;

    public int type;
    public int chapter;
    public int episode = 1;
}
