/// <summary>
/// Why the server sent a gift (the reward reply's event type).
/// </summary>
public enum GiftEvent
{
	Attend = 1,
	AttendTBA,
	WorldConquest,
	ArenaReward,
	Achievement,
	Coupon,
	LevelReward,
	Package,
	FirstShopBonus,
	RealTimeEvent,
	MaintenanceCompensation,
	GM_1 = 998,
	GM_2 = 999,
}
