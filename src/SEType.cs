/// <summary>
/// Special employment: the free member hire and the heroic hire.
/// </summary>
public enum SEType
{
	MEMBER = 0,
	HEROIC,
}
