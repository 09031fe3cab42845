/*
 * Parses stone dungeon battle group rows, an index followed by one enemy link column per battle
 * enemy slot, into DungeonBattleGroupInfo objects tagged STONE, and passes each to
 * DungeonTableManager.
 */
using UnityEngine;

public class StoneBattleGroupTable : TableBase
{
	public override void Clear()
	{
	}

	protected override void Parsing(string line, char separator)
	{
		DungeonBattleGroupInfo info = new DungeonBattleGroupInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		// 진행 생명 보상
		info.type = DungeonType.STONE;
		info.index = int.Parse(split[splitIndex++]);
		
		// 적 그룹 순서대로 최대 5개
		for (int i = 0; i < Constant.mMaxBattleEnemyCount; ++i)
			info.enemy_link_index[i] = int.Parse(split[splitIndex++]);         
		
		DungeonTableManager.InsertDungeonBattleGroupInfo(info);
	}
}
