/*
 * Shows the ten-equipment draw results. Create instantiates one unit prefab under each child of
 * tfRoot. SetUI fills the units in order from the drawn list and sets up the repurchase panel.
 * Each unit reports its opening through OnOpened_Callback; once the count reaches the number of
 * units, the AllOpen animator bool is set and escape is allowed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopTenGachaEquipmentUI : UIBase
{
	[SerializeField] Transform tfRoot;
	[SerializeField] GameObject prefUnit;

	[SerializeField] Shop_EquipRepurchase scRepurchase;
	[SerializeField] SwitchAnimation animator;

	private int mOpenCount;
	private bool mIsAllOpenClick;

	private List<GameObject> mUnitRootList = new List<GameObject>();
	private List<ShopTenGachaEquipment_Unit> mUnitUIList = new List<ShopTenGachaEquipment_Unit>();

	public override void Event_ESC()
	{
		// Escape is ignored until every unit has reported that it opened.
		if (mOpenCount < mUnitUIList.Count) return;
		base.Event_ESC();
	}

	public override void Create()
	{
		base.Create();

		for (int i = 0; i < tfRoot.childCount; i++)
		{
			Transform tf = tfRoot.GetChild(i);
			if (tf != null) mUnitRootList.Add(tf.gameObject);
		}

		for (int i = 0; i < mUnitRootList.Count; i++)
		{
			GameObject unit = UIInvert.AddChild(mUnitRootList[i], prefUnit);
			var uiUnit = unit.GetComponent<ShopTenGachaEquipment_Unit>();
			mUnitUIList.Add(uiUnit);
		}
	}

	public void SetUI(List<S_EquipInfo> list, Shop_Item shopItem)
	{
		// Stops at the shorter of the unit list and the result list.
		for (int i = 0; i < mUnitUIList.Count && i < list.Count; i++)
		{
			mUnitUIList[i].SetUnit(list[i], OnOpened_Callback);
		}
		scRepurchase.SetRepurchase(shopItem);
	}

	public void OnClick_AllOpen()
	{
		// Only the first all-open click acts, and units that are already open ignore AllOpen.
		if (mIsAllOpenClick) return;
		mIsAllOpenClick = true;

		for (int i = 0; i < mUnitUIList.Count; i++)
		{
			mUnitUIList[i].AllOpen();
		}
	}

	public void OnOpened_Callback()
	{
		mOpenCount++;
		if (mOpenCount >= mUnitUIList.Count)
		{
			animator.SetBool("AllOpen", true);
		}
	}
}
