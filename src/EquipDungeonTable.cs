/*
 * Parses equipment dungeon rows into EquipDungeonInfo objects tagged EQUIP and hands each to
 * DungeonTableManager.InsertDungeonInfo; Clear keeps nothing because no rows are stored here.
 */
using UnityEngine;

/*
	본/에픽 던전 테이블 CSV 파일
*/
public class EquipDungeonTable : TableBase
{
	public override void Clear()
	{
	}

	protected override void Parsing(string line, char separator)
	{
		EquipDungeonInfo info = new EquipDungeonInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		// 진행 생명 보상
		info.type = DungeonType.EQUIP;
		info.index = int.Parse(split[splitIndex++]); 
		info.subType = int.Parse(split[splitIndex++]);
		info.diff = int.Parse(split[splitIndex++]);
		info.name_id = int.Parse(split[splitIndex++]);
		info.enter_value = int.Parse(split[splitIndex++]);
		info.continue_item_index = int.Parse(split[splitIndex++]);
		info.continue_item_value = int.Parse(split[splitIndex++]);
		// phase_count is stored as read, but the loop below still reads a full block of enemy link
		// columns sized by the phase constant.
		info.phase_count = int.Parse(split[splitIndex++]);

		// 적 그룹 순서대로 최대 3개
		for (int i = 0; i < Constant.mMaxDeungeonPhaseCount; ++i)
 			info.enemy_link_index[i] = int.Parse(split[splitIndex++]); 
 		
 		// 드랍 아이템 
 		for (int i = 0; i < Constant.mMaxDeungeonDropEquipCount; ++i)
 		{
 			// Each drop slot takes three adjacent columns, index then main tip then sub tip,
 			// rather than three separate blocks; with 3 phases and 2 drop slots a row has 8 + 3 +
 			// 6 + 4 + 2 = 23 columns.
 			info.drop_equip_index[i] = int.Parse(split[splitIndex++]); 
			info.drop_equip_main_tip[i] = int.Parse(split[splitIndex++]);
 			info.drop_equip_sub_tip[i] = int.Parse(split[splitIndex++]);
 		}
			
		info.reward_item_star_min = int.Parse(split[splitIndex++]);
		info.reward_item_star_max = int.Parse(split[splitIndex++]);
		info.reward_item_grade_min = int.Parse(split[splitIndex++]);
		info.reward_item_grade_max = int.Parse(split[splitIndex++]);
		
		// 맵 
		info.map_name = split[splitIndex++];
		info.sound_index = int.Parse(split[splitIndex++]);
		
		// 삽입 
		DungeonTableManager.InsertDungeonInfo(info);
	}
}
