using UnityEngine;

/// <summary>
/// COUNT is last, so new types must go before it to keep it equal to the number of types.
/// </summary>
public enum LoadingType
{
	NONE = 0,
	LOGIN,
	PROLOG,
	PROLOG_END,

	/// <summary>
	/// Battle loading starts at 4, after the login and prolog screens.
	/// </summary>
	CAMPAIGN,				// 캠페인 스테이지
    EQUIP_DUNGEON,			// 장비 던전
	DAILY_DUNGEON,			// 데일리 던전
    STONE_DUNGEON,          // 스톤 던전

	EMPIRE_CONQUEST,		// 제국 점령전 (가지러 가자)
	ABYSS_TOWER,			// 시련의 탑 (원정대 도전)
	WORLD_CONQEUST,			// 만렙 꼬시기
    COLOSSEUM,              // 콜로세움
	HERO_TOWER,				// 영웅의 탑 (타르타로스)
	COUNT,
	LOADING_TYPE_COLOSSEUM = COLOSSEUM,
	LOADING_TYPE_WORLD_CONQUEST = WORLD_CONQEUST,
	SILVERMINE = COLOSSEUM,
	HOLY_STONE = WORLD_CONQEUST,
	eColosseum = COLOSSEUM,
	eWorldConquest = WORLD_CONQEUST,
}
