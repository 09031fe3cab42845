// Stand-in for NGUI's UIButtonColor: the colour a button's widget shows when idle.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	[System.NonSerialized] protected Color mDefaultColor;
	[System.NonSerialized] protected bool mInitDone = false;
	[System.NonSerialized] protected UIWidget mWidget;

	/// <summary>
	/// Read from the button's widget on first use; setting it also tints the widget.
	/// </summary>
	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			if (mWidget != null) mWidget.color = value;
		}
	}

	protected void OnInit ()
	{
		mInitDone = true;
		UIWidget[] widgets = GetComponents<UIWidget>();
		mWidget = widgets.Length > 0 ? widgets[0] : null;
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}
}
