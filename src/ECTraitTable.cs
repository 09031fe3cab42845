/*
 * Parses trait rows into ECTraitInfo objects in a static dictionary keyed by index, returning null
 * for unknown indices and logging and skipping repeated ones.
 */
using UnityEngine;
using System.Collections.Generic;

/*
	엑자일 특성 테이블
*/ 
public class ECTraitTable : TableBase
{
	static Dictionary<int, ECTraitInfo> _dic = new Dictionary<int, ECTraitInfo>();

	public override void Clear()
	{
		_dic.Clear();
	}

	public static ECTraitInfo GetECTraitInfo(int index)
	{
		ECTraitInfo getInfo;
		if (_dic.TryGetValue(index, out getInfo))
			return getInfo;

		return null;
	}

	protected override void Parsing(string line, char separator)
	{
		ECTraitInfo info = new ECTraitInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		info.index = int.Parse(split[splitIndex++]);

		info.tip_id = int.Parse(split[splitIndex++]);

		info.sub_skill_index = int.Parse(split[splitIndex++]);
		info.sub_rate = int.Parse(split[splitIndex++]);
		info.sub_value = int.Parse(split[splitIndex++]);

		// icon_name sits between the numeric sub effect columns and the suggest type, so a missing
		// icon cell shifts every later column.
		info.icon_name = split[splitIndex++];

		// The cast accepts any integer, so a number with no named SuggestType member is kept as
		// that raw value.
		info.suggest_type = (ECTraitInfo.SuggestType)(int.Parse(split[splitIndex++]));

		for (int i = 0; i < Constant.mEcTraitMaxSuggest; ++i)
			info.suggest_index[i] = int.Parse(split[splitIndex++]);         
		
		InsertData(info);
	}

	void InsertData(ECTraitInfo newInfo)
	{
		if (_dic.ContainsKey(newInfo.index))
			LogManager.Log(LogType.Warning, "[ECTraitTable] already exist index : {0}", newInfo.index);
		else
			_dic.Add(newInfo.index, newInfo);
	}
}
