/// <summary>
/// Campaign buff kinds: stat buffs take 1 to 3, the rest 81 to 85 with no member for 84.
/// </summary>
public enum CampaignBuffType
{ 
	ATK = 1,
	DEF = 2,
	HP = 3,
	GOLD = 81,
	EXP = 82,
	EXP_BOOSTER = 83,
	PHANTOM_BEAST = 85,
};
