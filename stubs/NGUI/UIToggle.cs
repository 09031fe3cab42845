// Stand-in for NGUI's UIToggle: an on/off value that a touch flips. Toggles of one group (a
// nonzero `group`, as the prefab sets it) are a radio group: one turned on turns the others of
// the group that are enabled off, and a grouped toggle is not turned off by itself.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	// The enabled toggles, where a toggle turned on finds the others of its group.
	static public List<UIToggle> list = new List<UIToggle>();

	public int group = 0;

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { if (group == 0 || value) Set(value); }
	}

	void OnEnable ()
	{
		list.Add(this);
	}

	void OnDisable ()
	{
		list.Remove(this);
	}

	void Set (bool state)
	{
		if (state && group != 0)
			foreach (UIToggle toggle in list)
				if (toggle != this && toggle.group == group)
					toggle.mIsActive = false;
		mIsActive = state;
	}

	protected virtual void OnClick ()
	{
		if (enabled) value = !value;
	}
}
