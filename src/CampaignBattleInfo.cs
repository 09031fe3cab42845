/// <summary>
/// A campaign battle: five enemy slots, of which a boss battle (link_boss_index above 0) uses the first four.
/// An enemy index of 0 is an empty slot.
/// </summary>
public class CampaignBattleInfo
{
    public class EnemyInfo
    {
        public int index;
        public int level;
        public CardStatInfo stat = new CardStatInfo();
        public CardSkillData[] skill_data = new CardSkillData[3];
    }

    public int index;
    public int link_boss_index;
    public EnemyInfo[] enemyInfo = new EnemyInfo[5];
}
