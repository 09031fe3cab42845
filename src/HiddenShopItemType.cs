using UnityEngine;

/// <summary>
/// ITEM starts at 1 and the rest follow, so BUFF is 4 and HERO is 5.
/// </summary>
public enum HiddenShopItemType
{
	ITEM = 1,			// 주문서류
	EQUIP,				// 장비
	CHARGE,				// 충전류 (현재 에너지)

	// 버프(만렙꼬시기 전용 - 새로관리)
	BUFF,				// 버프
	HERO,				// 영웅
}
