public enum DeckType
{
	NONE = 0,
	ATTACK,
}
