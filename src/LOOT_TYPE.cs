/// <summary>
/// Loot kinds, with eNone (0) for no loot; the rest count upward.
/// </summary>
public enum LOOT_TYPE
{
	eNone = 0,
	eItem,
	eHero,
	eEquip,
	eBuff,
}
