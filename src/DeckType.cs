/// <summary>
/// Kind of deck a player sets up: ATTACK is 0 and DEFENCE is 1.
/// </summary>
public enum DeckType
{
	ATTACK = 0,
	DEFENCE,
}
