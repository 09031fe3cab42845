/// <summary>
/// NONE (0) and END (5) bracket the four colours, numbered 1 to 4.
/// </summary>
public enum StoneDungeonType
{
	NONE = 0,
	RED = 1,
	BLUE = 2,
	BLACK = 3,
	WHITE = 4,
	END = 5,
}
