// Stand-in for NGUI's UIToggle: an on/off value that a touch flips.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { mIsActive = value; }
	}

	protected virtual void OnClick ()
	{
		if (enabled) value = !value;
	}
}
