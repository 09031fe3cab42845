public enum DungeonReloadTimeStatus
{
	NORMAL = 0,
	NEW_RELOAD_TIME,
}
