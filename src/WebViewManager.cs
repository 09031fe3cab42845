/*
 * A singleton that hosts a single UniWebView component on a child object and tracks the type and
 * ID of the view being shown. OpenWebView records the type and ID, and then a coroutine waits one
 * frame under a UI lock, opens WebViewUI, adds the UniWebView and its callbacks on first use, and
 * loads and shows the URL. WebViewUI reads the type and ID back to choose its layout, and its area
 * widget is turned into screen insets by InsetsForScreenOreitation. LoadEventWebURL fetches the
 * event list and fills EventURLList with the events not dismissed today, and opening an event
 * removes its entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Class : WebViewManager
/// </summary>
public class WebViewManager : MonoSingleton<WebViewManager>
{
    private GameObject mWebViewChild = null;
    private UniWebView mWebView = null;
    private WebViewUI mWebViewUI = null;

    private WebViewType mWebViewType = WebViewType.eNone;
    private int mWebViewID = 0;
    /// <summary>
    /// This is the reference width that NGUI anchor offsets are scaled from when insets are
    /// computed.
    /// </summary>
    private readonly float DEFAULT_SCREEN_WIDTH = 800;

    /// <summary>
    /// Maps an event ID to its URL; it is refilled by LoadEventWebURL, and an eEvent ID is removed
    /// once that event is opened.
    /// </summary>
    public Dictionary<int, string> EventURLList = new Dictionary<int, string>();
    public WebViewType GetWebViewType { get { return mWebViewType; } }
    public int GetWebViewID { get { return mWebViewID; } }

    //===========================================================
    private void Start()
    {
        transform.parent = MonoSingleton<DontDestroy>.Instance.transform;

        // The child object is created here, so Start must have run before OpenWebView_CR reads
        // mWebViewChild.
        mWebViewChild = new GameObject();
        mWebViewChild.transform.parent = transform;
    }

    public void OpenWebView(WebViewType type, int id, string url)
    {
        // The type and ID are set before the coroutine starts because WebViewUI.Open, which runs
        // inside the coroutine, reads them.
        mWebViewID = id;
        mWebViewType = type;
        StartCoroutine(OpenWebView_CR(url));
    }

    public void CloseWebView()
    {
        mWebView.Hide();
        // This destroys the component, so the next OpenWebView_CR finds no UniWebView and adds a
        // fresh one with its callbacks.
        Destroy(mWebView);
    }

    private IEnumerator OpenWebView_CR(string url)
    {
        LogManager.Log(LogType.Log, "Show WebView : {0}", url);

        // The lock is held for one frame only and released right after the yield.
        MonoSingleton<UIManager>.Instance.Lock("WEBVIEW", false, 1.0f);
        yield return null;
        MonoSingleton<UIManager>.Instance.UnLock("WEBVIEW");

        // The UI is opened before the web view is set up, so InsetsForScreenOreitation can reach
        // mWebViewUI's area widget.
        mWebViewUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WebViewUI) as WebViewUI;

        mWebView = mWebViewChild.GetComponent<UniWebView>();
        // Handlers are subscribed only when the component is added, so an existing component is
        // reused without doubling its callbacks.
        if (mWebView == null)
        {
            mWebView = mWebViewChild.AddComponent<UniWebView>();
            mWebView.OnLoadComplete += OnLoadComplete;
            mWebView.OnWebViewShouldClose += OnWebViewShouldClose;
            mWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
            mWebView.SetShowSpinnerWhenLoading(false);
        }
        mWebView.url = url;
        mWebView.Load();
        mWebView.Show();

        // After an event is removed, it is not offered again until the next LoadEventWebURL.
        if (mWebViewType == WebViewType.eEvent)
            EventURLList.Remove(mWebViewID);
    }
		
	public IEnumerator LoadEventWebURL()
	{
		// The list is cleared first, so a failed request leaves it empty.
		EventURLList.Clear();

		string url = string.Empty;
		// In LIVE builds the list URL comes from MessageManager; in every other publish type it
		// comes from MessageDev.
		if (MonoSingleton<GameSetting>.Instance.PublishType == PublishRangeType.LIVE)
			url = MessageManager.GetMessage(MessageID.eEventView_GETURL);
		else
			url = MessageDev.get(MessageID.eEventView_GETURL);

		using (WWW www = new WWW(url))
		{
			yield return www;
			if (!www.isDone)
			{
				LogManager.Log(LogType.Error, "[WebView] Failed to get event url : timeout");
				yield break;
			}

			if (!string.IsNullOrEmpty(www.error))
			{
                LogManager.Log(LogType.Error, "[WebView] Failed to get event url : {0}", www.error);
                yield break;
            }

			// Two response shapes are accepted: a "result" array keyed by "index", or otherwise an
			// "event_url" array keyed by "id".
			string result = www.text.Trim();
			JSONObject json = JSONObject.Parse(result);
			if (json != null)
			{
				LogManager.Log(LogType.Log, "[WebView] {0}", json.ToString());

                List<int> idsList = new List<int>();
                if (json.ContainsKey("result"))
                {
                    JSONArray jArr = json.GetArray("result");
                    if (jArr != null)
                    {
                        // The yyyyMMdd date has the same format that WebViewUI.OnToggle_DontShow
                        // stores, so an event dismissed today is skipped.
                        string date = Utility.GetTime().ToString("yyyyMMdd");

                        for (int i = 0; i < jArr.Length; i++)
                        {
                            JSONObject jObj = jArr[i].Obj;
                            int index = jObj.GetInt("index");
                            // Each ID is recorded before the dismissal check, so
                            // Remove_OldWebViewData receives every ID in the response, including
                            // the skipped ones.
                            idsList.Add(index);

                            if (MonoSingleton<SaveDataManager>.Instance.IsEquals_WebView(index, date))
                                continue;

                            string eventUrl = jObj.GetString("url");
                            // An entry without a url is skipped only in the "result" shape.
                            if (eventUrl == null) continue;

                            // Dictionary.Add throws if the same index appears twice in one
                            // response.
                            EventURLList.Add(index, eventUrl);
                        }
                    }
                }
                else
                {
                    JSONArray jArr = json.GetArray("event_url");
                    if (jArr != null)
                    {
                        string date = Utility.GetTime().ToString("yyyyMMdd");

                        for (int i = 0; i < jArr.Length; i++)
                        {
                            JSONObject jObj = jArr[i].Obj;
                            int id = jObj.GetInt("id");
                            idsList.Add(id);

                            if (MonoSingleton<SaveDataManager>.Instance.IsEquals_WebView(id, date))
                                continue;

                            string eventUrl = jObj.GetString("url");
                            EventURLList.Add(id, eventUrl);
                        }
                    }
                }

				// check old cache
				MonoSingleton<SaveDataManager>.Instance.Remove_OldWebViewData(idsList);
			}
		}
	}

    //========================================================[ DELEGATE ]
    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            // After a successful load, the callback's view replaces the tracked one.
            mWebView = webView;
        }
        else
        {
            LogManager.Log(LogType.Error, "[WebView] Loading Error : {0}", errorMessage);
        }
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        // Only the tracked view is handled. Returning true lets it close, and clearing mWebView
        // makes GoBack do nothing until the next open.
        if (webView == mWebView)
        {
            mWebView = null;
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.WebViewUI, false);
            return true;
        }

        return false;
    }

    private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        UIWidget widget = mWebViewUI.GetAreaWidget();
        if (widget == null)
        {
            // The widget is null when the type is eNone, and that gives zero insets.
            return new UniWebViewEdgeInsets(0, 0, 0, 0);
        }
        else
        {
            // For example, a screen 1600 wide gives a scale of 2, and a top anchor offset of -40
            // then gives a top inset of 80. The top and right offsets are negated because they are
            // negative when inset inward, and the int casts truncate values such as 80.7 to 80.
            float scale = UniWebViewHelper.screenWidth / DEFAULT_SCREEN_WIDTH;
            float top = -widget.topAnchor.absolute * scale;
            float left = widget.leftAnchor.absolute * scale;
            float bottom = widget.bottomAnchor.absolute * scale;
            float right = -widget.rightAnchor.absolute * scale;

            return new UniWebViewEdgeInsets((int)top, (int)left, (int)bottom, (int)right);
        }
    }

    public enum WebViewType
    {
        eNone,
        eNotice,
        eEvent,
        eCafe,
        eTerms,
    }

    public void GoBack()
    {
        if (mWebView != null)
        {
            // This does nothing once mWebView has been cleared by OnWebViewShouldClose.
            mWebView.GoBack();
        }
    }
}
