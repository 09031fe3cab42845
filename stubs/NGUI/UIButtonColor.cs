// Stand-in for NGUI's UIButtonColor: the colour a button's target widget shows when idle.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	/// <summary>
	/// The object whose widget is tinted; this object when not set.
	/// </summary>
	public GameObject tweenTarget;

	[System.NonSerialized] protected Color mDefaultColor;
	[System.NonSerialized] protected bool mInitDone = false;
	[System.NonSerialized] protected UIWidget mWidget;

	/// <summary>
	/// Read from the target widget on first use; setting it also tints the widget.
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

	protected virtual void OnInit ()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}
}
