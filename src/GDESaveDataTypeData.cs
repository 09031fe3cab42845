/// <summary>
/// Keys for stored settings and user state, numbered 0 to 39 with no gaps; COUNT is 40, the number
/// of keys before it, so 0 through COUNT minus 1 covers each key once.
/// </summary>
public enum SaveDataType
{
	CLEANCODE = 0,
	DEV_ID = 1,
	DEV_PW = 2,
	GUEST_ID = 3,
	BGM = 4,
	EFFECT_SOUND = 5,
	ITEM_SORT_TYPE = 6,
	ITEM_SORT_UP = 7,
	ITEM_SELECT_RATE = 8,
	ITEM_SELECT_RARE = 9,
	EMPIRE_SORT_TYPE = 10,
	EMPIRE_SORT_UP = 11,
	WEB_VEIW = 12,
	/// <summary>
	/// USER_DATA_START (13) and USER_DATA_END (34) are markers, and the twenty members between them
	/// run from 14 to 33.
	/// </summary>
	USER_DATA_START = 13,
	TERMS = 14,
	AD_AUTO_STEP = 15,
	BATTLE_AUTO = 16,
	BATTLE_SPEED = 17,
	DIFFICULTY_CAMPAIGN = 18,
	DECK = 19,
	EQUIP_ANCIENT_DIFF = 20,
	EQUIP_CREATION_DIFF = 21,
	DAILY_DIFF = 22,
	STONE_DIFF = 23,
	ABYSS_TOWER_DIFF = 24,
	ABYSS_TOWER_ENTER = 25,
	HERO_TOWER_ENTER = 26,
	EC_STORY = 27,
	EC_BOSS = 28,
	PACKAGE = 29,
	PUSH_SYSTEM = 30,
	PUSH_EMPIRECONQUEST = 31,
	PUSH_NORECV_TIME = 32,
	PROLOGUE = 33,
	USER_DATA_END = 34,
	SELECT_LANGUAGE = 35,
	VIBRATE_CAMPAGIN_END = 36,
	VIBRATE_BATTLE_END = 37,
	VIBRATE_AUTOPLAY_END = 38,
	SKIP_PRODUCE_BOSS = 39,
	COUNT = 40,
}

/// <summary>
/// Two choices, with Animation as the default value 0.
/// </summary>
public enum SwitchAnimationType
{
	Animation = 0,
	Animator = 1,
}
