/// <summary>
/// Battle modes numbered implicitly from NONE = 0, so CAMPAIGN is 1 and HERO_TOWER is 7.
/// </summary>
public enum BattleType
{
    NONE = 0,
    CAMPAIGN,
	SPECIAL_CAMPAIGN,
    DUNGEON,
    WORLD_CONQUEST,
	EMPIRE_CONQUEST,
	ABYSS_TOWER,
	HERO_TOWER,
};
