// Stands in for UniWebView's UniWebViewHelper (the outside web view plugin).
using UnityEngine;

public static class UniWebViewHelper
{
	public static int screenWidth
	{
		get { return Screen.width; }
	}
}
