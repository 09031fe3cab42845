using UnityEngine;

/// <summary>
/// ALL is 1, after NONE at 0.
/// </summary>
public enum HeroSlotViewType
{
	NONE = 0,
	ALL,			// 보유 슬롯 전체
}
