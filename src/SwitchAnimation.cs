using UnityEngine;

/// <summary>
/// Plays a state through whichever of Animation or Animator the object is set up with (animType).
/// </summary>
public class SwitchAnimation : MonoBehaviour
{
	[SerializeField] SwitchAnimationType animType = SwitchAnimationType.Animation;

	public bool isPlaying
	{
		get
		{
			if (animType == SwitchAnimationType.Animator)
				return GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
			return GetComponent<Animation>().isPlaying;
		}
	}

	public void Play(string name, float normalizedTime = 0f)
	{
		if (animType == SwitchAnimationType.Animator)
			GetComponent<Animator>().Play(name, -1, normalizedTime);
		else
			GetComponent<Animation>().Play(name);
	}

	public void SetBool(string name, bool value)
	{
		if (animType == SwitchAnimationType.Animator)
			GetComponent<Animator>().SetBool(name, value);
	}
}
