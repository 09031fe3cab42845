
/*
	게임에 등록된 엑자일 배틀 테이블의 정보 
*/
public class ECBattleInfo
{
	public int index = 0;
	public int card_index = 0;

	public int level = 0;

	public CardStatInfo stat = new CardStatInfo();

	/// <summary>
	/// Slots are null until ECBattleTable parses a row into them.
	/// </summary>
	public CardSkillData[] skill_data = new CardSkillData[Constant.mMaxCardSkillCount];
}
