/*
 * Terms agreement screen. The two buttons open the privacy policy and service terms in a web view.
 * The URLs come from MessageManager in live builds and from MessageDev otherwise. When both
 * checkboxes are ticked, the agreement is saved, the screen closes and the callback runs. ESC is
 * blocked, so agreeing is the way out.
 */
using UnityEngine;

public class TermsUI : UIBase
{
    [SerializeField] private UICheckBox checkPrivate;
    [SerializeField] private UICheckBox checkService;
    
    private System.Action mCallback;

    public System.Action SetCallback { set { mCallback = value; } }
    
    public override void Event_ESC()
    {
        // 차단
    }

    public void OnClick_Private()
    {
        string url = string.Empty;
        // Live builds take the URL from MessageManager and all other publish types from
        // MessageDev. OnClick_Service follows the same rule.
        if(MonoSingleton<GameSetting>.Instance.PublishType == PublishRangeType.LIVE)
            url = MessageManager.GetMessage(MessageID.ePrivacy_Policy_URL);
        else
            url = MessageDev.get(MessageID.ePrivacy_Policy_URL);
        
        MonoSingleton<WebViewManager>.Instance.OpenWebView(WebViewManager.WebViewType.eTerms, 0, url);
    }

    public void OnClick_Service()
    {
        string url = string.Empty;
        if(MonoSingleton<GameSetting>.Instance.PublishType == PublishRangeType.LIVE)
            url = MessageManager.GetMessage(MessageID.eService_Terms_URL);
        else
            url = MessageDev.get(MessageID.eService_Terms_URL);
        
        MonoSingleton<WebViewManager>.Instance.OpenWebView(WebViewManager.WebViewType.eTerms, 0, url);
    }

    public void OnToggle_Event()
    {
        // 필수 항목 동의
        if(checkPrivate.value && checkService.value)
        {
            MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.TERMS, true);
            // The agreement is saved before the screen closes and the callback runs.
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TermsUI);

            if(mCallback != null)
                mCallback();
        }
    }
}
