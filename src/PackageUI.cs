using UnityEngine;

/// <summary>
/// Popup offering one package: its page from PackagePageTable, with a "not today" check that keeps
/// the offer from opening again on the same day.
/// </summary>
public class PackageUI : UIBase
{
	[SerializeField] GameObject goPackageRoot = null;
	[SerializeField] UIToggle tgNotShowToday = null;

	PackageType mType = PackageType.eNone;
	GameObject mPage;

	static string Today { get { return Utility.GetTime().ToString("yyyyMMdd"); } }

	public static bool IsNotShowToday(PackageType type)
	{
		return MonoSingleton<SaveDataManager>.Instance.IsEquals_UserData(SaveDataType.PACKAGE, type, Today);
	}

	public void ShowPackage(PackageType type)
	{
		mType = type;
		tgNotShowToday.value = false;

		if (mPage != null)
			NGUITools.Destroy(mPage);

		// Pages are indexed by PackageType minus 1, as in the shop.
		GameObject[] prefPackages = ScTableBase<PackagePageTable>.Instance.prefPackages;
		mPage = UIInvert.AddChild(goPackageRoot, prefPackages[(int)type - 1]);
		mPage.SendMessage("SetUI", true, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary> Closed, the main screen's chain of pop-ups goes on after this package's type. </summary>
	public override void Event_ESC()
	{
		base.Event_ESC();

		MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
		if (mainUI != null)
			mainUI.Check_ForceOpen(MainUI.ForceOpen.ePackage, mType);
	}

	public override void Close()
	{
		if (tgNotShowToday.value && mType != PackageType.eNone)
			MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.PACKAGE, mType, Today);

		base.Close();
	}
}
