/// <summary>
/// The slots of a deck.
/// </summary>
public enum CardPosition
{
	CARD_1 = 0,
	CARD_2,
	CARD_3,
	CARD_4,
	CARD_5,
	CARD_MAX,
}
