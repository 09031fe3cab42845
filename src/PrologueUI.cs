using UnityEngine;

/// <summary>
/// The story a new account sees once before its first main screen, where the first tutorial
/// starts.
/// </summary>
public class PrologueUI : UIBase
{
	[SerializeField] UILabel lbText;

	bool mIsNext = false;

	public override void Open()
	{
		base.Open();

		mIsNext = false;
		lbText.text = MessageManager.GetMessage(399100);
	}

	public override void Event_ESC()
	{
		Click_Next();
	}

	public void Click_Next()
	{
		if (mIsNext) return;
		mIsNext = true;

		MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.PROLOGUE, true);
		MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.LOGIN);
	}
}
