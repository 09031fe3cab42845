using UnityEngine;

/// <summary>
/// NONE is 0, so unset fields read as no dungeon.
/// </summary>
public enum DungeonType
{
	NONE = 0,
	DAILY,			// 데일리 던전
	EQUIP,			// 장비 던전
	STONE,			// 룬스톤 던전
}
