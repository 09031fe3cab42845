/// <summary>
/// Store kinds 1 to 5, with NONE as the default value 0.
/// </summary>
public enum StoreType
{
	NONE = 0,
	GOOGLE = 1,
	ONESTORE = 2,
	CAFEBAZAAR = 3,
	APPLE = 4,
	Other = 5,
}
