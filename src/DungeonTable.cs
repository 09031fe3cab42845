using UnityEngine;

/*
	Daily dungeon table file
*/
/// <summary>
/// Same columns as StoneDungeonTable; the sub type is the DailyDungeonType.
/// </summary>
public class DungeonTable : StoneDungeonTable
{
	public override void Clear()
	{
		DungeonTableManager.Clear();
	}

	protected override DungeonType Type
	{
		get { return DungeonType.DAILY; }
	}
}
