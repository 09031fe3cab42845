/// <summary>
/// Product kinds 1 to 6, with NONE as the default value 0.
/// </summary>
public enum ProductType
{
	NONE = 0,
	ITEM = 1,
	HERO = 2,
	BUFF = 3,
	SPECIFIC_HERO = 4,
	RANDOMBOX = 5,
	EQUIP = 6,
}
