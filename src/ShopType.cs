/// <summary>
/// Shop kinds 1 to 8, with eNone as the default value 0.
/// </summary>
public enum ShopType
{
	eNone = 0,
	ePackage = 1,
	eCashShop = 2,
	eHero = 3,
	eCharge = 4,
	eVip = 5,
	eHonor = 6,
	eMileage = 7,
	eEquip = 8,
}
