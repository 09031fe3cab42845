// Stand-in for NGUI's UIToggle: an on/off value that a touch flips; onChange runs on each change.
using UnityEngine;
using System.Collections.Generic;

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			EventDelegate.Execute(onChange);
		}
	}

	protected virtual void OnClick ()
	{
		if (enabled) value = !value;
	}
}
