/*
 * Daily dungeon kinds: two names for zero, elements 1 to 4, and ALL as 99.
 */
using UnityEngine;


public enum DailyDungeonType
{
	NONE = 0,
	None = NONE,

	FIRE,
	WATER,
	WIND,
	EARTH,

	ALL = 99
}
