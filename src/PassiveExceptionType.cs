/// <summary>
/// Numbered 1 to 8 with no zero member, so default(PassiveExceptionType) has no name.
/// </summary>
public enum PassiveExceptionType
{
	TURN_START = 1,
	STAT = 2,
	TURN_END = 3,
	BASE_ATTACK = 4,
	ATTACK = 5,
	DAMAGED = 6,
	TUNR_END_SELF = 7,
	HP_CHECK = 8,
}
