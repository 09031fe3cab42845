/// <summary>
/// NONE is 0 and the default; COLOSSEUM (3) follows EAST and WEST.
/// </summary>
public enum RegionType
{
	NONE = 0,
	EAST = 1,
	WEST = 2,
	COLOSSEUM = 3,
}
