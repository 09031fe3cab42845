/// <summary>
/// Package kinds numbered 0 to 20 with no gaps; eNone and eEnd bracket the nineteen kinds from 1
/// through 19.
/// </summary>
public enum PackageType
{
	eNone = 0,
	eStarter = 1,
	eGrowth = 2,
	eMonthly = 3,
	eMonthlyFee = 4,
	eBreakLimit = 5,
	eChuSeok = 6,
	eBestAndAlmost = 7,
	eHeroTower = 8,
	eChristmas = 9,
	eMontnlyLimit = 10,
	eSpecialHire = 11,
	eEast = 12,
	eWest = 13,
	eAlibaba = 14,
	eHeroicPremium = 15,
	eChanceupRoland = 16,
	eDailyHero = 17,
	eWeeklyHero = 18,
	eMonthlyHero = 19,
	eEnd = 20,
}
