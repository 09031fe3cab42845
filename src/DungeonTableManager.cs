/*
 * Static store that the dungeon table parsers fill through the Insert methods and that screens
 * read through the Get methods. Dungeons are nested by type, then sub type, each into a four-slot
 * array indexed by difficulty minus one. Battle groups and battles sit in flat maps keyed by
 * index. Clear empties all three maps at once. Every Insert keeps the first entry for a key and
 * logs and drops later duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

/*
	The dungeons, battle groups and battles that the dungeon tables read
*/
public class DungeonTableManager
{
	/// <summary>
	/// Valid difficulties run from 1 to this value, so each sub type array has exactly four slots.
	/// </summary>
	const int MAX_DIFFICULTY = 4;

	// Dungeons by type and sub type, each an array by difficulty (diff 1 at 0).
	static Dictionary<DungeonType, Dictionary<int, DungeonInfo[]>> mDungeonList = new Dictionary<DungeonType, Dictionary<int, DungeonInfo[]>>();
	// Battle groups and battles are shared by every dungeon type, so their indices must not
	// repeat across the battle files.
	static Dictionary<int, DungeonBattleGroupInfo> mBattleGroupList = new Dictionary<int, DungeonBattleGroupInfo>();
	static Dictionary<int, DungeonBattleInfo> mBattleList = new Dictionary<int, DungeonBattleInfo>();

	public static void Clear()
	{
		mDungeonList.Clear();
		mBattleGroupList.Clear();
		mBattleList.Clear();
	}

	/// <summary>
	/// Returns the stored array itself. Slots for difficulties never inserted stay null. The result
	/// is null when the type or sub type was never inserted.
	/// </summary>
	public static DungeonInfo[] GetDungeonInfoList(DungeonType type, int subType)
	{
		Dictionary<int, DungeonInfo[]> subList;
		DungeonInfo[] list;
		if (mDungeonList.TryGetValue(type, out subList) && subList.TryGetValue(subType, out list))
			return list;

		return null;
	}

	/// <summary>
	/// Looks up by index alone; the type argument takes no part in the lookup.
	/// </summary>
	public static DungeonBattleGroupInfo GetDungeonBattleGroupInfo(DungeonType type, int index)
	{
		DungeonBattleGroupInfo info;
		if (mBattleGroupList.TryGetValue(index, out info))
			return info;

		return null;
	}

	public static DungeonBattleInfo GetDungeonBattleInfo(DungeonType type, int index)
	{
		DungeonBattleInfo info;
		if (mBattleList.TryGetValue(index, out info))
			return info;

		return null;
	}

	public static void InsertDungeonInfo(DungeonInfo info)
	{
		// Rejects diff outside 1 to 4 before it is used as diff - 1. For example, diff 0 would
		// index slot -1 and throw.
		if (info.diff < 1 || info.diff > MAX_DIFFICULTY)
		{
			LogManager.Log(LogType.Warning, "[DungeonTableManager] wrong difficulty : {0}", info.index);
			return;
		}

		Dictionary<int, DungeonInfo[]> subList;
		// The sub map and its difficulty array are made on the first dungeon of each type and sub
		// type.
		if (mDungeonList.TryGetValue(info.type, out subList) == false)
		{
			subList = new Dictionary<int, DungeonInfo[]>();
			mDungeonList.Add(info.type, subList);
		}

		DungeonInfo[] list;
		if (subList.TryGetValue(info.subType, out list) == false)
		{
			list = new DungeonInfo[MAX_DIFFICULTY];
			subList.Add(info.subType, list);
		}

		// If a second row has the same type, sub type and difficulty (for example DAILY, 2, 3),
		// slot 2 is already taken, so the row is logged and dropped.
		if (list[info.diff - 1] != null)
		{
			LogManager.Log(LogType.Warning, "[DungeonTableManager] already exist dungeon : {0}", info.index);
			return;
		}

		list[info.diff - 1] = info;
	}

	public static void InsertDungeonBattleGroupInfo(DungeonBattleGroupInfo info)
	{
		// A repeated index keeps the first group. This matters because every dungeon type shares
		// this map.
		if (mBattleGroupList.ContainsKey(info.index))
		{
			LogManager.Log(LogType.Warning, "[DungeonTableManager] already exist battle group : {0}", info.index);
			return;
		}

		mBattleGroupList.Add(info.index, info);
	}

	public static void InsertDungeonBattleInfo(DungeonBattleInfo info)
	{
		if (mBattleList.ContainsKey(info.index))
		{
			LogManager.Log(LogType.Warning, "[DungeonTableManager] already exist battle : {0}", info.index);
			return;
		}

		mBattleList.Add(info.index, info);
	}
}
