
/*
	게임에 등록된 본/에픽 던전 배틀 테이블의 정보 
*/
public class DungeonBattleInfo
{
	public DungeonType type;
	public int index;
	public int card_index = 0;

	public int level = 0;

	public CardStatInfo stat = new CardStatInfo();

	/// <summary>
	/// Slots are null until a table parser creates a CardSkillData for each one.
	/// </summary>
	public CardSkillData[] skill_data = new CardSkillData[Constant.mMaxCardSkillCount];
}
