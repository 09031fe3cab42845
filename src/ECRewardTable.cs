/*
 * Parses reward rows of index, type, item index and item value into ECRewardInfo objects in a
 * static dictionary keyed by index. GetECRewardInfo returns null for an unknown index, and
 * InsertData logs a warning and keeps the first row when an index repeats.
 */
using UnityEngine;
using System.Collections.Generic;


/*
	엑자일 보상 정보 테이블 CSV
*/
public class ECRewardTable : TableBase
{
	static Dictionary<int, ECRewardInfo> mList = new Dictionary<int, ECRewardInfo>();

	public override void Clear()
	{
		mList.Clear();
	}

	public static ECRewardInfo GetECRewardInfo(int index)
	{
		ECRewardInfo getInfo;
		if (mList.TryGetValue(index, out getInfo))
			return getInfo;

		return null;
	}

	protected override void Parsing(string line, char separator)
	{
		ECRewardInfo info = new ECRewardInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		info.index = int.Parse(split[splitIndex++]);
		info.type = int.Parse(split[splitIndex++]);
		info.item_index = int.Parse(split[splitIndex++]);    
		info.item_value = int.Parse(split[splitIndex++]);
		
		InsertData(info);
	}

	void InsertData(ECRewardInfo newInfo)
	{
		if (mList.ContainsKey(newInfo.index))
			LogManager.Log(LogType.Warning, "[ECRewardTable] already exist index : {0}", newInfo.index);
		else
			mList.Add(newInfo.index, newInfo);
	}
}
