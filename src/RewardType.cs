/// <summary>
/// Reward kinds of the event and tower tables, in the order of S_GiftInfo.GiftType.
/// </summary>
public enum RewardType
{
	NONE = 0,
	ITEM,
	HERO,
	EQUIP,
	BUFF,
	PACKAGE,
	RANDOM_BOX,
	ITEM_SET,
}
