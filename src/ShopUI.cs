/*
 * Runs the shop screen, which shows either a normal shop view or a package view. In the normal
 * view, item widgets are built from per-category prefabs into one grid per shop type. In the
 * package view, one page per package type is created from a table of prefabs when first needed.
 * SetTab is the entry point: it stores both tab selections, requests the two special-hire
 * thumbnails from the server, then rebuilds the tab bar and the content. Widgets are cached by
 * shop_index and reused across tabs, and Create must run first because it fills the grid, tab and
 * page arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopUI : UIBase {

	[SerializeField]
	[Space(6)]
	UIGrid gridTabRoot;

	[SerializeField]
	GameObject goNewHero;

	[SerializeField]
	GameObject goNewEquip;

	[Space(6)]
	[SerializeField]
	GameObject goPackage;

	[SerializeField]
	UIGrid gridPackage;

	[SerializeField]
	UIScrollView svPackage;

	[SerializeField]
	GameObject goPackageRoot;

	[Space(6)]
	[SerializeField]
	GameObject goNormal;

	[SerializeField]
	UIScrollView svNormal;

	[SerializeField]
	GameObject[] prefShopItems;

	[SerializeField]
	GameObject prefSpecialHero;

	[SerializeField]
	GameObject prefHeroicChanceup;



	/// <summary>
	/// Cache of item widgets keyed by shop_index. Entries are only added, in AddShopItem, and that
	/// only happens after a failed lookup, so Dictionary.Add never sees a duplicate key.
	/// </summary>
	private Dictionary<int, Shop_Item> mItemList = new Dictionary<int, Shop_Item>();
	/// <summary>
	/// Widgets currently shown on the normal tab; Close and each normal rebuild stop their update
	/// callbacks.
	/// </summary>
	private List<Shop_Item> mUseItemList = new List<Shop_Item>();

	
	/// <summary>
	/// One grid per normal shop type, found at index (int)ShopType - 2.
	/// </summary>
	private UIGrid[] mNormalGridList;

	/// <summary>
	/// mTab[i] stands for ShopType i + 1, and mPackageTab[i] for PackageType i + 1.
	/// </summary>
	private UITab[] mTab;
	private UITab[] mPackageTab;
	private ShopType mCurrTab;
	private PackageType mCurrPackageTab;
	/// <summary>
	/// Package types that passed Check_ShowPackage; its order becomes the package tab display
	/// order.
	/// </summary>
	private List<PackageType> mShowPackageList = new List<PackageType>();
	/// <summary>
	/// Pages created so far, at the same index as the PackagePageTable prefabs, which is
	/// PackageType - 1.
	/// </summary>
	private GameObject[] mPackageObjs;
	

	public override void Create()
	{
		base.Create();

		// Passing true also collects inactive children, so hidden grids and tabs are included.
		mNormalGridList = svNormal.GetComponentsInChildren<UIGrid>(true);
		mTab = gridTabRoot.gameObject.GetComponentsInChildren<UITab>(true);
		mPackageTab = gridPackage.gameObject.GetComponentsInChildren<UITab>(true);

		GameObject[] prefPackages = ScTableBase<PackagePageTable>.Instance.prefPackages;
		mPackageObjs = new GameObject[prefPackages.Length];

		// Works with the numeric names that Update_Tab gives the tabs from GetNormalTabOrder.
		gridTabRoot.sorting = UIGrid.Sorting.Numeric_LowHigh;
	}

	public override void Open()
	{
		base.Open();

		(MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI, UI_ID.None)).SendMessage("SetTopUI", UI_ID.ShopUI, SendMessageOptions.DontRequireReceiver);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI, UI_ID.None);
        QuickMenuUI quick = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.ShopUI) as QuickMenuUI;
		quick.Init_UI(false, true);

		// Both content roots stay hidden until a SetTab call picks one.
		NGUITools.SetActive(goPackage, false);
		NGUITools.SetActive(goNormal, false);

		// New Hero Mark.
		int hireScrollCount = MonoSingleton<UserInfo>.Instance.GetItemCount(ItemType.eEmployScroll, 2);
		NGUITools.SetActive(goNewHero, hireScrollCount > 0);

		// New Equip Mark.
		CheckNewEquipTicket();
	}

	public override void Return()
	{
		// eNone means SetTab has not run yet, so there is nothing to restore.
		if(mCurrTab != ShopType.eNone)
			SetTab(mCurrTab, mCurrPackageTab);
	}

	public override void Close()
	{
		base.Close();

		MonoSingleton<UIManager>.Instance.DestroyUI(UI_ID.ShopGachaUI);

		for(int i = 0; i < mUseItemList.Count; ++i)
			mUseItemList[i].StopUpdateCallback();

		MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.SE_THUMBNAIL);
		MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.SE_HEROIC_THUMBNAIL);
	}

	public override void Event_ESC()
	{
		// ESC is ignored while the ten-gacha window is open, so the shop under it is not closed.
		if(MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.ShopTenGachaUI))
			return;

		base.Event_ESC();
	}

	/// <summary>
	/// When packageType is left at eNone, Update_PackageTab picks the first visible package.
	/// </summary>
	public void SetTab(ShopType type, PackageType packageType = PackageType.eNone)
	{
		mCurrTab = type;
		mCurrPackageTab = packageType;

		GetSpecialHireThumnail();

		Update_Tab();
		Update_UI();
	}

	void GetSpecialHireThumnail()
	{
		// The second request, with argument 1, is sent only from inside the first reply, so they
		// go out in order. It is sent whatever the first ErrorCode was. Both update methods ignore
		// replies unless the hero tab is current.
		GetSpecialHireThumbnailInfoPacket packet = new GetSpecialHireThumbnailInfoPacket(0);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet recvPacket)=> {
			GetSpecialHireThumbnailInfoPacket packetInfo = new GetSpecialHireThumbnailInfoPacket(recvPacket, 0);
			if(packetInfo.ErrorCode == 0)
				Update_SpecialHireInfo();
			
			GetSpecialHireThumbnailInfoPacket packet2 = new GetSpecialHireThumbnailInfoPacket(1);
			MonoSingleton<NetworkManager>.Instance.Send(packet2, (Packet recvPacket2)=> {
				GetSpecialHireThumbnailInfoPacket packetInfo2 = new GetSpecialHireThumbnailInfoPacket(recvPacket2, 1);
				
				if(packetInfo2.ErrorCode == 0)
					Update_HeroicChanceupInfo();
				
				return;
			});

			return;
		});
	}

	public void Update_SpecialHireInfo()
	{
		if(mCurrTab != ShopType.eHero)
			return;

		// Matches the item that AddShopItem built from prefSpecialHero. The as cast yields null
		// when the found item is another type.
		Shop_Item_Hero_Special item = mUseItemList.Find(x=>x.GetCurrInfo.index == 304) as Shop_Item_Hero_Special;
		
		if(item != null)
			item.SetSpecialEmploymentEvent();
	}

	public void Update_HeroicChanceupInfo()
	{
		if(mCurrTab != ShopType.eHero)
			return;
		// Tries product_index 63001 through 64000 in turn, with one Find per value, and stops at
		// the first match that is a Shop_Item_Hero_HeroicChanceup.
		for(int i = 63001; i <= 64000; ++i)
		{
			Shop_Item_Hero_HeroicChanceup item = mUseItemList.Find(x=>x.GetCurrInfo.product_index == i) as Shop_Item_Hero_HeroicChanceup;
			
			if(item != null)
			{
				item.SetSpecialEmploymentEvent();
				break;
			}
		}
	}

	

	void Update_UI()
	{
		// Package tabs are refreshed even for normal tabs, so the package selection is ready when
		// that tab is chosen.
		Update_PackageTab(true);

		if(mCurrTab == ShopType.ePackage)
			Update_PackageShop();
		else
			Update_NormalShop();
	}

	void Update_Tab()
	{
		for(int i = 0; i < mTab.Length; ++i)
		{
			int tab = i + 1;
			mTab[i].SetTab(tab, (int)mCurrTab, Click_Tab);
			mTab[i].onValidate = OnValidate_NormalTab;
			mTab[i].name = GetNormalTabOrder(tab).ToString();
			// A tab is hidden when the user's ShopList has no entry for its type.
			bool active = MonoSingleton<UserInfo>.Instance.ShopList.ContainsKey((ShopType)tab);
			NGUITools.SetActive(mTab[i].gameObject, active);
		}

		gridTabRoot.Reposition();
	}

	int GetNormalTabOrder(int tab)
	{
		ShopType type = (ShopType)tab;

		// Tabs below 3 keep their number and equip takes 3; every other tab moves up one, for
		// example 5 becomes 6, which leaves slot 3 free for equip.
		if(tab < 3)
			return tab;

		else if(type == ShopType.eEquip)
			return 3;

		else
			return tab + 1;
	}

	void Update_NormalShop()
	{
		NGUITools.SetActive(goPackage, false);
		NGUITools.SetActive(goNormal, true);
		
		// mCurrTab must be at least 2 and inside the grid count, or this index throws.
		UIGrid gridTarget = mNormalGridList[(int)mCurrTab - 2];

		for(int i = 0; i < mNormalGridList.Length; ++i)
		{
			int index = (int)mCurrTab - 2;
			bool active = i == (int)index;
			NGUITools.SetActive(mNormalGridList[i].gameObject, active);
		}

		for(int i = 0; i < mUseItemList.Count; ++i)
		{
			mUseItemList[i].StopUpdateCallback();
			NGUITools.SetActive(mUseItemList[i].gameObject, false);
		}

		mUseItemList.Clear();

		List<S_ShopItemData> shopList;
		if(MonoSingleton<UserInfo>.Instance.ShopList.TryGetValue(mCurrTab, out shopList))
		{
			for(int i = 0; i < shopList.Count; ++i)
			{
				var shopData = shopList[i];

				Shop_Item item;
				if(mItemList.TryGetValue(shopData.shop_index, out item) == false)
					item = AddShopItem(shopData, gridTarget);

				// Items missing from BoughtItemList count as 0 bought.
				int boughtCount = 0;
				if(MonoSingleton<UserInfo>.Instance.BoughtItemList.ContainsKey(shopData.shop_index))
					boughtCount = MonoSingleton<UserInfo>.Instance.BoughtItemList[shopData.shop_index];
				bool valid = item.SetShopItem(shopData, boughtCount);
				
				// SetShopItem decides visibility; only visible items are tracked in mUseItemList.
				NGUITools.SetActive(item.gameObject, valid);
				
				if(valid)
					mUseItemList.Add(item);
			}
		}

		gridTarget.sorting = UIGrid.Sorting.Numeric_LowHigh;
		gridTarget.Reposition();

		svNormal.ResetPosition();
	}

	Shop_Item AddShopItem(S_ShopItemData data, UIGrid grid)
	{
		Shop_Item item = null;
		// Hero items 304 and 315 use dedicated prefabs; all others use prefShopItems[category -
		// 2], the same offset used for the grids.
		if(data.category == ShopType.eHero && data.shop_index == 304)
		{
			item = (UIInvert.AddChild(grid.gameObject, prefSpecialHero)).GetComponent<Shop_Item>();
		}
		else if(data.category == ShopType.eHero && data.shop_index == 315)
		{
            item = (UIInvert.AddChild(grid.gameObject, prefHeroicChanceup)).GetComponent<Shop_Item>();
		}
		else
		{
			int shopIndex = (int)data.category - 2;
			
			item = (UIInvert.AddChild(grid.gameObject, prefShopItems[shopIndex])).GetComponent<Shop_Item>();
		}
		
		mItemList.Add(data.shop_index, item);

		return item;
	}

	public void ResetBuyTime(int shopIndex, int remainTime)
	{
		Shop_Item item;
		// Does nothing if the widget has not been created yet.
		if(mItemList.TryGetValue(shopIndex, out item))
			item.ResetBuyTime(remainTime);
	}

	public void Update_HaveItemCount()
	{
		// Only the mark for the current tab is rechecked, and then every visible item refreshes
		// its count.
		if(mCurrTab == ShopType.eHero)
		{
			// New Hero Mark.
			CheckNewEmployScroll();
		}
		else if(mCurrTab == ShopType.eEquip)
		{
			// New Equip Mark.
			CheckNewEquipTicket();
		}

		for(int i = 0; i < mUseItemList.Count; ++i)
			mUseItemList[i].Update_HaveItemCount();
	}


	public void CheckNewEmployScroll()
	{
		// New Hero Mark.
		int hireScrollCount = MonoSingleton<UserInfo>.Instance.GetItemCount(ItemType.eEmployScroll, 2);
		NGUITools.SetActive(goNewHero, hireScrollCount > 0);
	}

	public void CheckNewEquipTicket()
	{
		List<S_ShopItemData> shopList;
		if(MonoSingleton<UserInfo>.Instance.ShopList.TryGetValue(ShopType.eEquip, out shopList))
		{
			for(int i = 0; i < shopList.Count; ++i)
			{
				S_ShopItemData data = shopList[i];

				Shop_Item item;
				// Only items already in mItemList are checked, so equip entries whose widgets have
				// not been built do not count.
				if(mItemList.TryGetValue(data.shop_index, out item))
				{
					ShopInfo shopinfo = item.GetCurrInfo;
					ItemInfo itemInfo = ItemTable.GetItemInfo(shopinfo.price_type);
					// The mark turns on at the first item priced in an item_type 6 item for which
					// CheckItemCount is true at price_value; otherwise it is turned off below.
					if(itemInfo.item_type == 6 &&
						MonoSingleton<UserInfo>.Instance.CheckItemCount(itemInfo.index, (int)shopinfo.price_value) == true)
					{
						NGUITools.SetActive(goNewEquip, true);
						return;
					}
				}
            }
		}

		NGUITools.SetActive(goNewEquip, false);
	}
	
	public void Update_ScrollView()
	{
		// Same index rule as Update_NormalShop. The scroll keeps its position instead of
		// resetting.
		UIGrid gridTarget = mNormalGridList[(int)mCurrTab - 2];
		gridTarget.Reposition();
		svNormal.UpdatePosition();
	}

	void Check_ShowPackage(PackageType type)
	{
		// A type is added only when its table list is non-null and every package in it is a valid
		// shop item. An empty list is added.
		if(mShowPackageList.Contains(type))
			return;

		List<PackageInfo> list = PackageTable.GetPackageList(type);

		if(list != null)
		{
			int soldOutCount = 0;
			for(int i = 0; i < list.Count; ++i)
			{
				PackageInfo info = list[i];

				if(MonoSingleton<UserInfo>.Instance.IsValidShopItem(info.index) == false)
					return;

				if(info.purchase_limit_value > 0)
				{
					int buyCount = 0;
					MonoSingleton<UserInfo>.Instance.BoughtItemList.TryGetValue(info.index, out buyCount);

					// For these three types, buy counts are summed across packages. For example,
					// two packages each with limit 2 and one purchase each reach a sum of 2 at the
					// second package, so the type is hidden.
					if(type == PackageType.eMonthly || type == PackageType.eEast || type == PackageType.eWest)
					{
						soldOutCount += buyCount;
						if(soldOutCount >= info.purchase_limit_value)
							return;
					}
					else
					{
						// For other types, a package counts as sold out when its own limit is
						// reached, and the type is hidden once that count equals the list size. A
						// package with no limit never counts toward it.
						if(buyCount >= info.purchase_limit_value)
							++soldOutCount;
						if(soldOutCount >= list.Count)
							return;
					}
				}
			}

			mShowPackageList.Add(type);
		}
	}

	public void Update_PackageTab(bool isReset)
	{
		mShowPackageList.Clear();

		// Types 19 down to eBreakLimit are checked first, then eStarter up to 4, and the list
		// order fixes display order.
		for(PackageType p = PackageType.eBreakLimit; (int)p < 20; ++p)
			Check_ShowPackage(p);

		for(PackageType p = PackageType.eStarter; (int)p < 5; ++p)
			Check_ShowPackage(p);

		for(int i = 0; i < mPackageTab.Length; ++i)
		{
			PackageType type = (PackageType)i + 1;
			// The eMonthlyFee tab is always shown.
			bool active = mShowPackageList.Contains(type) || type == PackageType.eMonthlyFee;

			NGUITools.SetActive(mPackageTab[i].gameObject, active);
			mPackageTab[i].SetTab(i + 1, -1, Click_PackageTab);
		}

		// A kept selection survives only when isReset is true. Otherwise the first visible package
		// is chosen, or PackageType 4 when none is visible.
		if(mCurrPackageTab == PackageType.eNone || isReset == false)
			mCurrPackageTab = mShowPackageList.Count == 0 ? (PackageType)4 : mShowPackageList[0];

		int index = (int)mCurrPackageTab - 1;
		mPackageTab[index].IsOn = true;

		for(int i = 0; i < mShowPackageList.Count; ++i)
		{
			int index2 = (int)mShowPackageList[i] - 1;

			// Names such as "000" and "001" make the alphabetic sort follow mShowPackageList
			// order. Hidden tabs keep their old names.
			mPackageTab[index2].name = string.Format("{0:000}", i);
		}

		gridPackage.sorting = UIGrid.Sorting.Alphabetic_LowHigh;
		gridPackage.Reposition();

		if(isReset)
			svPackage.ResetPosition();
		else
			svPackage.UpdatePosition();
	}

	public void Update_PackageShop()
	{
		NGUITools.SetActive(goPackage, true);
		NGUITools.SetActive(goNormal, false);
		
		// Find Source & Deactivate All PackageShop
		for(int i = 0; i < mPackageObjs.Length; ++i)
		{
			GameObject go = mPackageObjs[i];
			if(go != null)
				NGUITools.SetActive(go, false);
		}

		if(mCurrPackageTab == PackageType.eNone)
			return;

		// The page prefab is created under goPackageRoot on first use and cached for later
		// switches.
		int index = (int)mCurrPackageTab - 1;
		GameObject goSrc = mPackageObjs[index];
		
		if(goSrc == null)
		{
			GameObject[] prefPackages = ScTableBase<PackagePageTable>.Instance.prefPackages;

			goSrc = UIInvert.AddChild(goPackageRoot, prefPackages[index]);
			mPackageObjs[index] = goSrc;
		}
		NGUITools.SetActive(goSrc, true);

		goSrc.SendMessage("SetUI", false, SendMessageOptions.DontRequireReceiver);
	}

	void Click_Tab(int tab)
	{
		if(mCurrTab == (ShopType)tab)
			return;

		// Only the previous toggle is turned off. Unlike SetTab, no tab rebuild or thumbnail
		// request happens.
		mTab[(int)mCurrTab - 1].IsOn = false;
		mCurrTab = (ShopType)tab;

		if(mCurrTab == ShopType.ePackage)
		{
			Update_PackageTab(true);
			Update_PackageShop();
		}
		else
			Update_NormalShop();
	}

	void Click_PackageTab(int tab)
	{
		if(mCurrPackageTab == (PackageType)tab)
			return;

		mPackageTab[(int)mCurrPackageTab - 1].IsOn = false;
		mCurrPackageTab = (PackageType)tab;

		Update_PackageShop();
	}

	bool OnValidate_NormalTab(int tab)
	{
		ShopType type = (ShopType)tab;
		// The mileage tab is rejected when its shop is gone: the code shows a 2-second notice,
		// hides the tab, zeroes Mileage and returns false.
		if(type == ShopType.eMileage && MonoSingleton<UserInfo>.Instance.ShopList.ContainsKey(ShopType.eMileage) == false)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_End_MileageShop, 2.0f);
			NGUITools.SetActive(mTab[tab - 1].gameObject, false);
			MonoSingleton<UserInfo>.Instance.Mileage = 0;
			return false;
		}
		return true;
	}

}
