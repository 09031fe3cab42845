/// <summary>
/// Four ranges numbered 0 to 3; NONE is the default value.
/// </summary>
public enum PublishRangeType
{
	NONE = 0,
	INNER = 1,
	OUTTER = 2,
	LIVE = 3,
}
