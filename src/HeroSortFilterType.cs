/// <summary>
/// Hero sort contexts numbered from zero in declared order, from base sorting to world conquest.
/// </summary>
public enum HeroSortFilterType
{
	HERO_SORT_BASE = 0,
	HERO_SORT_GROWUP,
	HERO_SORT_BREAK_LIMIT,

	HERO_SORT_EMPIRE_CONQUEST,
	HERO_SORT_ABYSS_TOWER,
	HERO_SORT_HERO_TOWER,

	HERO_SORT_WORLD_CONQUEST, // 만랩 꼬시기
};
