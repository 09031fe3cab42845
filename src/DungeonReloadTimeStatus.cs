/// <summary>
/// The status of a dungeon start reply (compared with the reply's int Status).
/// </summary>
public static class DungeonReloadTimeStatus
{
	public const int NORMAL = 0;
	public const int NEW_RELOAD_TIME = 1;
}
