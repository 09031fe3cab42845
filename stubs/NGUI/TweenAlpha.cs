// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's widget or panel.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>
	/// A stopped tween leaves the alpha at zero.
	/// </summary>
	public bool zeroStop = false;

	UIRect mRect;

	UIRect cachedRect
	{
		get
		{
			// Only a widget or panel already there is tweened; none is added for the asking.
			if (mRect == null)
			{
				UIRect[] rects = GetComponentsInChildren<UIRect>(true);
				if (rects.Length > 0) mRect = rects[0];
			}
			return mRect;
		}
	}

	public float value
	{
		get { return cachedRect != null ? cachedRect.alpha : 1f; }
		set { if (cachedRect != null) cachedRect.alpha = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	void OnDisable ()
	{
		if (zeroStop) value = 0f;
	}

	static public TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
