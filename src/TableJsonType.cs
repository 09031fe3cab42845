/// <summary>
/// START (0) and END (7) bracket six tables numbered 1 to 6; ToString on these members returns
/// their lowercase names as written.
/// </summary>
public enum TableJsonType
{
	START = 0,
	game_info_table = 1,
	damage_operation_table = 2,
	ai_table = 3,
	image_group_table = 4,
	archive_card_table = 5,
	loading_table = 6,
	END = 7,
}
