/*
 * Login screen for the dev login type: Open pre-fills the ID and password inputs from saved data.
 * Click_Login saves both values back and then requests a dev login through LoginManager.
 */
using UnityEngine;

public class DevLoginUI : UIBase
{
    [SerializeField] private UIInput    inputID;
    [SerializeField] private UIInput    inputPW;

    public override void Open()
    {
        base.Open();
        
        // The saved values default to empty when nothing is stored, so the first open shows blank
        // inputs.
        inputID.value       = MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.DEV_ID, string.Empty);
        inputPW.value       = MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.DEV_PW, string.Empty);
    }

    public void Click_Login()
    {
        string id = inputID.value;
        string pw = inputPW.value;

        // If either field is empty, nothing is saved and no login request is sent.
        if(string.IsNullOrEmpty(id) || string.IsNullOrEmpty(pw))
        {
            return;
        }

        MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.DEV_ID, inputID.value);
        MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.DEV_PW, inputPW.value);

        MonoSingleton<LoginManager>.Instance.Req_Login(LoginManager.LoginType.eDev, id, pw);
    }
}
