using UnityEngine;

/// <summary>
/// The first member is 0, so an unset field reads as EQUIP_DUGNEON.
/// </summary>
public enum ContentsType
{
	EQUIP_DUGNEON,			// 장비던전
	HERO_TOWER,				// 영웅의 탑.
	ABYSS_TOWER,			// 어비스 타워
}
