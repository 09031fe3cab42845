// Stand-in for NGUI's UIProgressBar: a 0-1 value shown as the fill of its foreground sprite;
// onChange runs on each change.
using UnityEngine;
using System.Collections.Generic;

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>
	/// The bar's fill; every bar of the game fills a sprite.
	/// </summary>
	[SerializeField] protected UISprite mFG;

	[SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget { get { return mFG; } }

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (mFG != null) mFG.fillAmount = val;
			EventDelegate.Execute(onChange);
		}
	}
}
