/// <summary>
/// Card categories with explicit codes; values 4 and 5 have no member.
/// </summary>
public enum CardCategory
{
    HERO         		= 1,
	UNHERO              = 2,
    PHANTOM_BEAST		= 3,
	EQ_BOSS				= 6,
};
