/*
 * An account-linking dialog. Create leaves only the Google and Facebook buttons visible. Each
 * handler marks the login as an interlock on LoginManager, starts that provider's login and closes
 * the dialog.
 */
using UnityEngine;

public class InterlockUI : UIBase
{
	#region SerializeField

	[SerializeField] GameObject goNaver;
	[SerializeField] GameObject goFacebook;
	[SerializeField] GameObject goGoogle;

	#endregion

	public override void Create()
	{
		base.Create();

		// All three buttons are cleared first, then Google and Facebook are switched back on, so
		// the Naver button stays hidden.
		NGUITools.SetActive(goNaver, false);
		NGUITools.SetActive(goGoogle, false);
		NGUITools.SetActive(goFacebook, false);

		NGUITools.SetActive(goGoogle, true);
		NGUITools.SetActive(goFacebook, true);
	}

	public void OnClick_Google()
	{
		MonoSingleton<LoginManager>.Instance.IsInterlock = true;
		MonoSingleton<GPGSManager>.Instance.Login();
		Event_ESC();
	}
	
	public void OnClick_Naver()
	{
	}
	
	public void OnClick_Facebook()
	{
		MonoSingleton<LoginManager>.Instance.IsInterlock = true;
		MonoSingleton<FBManager>.Instance.Login();
		Event_ESC();
	}
}
