/*
 * Drives one sort-option button in an item list. SetItem stores the direction, sort type and
 * callback, parks the selection arrow under the up or down anchor, and labels the button by sort
 * type. Click_Up and Click_Down move the arrow and report to the callback whether the direction is
 * up. Reset hides the arrow without calling back.
 */
using UnityEngine;

public class Hero_Item_Sort : MonoBehaviour
{
	// private members.
	[SerializeField]
	private Transform	tfUp;
	[SerializeField]
	private Transform	tfDown;
	[SerializeField]
	private UISprite	spSelect;
	[SerializeField]
	private UILabel		lbName;

	/// <summary>
	/// Direction code: 0 means none, 1 means up, and any other value is treated as down.
	/// </summary>
	private int updownType;
	private ItemSortType sortType;
	private System.Action<bool, ItemSortType> callback_event;


	// public functions
	public void SetItem(int updown, ItemSortType _sortType, System.Action<bool, ItemSortType> callback)
	{
		updownType = updown;
		sortType = _sortType;
		callback_event = callback;

		// Nonzero shows the arrow, which is reparented to the matching anchor and flipped
		// vertically for down.
		NGUITools.SetActive(spSelect.gameObject, updown != 0);
		if (updown != 0)
		{
			spSelect.transform.parent = updown == 1 ? tfUp : tfDown;
			spSelect.flip = updown == 1 ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
			spSelect.transform.localPosition = Vector3.zero;
		}
		else
		{
			NGUITools.SetActive(spSelect.gameObject, false);
		}

		// Indexed by the ItemSortType value, so this order must match the enum, and the array
		// holds six messages.
		MessageID[] eMessgae = { MessageID.eHero_Sort_Grade, MessageID.eHero_Sort_Get, MessageID.eHero_Sort_Type,
								MessageID.eHero_Atk, MessageID.eHero_Def, MessageID.eHero_Hp };

		lbName.text = MessageManager.GetMessage(eMessgae[(int)_sortType]);
	}

	public void Reset()
	{
		// Clears the selection without invoking the callback.
		NGUITools.SetActive(spSelect.gameObject, false);
		updownType = 0;
	}

	public void Click_Up()
	{
		updownType = 1;
		NGUITools.SetActive(spSelect.gameObject, true);
		spSelect.transform.parent = tfUp;
		spSelect.flip = UIBasicSprite.Flip.Nothing;
		spSelect.transform.localPosition = Vector3.zero;

		// The callback receives true for up together with this button's sort type.
		if(callback_event != null) callback_event(updownType == 1, sortType);
	}

	public void Click_Down()
	{
		updownType = 2;
		NGUITools.SetActive(spSelect.gameObject, true);
		spSelect.transform.parent = tfDown;
		spSelect.flip = UIBasicSprite.Flip.Vertically;
		spSelect.transform.localPosition = Vector3.zero;

		// Always sends false here, since the direction was just set to 2.
		if(callback_event != null) callback_event(updownType == 1, sortType);
	}
}
