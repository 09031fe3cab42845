/// <summary>
/// Three outcomes; SUCCESS is 0, so an unset value reads as SUCCESS.
/// </summary>
public enum SubEffectHitType
{
	SUCCESS = 0,
	FAIL = 1,
	RESISTANCE = 2,
}
