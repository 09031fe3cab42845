/// <summary>
/// What a tutorial step shows and what it waits for (see TutorialUI.SettingTutorialInfo).
/// </summary>
public enum TutorialActionType
{
	Talk = 0,
	Touch,
	Long_Touch,
	Focus,
	Popup,
	Waiting,
	EndTutorial,
}
