// Stands in for UniWebView (the outside web view plugin). A web view is a native window of the
// device and there is none here: this component keeps the url it is given, loads the page with a real
// request (the engine's WWW) and raises the events the page would: OnLoadComplete when the answer is
// in, a success or the request's error, InsetsForScreenOreitation on Show, and OnWebViewShouldClose
// when GoBack finds no earlier page, as the device's back key does there.
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	public string url;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	private bool mShowSpinnerWhenLoading = true;
	private bool mIsShowing;
	private WWW mLoading;
	private List<string> mHistory = new List<string>();

	public void SetShowSpinnerWhenLoading(bool show)
	{
		mShowSpinnerWhenLoading = show;
	}

	public void Load()
	{
		mHistory.Add(url);
		mLoading = new WWW(url);
	}

	public void Show()
	{
		mIsShowing = true;
		if (InsetsForScreenOreitation != null)
			insets = InsetsForScreenOreitation(this, (Screen.width < Screen.height) ? UniWebViewOrientation.Portrait : UniWebViewOrientation.LandScape);
	}

	public void Hide()
	{
		mIsShowing = false;
	}

	public void GoBack()
	{
		if (mHistory.Count < 2)
		{
			if (OnWebViewShouldClose != null && OnWebViewShouldClose(this))
				Hide();
			return;
		}

		mHistory.RemoveAt(mHistory.Count - 1);
		url = mHistory[mHistory.Count - 1];
		mLoading = new WWW(url);
	}

	void Update()
	{
		if (mLoading != null && mLoading.isDone)
		{
			string error = mLoading.error;
			mLoading = null;
			if (OnLoadComplete != null)
				OnLoadComplete(this, string.IsNullOrEmpty(error), error);
		}
	}
}
