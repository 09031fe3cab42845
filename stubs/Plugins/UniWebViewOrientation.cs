// Stands in for UniWebView's UniWebViewOrientation (the outside web view plugin).
public enum UniWebViewOrientation
{
	Portrait,
	LandScape,
}
