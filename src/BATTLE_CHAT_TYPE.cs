/// <summary>
/// Two chat sides, MY and ENEMY; MAX follows them, equal to their count, 2.
/// </summary>
public enum BATTLE_CHAT_TYPE
{
	MY = 0,
	ENEMY,
	MAX,
}
