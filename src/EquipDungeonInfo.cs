/// <summary>
/// Adds equipment reward ranges to the shared dungeon fields.
/// </summary>
public class EquipDungeonInfo : DungeonInfo
{
	// 예약 필드
	public int reward_item_star_min = 0;		// 보상 장비 최소 강화 수치
	public int reward_item_star_max = 0;		// 보상 장비 최대 강화 수치
	public int reward_item_grade_min = 0;		// 보상 장비 최소 등급
	public int reward_item_grade_max = 0;		// 보상 장비 최대 등급
}
