/*
 * Login method selection screen. Open shows the guest, Google and Facebook buttons, hides Naver
 * and dev, and clears IntroUI's info text. Each button starts its own login path. Guest login runs
 * only on Android, after a phone-state permission check. Dev login swaps to DevLoginUI. ESC closes
 * the screen and shows IntroUI's touch panel again.
 */
using UnityEngine;
using System.Collections;

public class LoginUI : UIBase
{
    [SerializeField] private UIGrid         gridRoot;
    
    [SerializeField] private GameObject     goNaver;
    [SerializeField] private GameObject     goFacebook;
    [SerializeField] private GameObject     goGoogle;
    [SerializeField] private GameObject     goGuest;
    [SerializeField] private GameObject     goDev;

    public override void Open()
    {
        base.Open();
        
        NGUITools.SetActive(goGuest, true);
        
        // Naver and dev start hidden. Google and Facebook are hidden and then shown again, so both
        // end up visible.
        NGUITools.SetActive(goNaver, false);
        NGUITools.SetActive(goGoogle, false);
        NGUITools.SetActive(goFacebook, false);
        NGUITools.SetActive(goDev, false);
        
        NGUITools.SetActive(goGoogle, true);
        NGUITools.SetActive(goFacebook, true);

        // The false argument is passed on to GetUI. The info text is cleared only when an IntroUI
        // is returned.
        IntroUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.IntroUI, false) as IntroUI;

        if(ui != null)
            ui.SetInfoText = string.Empty;
    }

    public override void Event_ESC()
    {
        base.Event_ESC();

        IntroUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.IntroUI, false) as IntroUI;
        // Showing the touch panel again lets the player reopen this screen by tapping.
        ui.ShowTouchScreen = true;
    }

    public void OnClick_Naver()
    {
    }

    public void OnClick_Google()
    {
        MonoSingleton<GPGSManager>.Instance.Login();
    }

    public void OnClick_Facebook()
    {
        MonoSingleton<FBManager>.Instance.Login();
    }

    public void OnClick_Guest()
    {
        // On any platform other than Android, the guest button does nothing.
        if(Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine(GuestLogin_CR());
        }
    }

    private IEnumerator GuestLogin_CR()
    {
        //권한 체크 시작
        MonoSingleton<AndroidManager>.Instance.getPermissionStatusCheck();
        // 권한 체크가 끝날때까지 대기한다.
        while(MonoSingleton<AndroidManager>.Instance.IsRecvPermission == false)
        { 
            yield return null;
        }
        // Waits one more frame after the flag is set before the permission result is read.
        yield return null;

        // 결과별 처리
        if(!MonoSingleton<AndroidManager>.Instance.IsReadPhoneState)
        {        
            // Without the phone-state permission, an error dialog is shown and the login screen
            // stays open.
            MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_GuestLogin_Permission, null);
        }
        else
        {
            // The screen is closed before the guest login request is sent, with empty ID and
            // password.
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.LoginUI, false);
            MonoSingleton<LoginManager>.Instance.Req_Login(LoginManager.LoginType.eGuest, string.Empty, string.Empty);
        }
    }

    public void OnClick_Dev()
    {
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.LoginUI, false);
        // LoginUI is passed as the second argument when DevLoginUI is opened.
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DevLoginUI, UI_ID.LoginUI);
    }
}
