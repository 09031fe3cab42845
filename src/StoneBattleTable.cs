/*
 * Parses stone dungeon battle rows into DungeonBattleInfo objects tagged STONE and passes each to
 * DungeonTableManager.InsertDungeonBattleInfo; nothing is stored here, so Clear has nothing to
 * empty.
 */
using UnityEngine;

/*
	마지석 던전 배틀 테이블 CSV 파일
*/
public class StoneBattleTable : TableBase
{
	public override void Clear()
	{
	}

	protected override void Parsing(string line, char separator)
	{	
		DungeonBattleInfo info = new DungeonBattleInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		// 진행 생명 보상
		info.type = DungeonType.STONE;
		info.index = int.Parse(split[splitIndex++]);
		info.card_index = int.Parse(split[splitIndex++]);

		info.level = int.Parse(split[splitIndex++]);
		info.stat.atk = int.Parse(split[splitIndex++]);
		info.stat.def = int.Parse(split[splitIndex++]);
		info.stat.hp = int.Parse(split[splitIndex++]);
		info.stat.atk_speed = int.Parse(split[splitIndex++]);
		info.stat.cri_rate = int.Parse(split[splitIndex++]);
		info.stat.cri_damage = int.Parse(split[splitIndex++]);
		info.stat.effect_hit = int.Parse(split[splitIndex++]);
		info.stat.effect_res = int.Parse(split[splitIndex++]);		
		
		// Skill columns follow the eleven fixed ones as index and max-up pairs, one per skill
		// slot, and each slot gets a new CardSkillData before its values are set.
		for (int i = 0; i < Constant.mMaxCardSkillCount; ++i)
 		{
 			info.skill_data[i] = new CardSkillData();

 			info.skill_data[i].skill_index = int.Parse(split[splitIndex++]);
 			info.skill_data[i].skill_maxup = int.Parse(split[splitIndex++]);
 		}
		
		DungeonTableManager.InsertDungeonBattleInfo(info);

	}
}
