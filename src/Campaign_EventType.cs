/// <summary>
/// Campaign event kinds: NONE is 0 and the rest follow as 1 to 3.
/// </summary>
public enum Campaign_EventType
{
	NONE = 0,
	BATTLE_CHANGE,
	FIND_EPISODE,
	FIND_CHAPTER,
}
