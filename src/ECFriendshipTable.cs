/*
 * Maps a friendship count to an attack bonus, using inclusive min-max ranges loaded into a static
 * list in file order.
 */
using UnityEngine;
using System.Collections.Generic;

/*
	엑자일 동료 호감도 세팅 테이블 CSV 
*/
public class ECFriendshipTable : TableBase 
{
	// Friendship Count에 따른 공격력 증가값 리스트 
	static List<ECFriendshipInfo> list = new List<ECFriendshipInfo>();

	public override void Clear()
	{
		list.Clear();
	}

	public static int GetECFriendshipValue(int friendship)
	{
		// Scans the ranges in load order and returns the first one that contains the value, so an
		// overlapping later row never wins. For rows 0-9→5 and 10-19→10, a count of 10 gives 10,
		// and a count that matches no range gives 0.
		for (int i = 0; i < list.Count; ++i)
		{
			ECFriendshipInfo info = list[i];

			if (friendship >= info.min &&
				friendship <= info.max)
				return info.atk_value;
		}

		return 0;
	}

	protected override void Parsing(string line, char separator)
	{
		ECFriendshipInfo info = new ECFriendshipInfo();
		
		string[] split = line.Split(separator);
		int splitIndex = 0;
		
		info.min = int.Parse(split[splitIndex++]);
		info.max = int.Parse(split[splitIndex++]);
		info.atk_value = int.Parse(split[splitIndex++]);

		list.Add(info);	
	}
}
