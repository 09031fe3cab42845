/// <summary>
/// Item index codes grouped by thousands: GOLD through MILEAGE sit in the 1000s, stones in the
/// 3000s, relics in the 4000s, scrolls in the 5000s, soulstones in the 6000s, equip tickets in the
/// 7000s and event items from 9901. Scroll codes subgroup by tens, such as 5011 to 5014 and 5021 to
/// 5022. Some names are aliases sharing one value: FRIENDSHIP_POINT equals FP (1003), POINT equals
/// VIP_POINT (1011), and CHRISTMAS_L equals CHRISTMAS_A (9912). Because aliases share a value,
/// converting 1003 to a name can give either name, so compare values rather than ToString text.
/// </summary>
public enum ItemIndexType
{
	NONE							= 0,
	GOLD							= 1001,
	DIAMOND							= 1002,
	FP								= 1003,
	FRIENDSHIP_POINT				= FP,
	HONOR							= 1004,
	ENERGY							= 1005,
	KEY								= 1006,
	SWORD							= 1007,
	SKIP_TICKET						= 1008,
	EXP								= 1009,
	AUTO_TICKET						= 1010,
    VIP_POINT                       = 1011,
    POINT                           = VIP_POINT,
    EC_TICKET                       = 1012,
    MILEAGE                         = 1013,
    BLUE_STONE = 3001,
    WHITE_STONE = 3002,
    RED_STONE = 3003,
    BLACK_STONE = 3004,
    RELICS_FIRE = 4001,
	RELICS_WATER					= 4002,
	RELICS_WIND						= 4003,
	RELICS_EARTH					= 4004,
	NORMAL_SCROLL					= 5001,
	LUXURY_SCROLL					= 5002,
	SPECIAL_SCROLL					= 5003,
	PREMIUM_SCROLL					= 5004,
	INFANTRY_SCROLL					= 5011,
	CAVALRY_SCROLL					= 5012,
	ARCHER_SCROLL					= 5013,
	ARTILLERYMAN_SCROLL				= 5014,
	SILVER_SCROLL					= 5021,
	GOLD_SCROLL						= 5022,
	EAST_SCROLL						= 5031,
	WEST_SCROLL						= 5032,
	CHANCEUP_ROLAND_SCROLL			= 5101,
	SOULSTONE_LOW					= 6001,
	SOULSTONE_MIDDLE				= 6002,
	SOULSTONE_HIGH					= 6003,
	EQUIP_TICKET_3					= 7001,
	EQUIP_TICKET_4					= 7002,
	EQUIp_TICKET_5					= 7003,
    SONGPYEON			            = 9901,
	LUCKY_BOX						= 9902,
	CHRISTMAS_M					 	= 9903,
	CHRISTMAS_E					 	= 9904,
	CHRISTMAS_R					 	= 9905,
	CHRISTMAS_Y					 	= 9906,
	CHRISTMAS_C					 	= 9907,
	CHRISTMAS_H					 	= 9908,
	CHRISTMAS_I					 	= 9909,
	CHRISTMAS_S					 	= 9910,
	CHRISTMAS_T					 	= 9911,
	CHRISTMAS_A					 	= 9912,
	CHRISTMAS_L						= CHRISTMAS_A,
	CHRISTMAS_BOX					= 9913,
};
