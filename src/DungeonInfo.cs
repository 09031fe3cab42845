/*
	A dungeon of any kind (daily, equip, stone) as its table lists it
*/
public class DungeonInfo
{
	public DungeonType type;
	public int index;
	public int subType;			// DailyDungeonType, EquipDungeonType or StoneDungeonType
	public int diff;			// 1 to 4
	public int name_id;

	public int enter_value;
	public int continue_item_index;
	public int continue_item_value;

	public int phase_count;
	public int[] enemy_link_index = new int[Constant.mMaxDeungeonPhaseCount];

	// Equip dungeons list their drops, the others one reward item and its count range.
	public int[] drop_equip_index = new int[Constant.mMaxDeungeonDropEquipCount];
	public int[] drop_equip_main_tip = new int[Constant.mMaxDeungeonDropEquipCount];
	public int[] drop_equip_sub_tip = new int[Constant.mMaxDeungeonDropEquipCount];

	public int reward_item_index;
	public int reward_count_min;
	public int reward_count_max;

	public string map_name;
	public int sound_index;

	public string GetDungeonName
	{
		get { return MessageManager.GetMessage(name_id); }
	}
}
