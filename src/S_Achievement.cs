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
	public int							Day;			// 영웅 도전 일차 (0은 전체 클리어)
}
