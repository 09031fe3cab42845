/*
 * Parses story rows into ECStoryInfo objects in a static dictionary keyed by index; lookup returns
 * null for an unknown index, and a repeated index is logged and skipped.
 */
using UnityEngine;
using System.Collections.Generic;

// 엑자일 스토리 테이블
public class ECStoryTable : TableBase
{
	static Dictionary<int, ECStoryInfo> _dic = new Dictionary<int, ECStoryInfo>();

	public override void Clear()
	{
		_dic.Clear();
	}

	public static ECStoryInfo GetECStoryInfo(int index)
	{
		ECStoryInfo getInfo;
		if (_dic.TryGetValue(index, out getInfo))
			return getInfo;

		return null;
	}

	protected override void Parsing(string line, char separator)
	{
		ECStoryInfo info = new ECStoryInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;

		info.index = int.Parse(split[splitIndex++]);
		info.next_index = int.Parse(split[splitIndex++]);
		// Only the value 2 sets isRight; 0, 1 or any other number leaves it false.
		info.isRight = int.Parse(split[splitIndex++]) == 2 ? true : false;
		// Texture names are kept as raw cell text, while the position and name columns must parse
		// as integers.
		info.main_tex = split[splitIndex++];
		info.main_pos = int.Parse(split[splitIndex++]);
		info.main_name = int.Parse(split[splitIndex++]);
		info.sub_tex = split[splitIndex++];
		info.sub_pos = int.Parse(split[splitIndex++]);
		info.fixed_text_id = int.Parse(split[splitIndex++]);
		
		// The last columns hold one text id per gender slot, filled by array position.
		for (int i = 0; i < Constant.mMaxGenderType; ++i)
			info.gender_text_id[i] = int.Parse(split[splitIndex++]);         

		InsertData(info);
	}

	void InsertData(ECStoryInfo newInfo)
	{
		if (_dic.ContainsKey(newInfo.index)) 
			LogManager.Log(LogType.Warning, "[ECStoryTable] already exist index : {0}", newInfo.index);
		else
			_dic.Add(newInfo.index, newInfo);
	}
}
