/// <summary>
/// Hero sort keys numbered from 0; END is 9, and CARD_INDEX follows it at 10.
/// </summary>
public enum HeroSortType
{
	GRADE = 0,
	LEVEL,
	BIRTH,
	BREAK_LIMIT,
	NEW,
	ATK,
	DEF,
	HP,
	ATK_SPD,
	END,
	CARD_INDEX
}
