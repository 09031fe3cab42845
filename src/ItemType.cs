/// <summary>
/// Values run from 0 in order, ending with eEquipTicket at 6.
/// </summary>
public enum ItemType
{
	eGoods = 0,						// 재료(골드, 경험치 등)
	ePotion,						// 포션
	eSoulStone,						// 소울스톤
	eRelics,						// 유물
	eEmployScroll,					// 고용 주문서
	eAcientSoul,					// 고대의 혼
	eEquipTicket,					// 장비 교환권 (보스에서 사용)
	SULADA_SPIRIT = eSoulStone,
	MATERIAL_ITEM = eRelics,
	ANCIENT_SPIRIT = eAcientSoul,
	CARD_PIECE = eSoulStone,
};
