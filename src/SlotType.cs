/// <summary>
/// Two deck slots; MY_DECK_ABYSS is 0, so it is the default value.
/// </summary>
public enum SlotType
{
	MY_DECK_ABYSS = 0,
	ENEMY_DECK_ABYSS = 1,
}
