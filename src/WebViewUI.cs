/*
 * The screen frame around the native web view. Open chooses a full-screen layout with a title
 * (notice, cafe) or a popup layout (event, terms) from WebViewManager's current type, and the
 * event popup also offers a daily don't-show button. GetAreaWidget gives the manager the widget
 * whose anchors define the web view's insets, so it must return the area of the layout that Open
 * activated. Close reports notice and event closings back to MainUI.
 */
using UnityEngine;

/// <summary>
/// Class : WebViewUI
/// </summary>
public class WebViewUI : UIBase
{
    [SerializeField] private GameObject goFullView;
    [SerializeField] private UIWidget widgetFullArea;
    [SerializeField] private UILabel lbTitle;

    [SerializeField] private GameObject goPopup;
    [SerializeField] private UIWidget widgetPopupArea;
    [SerializeField] private GameObject goDailyDontShow;

    //=========================================================================
    public override void Open()
    {
        base.Open();

        // For eNone no case matches, and all objects keep their previous active state.
        switch (MonoSingleton<WebViewManager>.Instance.GetWebViewType)
        {
            case WebViewManager.WebViewType.eNotice:
                NGUITools.SetActive(goDailyDontShow, false);
                NGUITools.SetActive(goFullView, true);
                NGUITools.SetActive(goPopup, false);
                lbTitle.text = MessageManager.GetMessage(MessageID.eWebView_Notice_Title);
                break;
            case WebViewManager.WebViewType.eCafe:
                NGUITools.SetActive(goDailyDontShow, false);
                NGUITools.SetActive(goFullView, true);
                NGUITools.SetActive(goPopup, false);
                lbTitle.text = MessageManager.GetMessage(MessageID.eOption_Cafe);
                break;
            case WebViewManager.WebViewType.eEvent:
                // Only the event popup shows the daily don't-show control, because its ID is what
                // OnToggle_DontShow stores.
                NGUITools.SetActive(goDailyDontShow, true);
                NGUITools.SetActive(goFullView, false);
                NGUITools.SetActive(goPopup, true);
                break;
            case WebViewManager.WebViewType.eTerms:
                NGUITools.SetActive(goDailyDontShow, false);
                NGUITools.SetActive(goFullView, false);
                NGUITools.SetActive(goPopup, true);
                break;
        }
    }

    public override void Close()
    {
        base.Close();

        MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        // MainUI is notified only when it exists, and only for notice and event types; cafe and
        // terms closings report nothing.
        if (mainUI != null)
        {
            switch (MonoSingleton<WebViewManager>.Instance.GetWebViewType)
            {
            case WebViewManager.WebViewType.eNotice:
                mainUI.Check_ForceOpen(MainUI.ForceOpen.eNotice);
                break;
            case WebViewManager.WebViewType.eEvent:
                mainUI.Check_ForceOpen(MainUI.ForceOpen.eEventView);
                break;
            }
        }
    }

    public UIWidget GetAreaWidget()
    {
        switch (MonoSingleton<WebViewManager>.Instance.GetWebViewType)
        {
            case WebViewManager.WebViewType.eNotice:
            case WebViewManager.WebViewType.eCafe:
                return widgetFullArea;
            case WebViewManager.WebViewType.eEvent:
            case WebViewManager.WebViewType.eTerms:
                return widgetPopupArea;
        }

        // eNone or any type without a case returns null, which makes the manager use zero insets.
        return null;
    }

    public void OnToggle_DontShow()
    {
        // This stores today's yyyyMMdd date under the current view ID, which LoadEventWebURL
        // checks with the same format, so the event is skipped until the date changes. The view
        // then closes as on ESC.
        MonoSingleton<SaveDataManager>.Instance.SetWebViewData(MonoSingleton<WebViewManager>.Instance.GetWebViewID, Utility.GetTime().ToString("yyyyMMdd"));
        OnClick_ESC();
    }

    public void OnClick_Back()
    {
        MonoSingleton<WebViewManager>.Instance.GoBack();
    }

    public void OnClick_ESC()
    {
        // The native view is hidden and destroyed before the frame UI is closed.
        MonoSingleton<WebViewManager>.Instance.CloseWebView();
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.WebViewUI);
    }
}
