/*
 * Parses stage rows into ECStageInfo objects in a static dictionary keyed by index; lookup returns
 * null for an unknown index, and duplicate rows are logged and skipped.
 */
using UnityEngine;
using System.Collections.Generic;

/*
	엑자일 스테이지 정보 테이블 CSV 
*/
public class ECStageTable : TableBase
{
	static Dictionary<int, ECStageInfo> mList = new Dictionary<int, ECStageInfo>();
	/// <summary>
	/// Counts the stored entries, so a duplicate row that was skipped is not included.
	/// </summary>
	public static int GetCount { get { return mList.Count; } }

	public override void Clear()
	{
		mList.Clear();
	}

	public static ECStageInfo GetECStageInfo(int index)
	{
		ECStageInfo getInfo;
		if (mList.TryGetValue(index, out getInfo))
			return getInfo;

		return null;
	}

	protected override void Parsing(string line, char separator)
	{
		ECStageInfo info = new ECStageInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		info.index = int.Parse(split[splitIndex++]);
		info.area = int.Parse(split[splitIndex++]);
		info.enter_item_value = int.Parse(split[splitIndex++]);

		// The enemy link columns come first and the reward columns follow, each block sized by its
		// own constant; with 4 enemies and 3 rewards a row has 3 + 4 + 3 + 6 = 16 columns.
		for (int i = 0; i < Constant.mMaxEcStageEnemyCount; ++i)
			info.enemy_link_index[i] = int.Parse(split[splitIndex++]);         

		for (int i = 0; i < Constant.mMaxEcStageRewardCount; ++i)
			info.reward_index[i] = int.Parse(split[splitIndex++]); 
		
		info.sound_index = int.Parse(split[splitIndex++]);
		info.stage_name_id = int.Parse(split[splitIndex++]);
		info.story_index = int.Parse(split[splitIndex++]);
		info.trait = int.Parse(split[splitIndex++]);
		// The boss image and map names are stored as the raw cell text, with no trimming or check.
		info.boss_image = split[splitIndex++];
		info.map_name = split[splitIndex++];

		InsertData(info);		
	}

	void InsertData(ECStageInfo newInfo)
	{
		if (mList.ContainsKey(newInfo.index)) 
			LogManager.Log(LogType.Warning, "[ECStageTable] already exist index : {0}", newInfo.index);
		else
			mList.Add(newInfo.index, newInfo);
	}
}
