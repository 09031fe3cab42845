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

	public override void Close()
	{
		if (tgNotShowToday.value && mType != PackageType.eNone)
			MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.PACKAGE, mType, Today);

		base.Close();
	}
}
