/*
 * Loads per-page line reward rows into one shared static list and looks them up by page and by
 * position within that page.
 */
using UnityEngine;
using System.Collections.Generic;

/*
	페이지의 가로 보상정보 테이블 
 */

public class BingoRewardLineTable : TableBase
{
	private static List<BingoRewardLineInfo> mList = new List<BingoRewardLineInfo>();

	public static BingoRewardLineInfo GetLineReward(int page, int i)
	{
		// Builds a fresh list of the rows whose page matches, in load order, and indexes into it;
		// an i outside that filtered count throws ArgumentOutOfRangeException.
		return mList.FindAll(info => page == info.page)[i];
	}

	public override void Clear()
	{
		mList.Clear();
	}

	protected override void Parsing(string line, char separator)
	{
		BingoRewardLineInfo info = new BingoRewardLineInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		// Columns are read in the fixed order index, page, gift_type, gift_index, gift_value; a
		// short row throws IndexOutOfRangeException and a non-numeric cell throws FormatException.
		info.index = int.Parse(split[splitIndex++]);        
		info.page = int.Parse(split[splitIndex++]);        
		info.gift_type = int.Parse(split[splitIndex++]);
		info.gift_index = int.Parse(split[splitIndex++]);        
		info.gift_value = int.Parse(split[splitIndex++]);        
		
		mList.Add(info);
	}
}
