using UnityEngine;

/// <summary>
/// Account tab of the options: nickname, user number, the way the account signs in (and linking
/// another), the version, and the coupon entry.
/// </summary>
public class Option_Info : MonoBehaviour
{
	[SerializeField] UILabel lbNickName = null;
	[SerializeField] UILabel lbUserIndex = null;
	[SerializeField] UILabel lbLoginType = null;
	[SerializeField] UILabel lbVersion = null;

	public void Show_UI()
	{
		NGUITools.SetActive(gameObject, true);

		lbNickName.text = MonoSingleton<UserInfo>.Instance.NickName;
		lbUserIndex.text = MonoSingleton<UserInfo>.Instance.UserIndex.ToString();
		lbVersion.text = MonoSingleton<GameSetting>.Instance.VERSION;
		Update_Type();
	}

	public void Update_Type()
	{
		lbLoginType.text = MonoSingleton<LoginManager>.Instance.GetLoginType.ToString().Substring(1);
	}

	public void OnClick_Interlock()
	{
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.InterlockUI);
	}

	public void OnClick_Coupon()
	{
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CouponUI);
	}
}
