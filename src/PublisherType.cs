/// <summary>
/// Four publishers numbered 0 to 3, so the default value is the first member, not DEFAULT (3).
/// </summary>
public enum PublisherType
{
	DRAVOVAN_KOR = 0,
	PRIVORA_GLOBAL = 1,
	SOLNERO_IRAN = 2,
	DEFAULT = 3,
}
