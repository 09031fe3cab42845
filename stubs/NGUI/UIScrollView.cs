// Stand-in for NGUI's UIScrollView: the object that moves to scroll its children. It keeps the
// position it was placed at and goes back there on ResetPosition; no drag reaches it here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	[System.NonSerialized] Vector3 mStartPos;
	[System.NonSerialized] bool mInitDone = false;

	void Awake () { Init(); }

	void Init ()
	{
		if (mInitDone) return;
		mInitDone = true;
		mStartPos = transform.localPosition;
	}

	/// <summary>
	/// Scrolls back to the start: the first item in view and the bars at 0.
	/// </summary>
	public void ResetPosition ()
	{
		Init();
		transform.localPosition = mStartPos;
		if (horizontalScrollBar != null) horizontalScrollBar.value = 0f;
		if (verticalScrollBar != null) verticalScrollBar.value = 0f;
	}

	/// <summary>
	/// After the content changed: the view stays where it is scrolled to, as the bars show.
	/// </summary>
	public void UpdatePosition ()
	{
		Init();
	}
}
