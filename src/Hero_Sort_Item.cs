/*
 * Draws one sort-option row with a selection marker that moves between an up anchor and a down
 * anchor, and reports clicks to its owner through a callback with the sort type. Clicking up moves
 * the marker under tfUp, records DOWN and passes false. Clicking down does the reverse and passes
 * true. SetItem places the marker the same way for each stored type.
 */
using UnityEngine;
using System;

public class Hero_Sort_Item : MonoBehaviour
{
	public enum UpDownType
	{
		NONE = 0,
		UP,
		DOWN,
	}
	[SerializeField]	Transform 			tfUp = null;
	[SerializeField]	Transform 			tfDown = null;
	[SerializeField]	UISprite 			spSelect = null;
	[SerializeField]	UILabel 			lbName = null;

	UpDownType		 	mUpDownType = UpDownType.NONE;
	CardSortType 		mSortType;
	/// <summary>
	/// Called with false from Click_Up and true from Click_Down, together with this row's sort
	/// type.
	/// </summary>
	Action<bool ,CardSortType>	mCallback;


	public void SetItem(UpDownType updown, CardSortType sortType, Action<bool ,CardSortType> callback)
	{
		mUpDownType = updown;
		mSortType = sortType;
		mCallback = callback;

		switch(mUpDownType)
		{
			case UpDownType.NONE: 
				NGUITools.SetActive(spSelect.gameObject, false);
				break;

			case UpDownType.UP: 
				spSelect.transform.parent = tfDown;
				spSelect.flip = UIBasicSprite.Flip.Vertically;
				spSelect.transform.localPosition = Vector3.zero;
				NGUITools.SetActive(spSelect.gameObject, true);
				break;

			case UpDownType.DOWN:
				spSelect.transform.parent = tfUp;
				spSelect.flip = UIBasicSprite.Flip.Nothing;
				spSelect.transform.localPosition = Vector3.zero;
				NGUITools.SetActive(spSelect.gameObject, true);
				break;
		}

		// The label message ID is a fixed base plus the sort type's integer value. Example: a
		// value of 2 gives 106017.
		lbName.text = MessageManager.GetMessage((MessageID)(106015 + (int)mSortType));
	}

	/// <summary>
	/// Hides the marker and clears the direction, but keeps the sort type and callback.
	/// </summary>
	public void Reset()
	{
		NGUITools.SetActive(spSelect.gameObject, false);
		mUpDownType = UpDownType.NONE ;
	}

	public void Click_Up()
	{
		mUpDownType = UpDownType.DOWN ;
		NGUITools.SetActive(spSelect.gameObject, true);
		spSelect.transform.parent = tfUp;
		spSelect.flip = UIBasicSprite.Flip.Nothing;
		spSelect.transform.localPosition = Vector3.zero;
		if(mCallback != null)
			mCallback(false, mSortType);
	}

	public void Click_Down()
	{
		mUpDownType = UpDownType.UP ;
		NGUITools.SetActive(spSelect.gameObject, true);
		spSelect.transform.parent = tfDown;
		spSelect.flip = UIBasicSprite.Flip.Vertically;
		spSelect.transform.localPosition = Vector3.zero;
		if(mCallback != null)
			mCallback(true, mSortType);
	}
}
