/*
	본/에픽 던전 배틀 테이블 CSV 파일
*/
public class EquipBattleTable : TableBase
{
	/// <summary>
	/// Nothing is held here to empty: each parsed row is passed to DungeonTableManager rather than
	/// stored in this class.
	/// </summary>
	public override void Clear()
	{
	}

	protected override void Parsing(string line, char separator)
	{
		DungeonBattleInfo info = new DungeonBattleInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		// 진행 생명 보상
		info.type = DungeonType.EQUIP;
		// Type is fixed to EQUIP before the columns are read. The layout is index, card index,
		// level, eight stats, then one skill index and max-up pair per skill slot.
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

		for (int i = 0; i < Constant.mMaxCardSkillCount; ++i)
		{
 			info.skill_data[i] = new CardSkillData();

 			info.skill_data[i].skill_index = int.Parse(split[splitIndex++]);
 			info.skill_data[i].skill_maxup = int.Parse(split[splitIndex++]);;
 		}	

		DungeonTableManager.InsertDungeonBattleInfo(info);
	}
}
