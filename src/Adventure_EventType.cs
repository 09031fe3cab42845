using UnityEngine;

/// <summary>
/// Values are sparse: plain rewards sit below 10, battles in the 20s, buffs and gacha in the 30s,
/// shops in the 50s, events at 99 and specials from 101.
/// </summary>
public enum Adventure_EventType
{
	eNone	= 0,
	eEmpty	= 0,					// a slot without an event
	eGold	= 1,					// 골드
	eExp	= 2,					// 경험치
	eEnergy	= 3,					// 에너지
	eKey	= 4,					// 열쇠
	eItem	= 5,					// an item (reward lists)
	eEquip	= 6,					// 장비
	eCard	= 7,					// 카드
	eNormalBattle = 21,				// 일반 전투 발생
	ePbBattle = 22,					// 환수 전투 발생
	eBuff = 31,						// 일시 효과 발생
	eGacha = 33,					// 주문서
	eBlackMarket = 51,				// 숨상
	eSpecialAdv = 52,				// 특수 모험
	eEvent = 99,					// 이벤트 발생

	// 골드
	eSpecial_Gold_x1 = 101,			//	현재 가진 수량의 1배(+)
	eSpecial_Gold_x2 = 102,			//	현재 가진 수량의 2배(+)
	eSpecial_Gold_x3 = 103,			//	현재 가진 수량의 3배(+)
	eSpecial_Gold_x5 = 104,			//	현재 가진 수량의 5배(+)

	// XP
	eSpecial_XP_x1 = 111,			//	전체 파티원의 경험치 +1배 (만랩 보유한자가 없는 경우, 해당 이벤트가 발생하지 않는다.)
	eSpecial_XP_x2 = 112,			//	전체 파티원의 경험치 +2배 (만랩 보유한자가 없는 경우, 해당 이벤트가 발생하지 않는다.)
	eSpecial_XP_x3 = 113,			//	전체 파티원의 경험치 +3배 (만랩 보유한자가 없는 경우, 해당 이벤트가 발생하지 않는다.)
	eSpecial_XP_x5 = 114,			//	전체 파티원의 경험치 +5배 (만랩 보유한자가 없는 경우, 해당 이벤트가 발생하지 않는다.)

	// 돌
	eSpecial_BlueStone = 121,		//	획득 (일반+매우낮음)
	eSpecial_WhiteStone = 122,		//	획득 (일반+매우낮음)
	eSpecial_RedStone = 123,		//	획득 (일반+매우낮음)
	eSpecial_BlackStone = 124,		//	획득 (일반+매우낮음)

	/// <summary>
	/// Specials step by tens: 101 gold, 111 XP, 121 stones, 131 equip, 141 buff.
	/// </summary>
	eSpecial_Equip = 131,			//  3성 이상 중 출격중 영웅이 소지하지 않고 있는 랜덤 장비를 지급
	eSpecial_Buff = 141,			//  출격중인 파티원 전체에게 효과(공격력100~300%) 상승
	// First value of each four-value special group: gold sells, XP stands for stamina, stones for exp.
	eSpecial_Sell_Start = eSpecial_Gold_x1,
	eSpecial_Stamina_Start = eSpecial_XP_x1,
	eSpecial_EXP_Start = eSpecial_BlueStone,
}
