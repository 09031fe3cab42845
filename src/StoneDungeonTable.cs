using UnityEngine;

/*
	마지석 던전 테이블 CSV 파일
*/
public class StoneDungeonTable: TableBase
{
	public override void Clear()
	{
	}

	/// <summary> The dungeon type the rows are filed under. </summary>
	protected virtual DungeonType Type
	{
		get { return DungeonType.STONE; }
	}

	/// <summary>
	/// Same leading columns as EquipDungeonTable, but the enemy slots are followed by one reward
	/// item and its count range instead of drop lists.
	/// </summary>
	protected override void Parsing(string line, char separator)
	{
		DungeonInfo info = new DungeonInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		// 진행 생명 보상
		info.type = Type;
		info.index = int.Parse(split[splitIndex++]); 
		info.subType = int.Parse(split[splitIndex++]); 
		info.diff = int.Parse(split[splitIndex++]); 
		info.name_id = int.Parse(split[splitIndex++]);
		info.enter_value = int.Parse(split[splitIndex++]);
		info.continue_item_index = int.Parse(split[splitIndex++]);
		info.continue_item_value = int.Parse(split[splitIndex++]);
		// Enemy slot columns are read in full regardless of this count.
		info.phase_count = int.Parse(split[splitIndex++]);
		
		// 적 그룹 순서대로 최대 3개
		for (int i = 0; i < Constant.mMaxDeungeonPhaseCount; ++i)
 			info.enemy_link_index[i] = int.Parse(split[splitIndex++]);  
 		
 		// 보상 아이템 
 		info.reward_item_index = int.Parse(split[splitIndex++]);  
		// Min and max are taken as written, with no ordering check.
		info.reward_count_min = int.Parse(split[splitIndex++]);  
		info.reward_count_max = int.Parse(split[splitIndex++]);
		
		// 맵
		info.map_name = split[splitIndex++];  
		info.sound_index = int.Parse(split[splitIndex++]);
		
		// 삽입 
		DungeonTableManager.InsertDungeonInfo(info);
	}
} 
