using UnityEngine;

/*
	Daily dungeon table file
*/
public class DungeonTable : TableBase
{
	public override void Clear()
	{
		DungeonTableManager.Clear();
	}

	/// <summary>
	/// Same columns as StoneDungeonTable; the sub type is the DailyDungeonType.
	/// </summary>
	protected override void Parsing(string line, char separator)
	{
		DungeonInfo info = new DungeonInfo();

		string[] split = line.Split(separator);
		int splitIndex = 0;

		info.type = DungeonType.DAILY;
		info.index = int.Parse(split[splitIndex++]);
		info.subType = int.Parse(split[splitIndex++]);
		info.diff = int.Parse(split[splitIndex++]);
		info.name_id = int.Parse(split[splitIndex++]);
		info.enter_value = int.Parse(split[splitIndex++]);
		info.continue_item_index = int.Parse(split[splitIndex++]);
		info.continue_item_value = int.Parse(split[splitIndex++]);
		info.phase_count = int.Parse(split[splitIndex++]);

		for (int i = 0; i < Constant.mMaxDeungeonPhaseCount; ++i)
			info.enemy_link_index[i] = int.Parse(split[splitIndex++]);

		info.reward_item_index = int.Parse(split[splitIndex++]);
		info.reward_count_min = int.Parse(split[splitIndex++]);
		info.reward_count_max = int.Parse(split[splitIndex++]);

		info.map_name = split[splitIndex++];
		info.sound_index = int.Parse(split[splitIndex++]);

		DungeonTableManager.InsertDungeonInfo(info);
	}
}
