/// <summary>
/// The player's progress on one achievement or hero challenge task.
/// </summary>
public class S_Achievement
{
	public AchievementEventType			ID;
	public AchManager.AchievementType	Type;
	public AchManager.AchievementState	State = AchManager.AchievementState.eInProcess;
	public int							Count;
	public int							NeedCount;
	public int							Day;			// hero challenge day (0: the clear-all reward)
}
