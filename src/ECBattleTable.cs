/*
 * Parses battle rows into ECBattleInfo objects kept in one static dictionary keyed by index, and
 * returns them by index. Parsing reads columns left to right with a running cursor. InsertData
 * then adds the row unless its index is already present, and Clear empties the shared dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/*
	엑자일 던전 배틀 테이블 CSV 파일
*/
public class ECBattleTable : TableBase
{
	static Dictionary<int, ECBattleInfo> mList = new Dictionary<int, ECBattleInfo>();

	public override void Clear()
	{
		mList.Clear();
	}

	public static ECBattleInfo GetECBattleInfo(int index)
	{
		ECBattleInfo getInfo;
		// Returns null rather than throwing when no row has this index.
		if (mList.TryGetValue(index, out getInfo))
			return getInfo;

		return null;
	}

	protected override void Parsing(string line, char separator)
	{
		ECBattleInfo info = new ECBattleInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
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
		
		// After the eleven fixed columns come skill_index and skill_maxup pairs, one per skill
		// slot; with a slot count of 3 a row needs 11 + 6 = 17 columns.
		for (int i = 0; i < Constant.mMaxCardSkillCount; ++i)
 		{
 			info.skill_data[i] = new CardSkillData();

 			info.skill_data[i].skill_index = int.Parse(split[splitIndex++]);
 			info.skill_data[i].skill_maxup = int.Parse(split[splitIndex++]);
 		}
		
		InsertData(info);	
	}

	void InsertData(ECBattleInfo newInfo)
	{
		// A duplicate index is logged as a warning and dropped, so the first row with that index
		// is the one kept.
		if (mList.ContainsKey(newInfo.index))
			LogManager.Log(LogType.Warning, "[ECBattleTable] already exist index : {0}", newInfo.index);
		else
			mList.Add(newInfo.index, newInfo);
	}
}
