/// <summary>
/// A campaign boss: its card, level, stats, three skills and five drops (drop_type 1 is a hero
/// card drop group).
/// </summary>
public class CampaignBossInfo
{
    public class CampaignBossDropData
    {
        public int drop_type;
        public int drop_value;
    }

    public int index;
    public int boss_card_index;
    public int level;
    public CardStatInfo stat = new CardStatInfo();
    public CardSkillData[] skill_data = new CardSkillData[3];
    public CampaignBossDropData[] dropData = new CampaignBossDropData[5];
}
