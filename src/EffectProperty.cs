using UnityEngine;

/// <summary>
/// Root of a particle effect object. Effects have no art here, so playing one only shows the object
/// until it is hidden.
/// </summary>
public class EffectProperty : MonoBehaviour
{
	private bool mIsPlaying = false;

	public bool IsPlaying { get { return mIsPlaying; } }

	public void Play()
	{
		CancelInvoke("HideNow");
		NGUITools.SetActive(gameObject, true);
		mIsPlaying = true;
	}

	/// <summary>
	/// Hides the effect after the given time; 0 hides it at once.
	/// </summary>
	public void Hide(float time = 0f)
	{
		if (time > 0f)
		{
			Invoke("HideNow", time);
			return;
		}
		HideNow();
	}

	private void HideNow()
	{
		mIsPlaying = false;
		NGUITools.SetActive(gameObject, false);
	}
}
