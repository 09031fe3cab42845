/*
 * Shows the ten-hero draw results. Create builds one unit under each child of tfRoot. SetUI fills
 * the units with cards and the luxury threshold, sets up the repurchase panel and plays the appear
 * sound. Each unit's opening reports to OnOpened_Callback. When all units have opened, the AllOpen
 * animator flag is set and a notice appears if slots overflowed; escape works only after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopTenGachaUI : UIBase
{
	[SerializeField] Transform tfRoot;
	[SerializeField] GameObject prefUnit;

	[SerializeField] Shop_HeroRepurchase scRepurchase;
	[SerializeField] SwitchAnimation animator;

	private int mOpenCount;
	private bool mIsAllOpenClick;
	private bool mIsSlotOverflow;

	private List<GameObject> mUnitRootList = new List<GameObject>();
	private List<ShopTenGacha_Unit> mUnitUIList = new List<ShopTenGacha_Unit>();

	public override void Event_ESC()
	{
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
			var uiUnit = unit.GetComponent<ShopTenGacha_Unit>();
			mUnitUIList.Add(uiUnit);
		}
	}

	public void SetUI(List<UserCardInfo> list, int luxury, Shop_Item shopItem, bool isSlotOverflow)
	{
		// Stops at the shorter of the unit list and the card list.
		for (int i = 0; i < mUnitUIList.Count && i < list.Count; i++)
		{
			mUnitUIList[i].SetUnit(list[i], luxury, OnOpened_Callback);
		}
		scRepurchase.SetRepurchase(shopItem);

		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_shop_get_10hero_appear);

		// Read only in OnOpened_Callback, which runs after a unit's 2-second open.
		mIsSlotOverflow = isSlotOverflow;
	}

	public void OnClick_AllOpen()
	{
		if (mIsAllOpenClick) return;
		mIsAllOpenClick = true;

		// Plays one sound for the whole group; units opened through AllOpen play none of their
		// own, unlike a single click.
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_shop_get_10hero);

		for (int i = 0; i < mUnitUIList.Count; i++)
		{
			mUnitUIList[i].AllOpen();
		}
	}

	public void OnOpened_Callback()
	{
		mOpenCount++;
		// For example, with 10 units the tenth callback sets isEnd.
		bool isEnd = mOpenCount >= mUnitUIList.Count;

		if (isEnd)
		{
			animator.SetBool("AllOpen", true);

			if (mIsSlotOverflow)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Slot, 2.0f);
			}
		}
	}
}
