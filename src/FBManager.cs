/*
 * Signs in with Facebook and passes the returned id and token to LoginManager. That is an account
 * link request when IsInterlock is set; otherwise the login UI is closed and a normal login is
 * sent.
 */
using UnityEngine;

/// <summary>
/// Facebook sign-in for the Facebook login (or account link).
/// </summary>
public class FBManager : MonoSingleton<FBManager>
{
    void Awake()
    {
        // Kept under the DontDestroy root with the other persistent managers.
        transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
    }

    public void Login()
    {
        SignIn.Login(SignIn.Provider.Facebook, (success, id, token) => {
            if (!success)
                return;
            LoginManager login = MonoSingleton<LoginManager>.Instance;
            // The flag is cleared before the request, so a later sign-in takes the normal login
            // path.
            if (login.IsInterlock) {
                login.IsInterlock = false;
                login.Req_Interlock(LoginManager.LoginType.eFacebook, id, token);
                login.IsForce = false;
            }
            else {
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.LoginUI, false);
                login.Req_Login(LoginManager.LoginType.eFacebook, id, token);
            }
        });
    }
}
