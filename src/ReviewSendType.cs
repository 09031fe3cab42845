/// <summary>
/// Five request kinds numbered 1 to 5; no member names the default 0.
/// </summary>
public enum ReviewSendType
{
	BEST = 1,
	LOAD = 2,
	DELETE = 3,
	LIKE = 4,
	WRITE = 5,
}
