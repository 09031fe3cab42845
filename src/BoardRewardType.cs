/// <summary>
/// Reward kinds of a bingo board line.
/// </summary>
public enum BoardRewardType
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
