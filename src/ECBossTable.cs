/*
 * Parses boss rows into ECBossInfo objects held in a static dictionary keyed by level, and returns
 * them by level or null when absent; rows whose level is already stored are logged and skipped.
 */
using UnityEngine;
using System.Collections.Generic;


/*
	엑자일 보스전 정보 테이블 CSV 파일
*/
public class ECBossTable : TableBase
{
	static Dictionary<int, ECBossInfo> mList = new Dictionary<int, ECBossInfo>();

	public override void Clear()
	{
		mList.Clear();
	}

	public static ECBossInfo GetECBossInfo(int level)
	{
		ECBossInfo getInfo;
		if (mList.TryGetValue(level, out getInfo))
			return getInfo;

		return null;
	}

	protected override void Parsing(string line, char separator)
	{
		ECBossInfo info = new ECBossInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;

		info.level = int.Parse(split[splitIndex++]);
		info.enter_item_index = int.Parse(split[splitIndex++]);
		info.enter_item_count = int.Parse(split[splitIndex++]);

		// One enemy link column per boss enemy slot comes before sound_index, so sound_index is
		// the last column even though the class declares it earlier.
		for (int i = 0; i < Constant.mMaxEcBossEnemyCount; ++i)
			info.link_enemy_index[i] = int.Parse(split[splitIndex++]);         
		
		info.sound_index = int.Parse(split[splitIndex++]);
		
		InsertData(info);
	}

	void InsertData(ECBossInfo newInfo)
	{
		if (mList.ContainsKey(newInfo.level))
			LogManager.Log(LogType.Warning, "[ECBossTable] already exist index : {0}", newInfo.level);
		else
			mList.Add(newInfo.level, newInfo);
	}
}
