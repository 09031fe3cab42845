using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drop-down of enum entries with their texts: Curr is the chosen entry, and a touch moves to the
/// next entry and reports it through OnChange.
/// </summary>
public class UIDropDown : MonoBehaviour
{
	[SerializeField] UILabel lbCurr = null;

	public Action<Enum> OnChange;

	List<Enum> mKeys = new List<Enum>();
	Dictionary<Enum, string> mMenu = new Dictionary<Enum, string>();
	Enum mCurr;

	public void Init(Dictionary<Enum, string> menu, Enum select)
	{
		mMenu = menu;
		mKeys = new List<Enum>(menu.Keys);
		Curr = select;
	}

	public Enum Curr
	{
		get { return mCurr; }
		set
		{
			mCurr = value;
			string text;
			lbCurr.text = (value != null && mMenu.TryGetValue(value, out text)) ? text : string.Empty;
		}
	}

	void OnClick()
	{
		if (mKeys.Count == 0) return;

		Curr = mKeys[(mKeys.IndexOf(mCurr) + 1) % mKeys.Count];
		if (OnChange != null) OnChange(mCurr);
	}
}
