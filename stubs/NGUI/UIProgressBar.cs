// Stand-in for NGUI's UIProgressBar: a 0-1 value shown as the fill of its foreground sprite.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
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
			mValue = Mathf.Clamp01(value);
			if (mFG != null) mFG.fillAmount = mValue;
		}
	}
}
