/*
 * Shows the player's hero cards in a recycled scrolling list and keeps the sort and filter labels
 * in step with the current sort settings. Each SlotType_* method rebuilds mShowHeroList from the
 * user's card list using its own eligibility rule. It then sorts and filters that list into
 * mSortFilterHeroList, sets the scroller's item count and refreshes the labels. The scroller calls
 * Update_SlotItem to bind each visible slot to mSortFilterHeroList[realIndex]. Create must run
 * first, because every later call uses reSlot, mSlotUIs and mSortFilterData.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hero_Slot : MonoBehaviour
{
	[SerializeField] UIRecycle reSlot = null;

	[SerializeField] UILabel lbHaveCount = null, lbMaxSlot = null;
	[SerializeField] UILabel lbSortType = null, lbFilterOnOff = null;
	[SerializeField] UISprite spUpDownArrow = null;

    //--------------------------------------------------
	// Data
    //--------------------------------------------------
	Card_Slot_Item[] mSlotUIs = null;
	/// <summary>
	/// Unsorted candidate list for the current view. Sorting and filtering always start again from
	/// here, so hidden cards can come back when the filter changes.
	/// </summary>
	readonly List<UserCardInfo> mShowHeroList = new List<UserCardInfo>();
	/// <summary>
	/// Sorted and filtered copy that the scroller indexes by realIndex. It is never longer than
	/// mShowHeroList.
	/// </summary>
	List<UserCardInfo> mSortFilterHeroList = new List<UserCardInfo>();

	SortFilter.HeroSortFilterData mSortFilterData = null;
	public SortFilter.HeroSortFilterData GetSortFilterData{ get{ return mSortFilterData; } }

    /// <summary>
    /// Set only by SlotType_AttackDeck and cleared only by Update_UI, so it stays set across later
    /// view changes until Update_UI runs again.
    /// </summary>
    bool					mIsDeckSetting = false;
	int						mCurrDeckNum = 0;
	GameObject				mCallUI = null;
	/// <summary>
	/// Set only by SetSlotType. Every SlotType_* method clears it to NONE, so a later
	/// SetSlotType(ALL) counts as a view change and resets the scroll.
	/// </summary>
	HeroSlotViewType		mCurrSlotViewType = HeroSlotViewType.NONE;

    //--------------------------------------------------
	// Init
    //--------------------------------------------------
	public void Create()
	{
		Init_SlotUI();
		Init_SortUI();
	}

    //--------------------------------------------------
	void Init_SlotUI()
	{
		reSlot.Create(Update_SlotItem);
		// The true argument also collects inactive slots, so every pooled slot item can be looked
		// up by wrapIndex and by GetHeroSlot.
		mSlotUIs = reSlot.GetComponentsInChildren<Card_Slot_Item>(true);
	}

    //--------------------------------------------------
	void Init_SortUI()
	{
		mSortFilterData = SortFilter.GetHeroSortFilterData();
		Update_SortUI();
	}

    //--------------------------------------------------
	public void Update_UI(GameObject goCall)
	{
		mIsDeckSetting = false;
		mCurrDeckNum = 0;
		mCallUI = goCall;

		// While these tutorials run, the saved sort is overwritten and saved as grade descending
		// with default filters. This keeps tutorial targets in a predictable order.
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.SetDeck, TutorialType.UpgradeHero, TutorialType.MountingEquip))
		{
			mSortFilterData = SortFilter.GetHeroSortFilterData();
			mSortFilterData.SelectType = HeroSortType.GRADE;
			mSortFilterData.SetAscending(HeroSortType.GRADE, false);
			mSortFilterData.SetDefaultFilter();

			mSortFilterData.SaveHeroSortFilterData();
		}

		else if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.EmployHero_SetDeck))
		{
			mSortFilterData = SortFilter.GetHeroSortFilterData();
			mSortFilterData.SelectType = HeroSortType.NEW;
			mSortFilterData.SetAscending(HeroSortType.NEW, false);
			mSortFilterData.SetDefaultFilter();

			mSortFilterData.SaveHeroSortFilterData();
		}

		Update_SortUI();
	}

//--------------------------------------------------
// SortFilter
//--------------------------------------------------

	void Update_SortUI()
	{
		lbSortType.text = SortFilter.GetHeroSortTypeName(mSortFilterData.SelectType);
		lbFilterOnOff.text = (mSortFilterData.IsFilterOn == true) ? MessageManager.GetMessage(MessageID.eSortFilter_FilterOn) : MessageManager.GetMessage(MessageID.eSortFilter_FilterOff);
		bool isAscending = mSortFilterData.IsAscending(mSortFilterData.SelectType);
		// An ascending sort shows the arrow unflipped, and a descending sort flips it vertically.
		spUpDownArrow.flip = (isAscending == true) ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
	}

    //--------------------------------------------------
	// 리스트 정렬했을 때 호출할 함수
	void Callback_Sort()
	{
		Update_SortUI();
		// Re-sorts only the cached candidates rather than reloading cards. The scroll then jumps
		// back to the start, because earlier positions no longer match.
		mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);
		reSlot.SetMaxCount = mSortFilterHeroList.Count;
		reSlot.ResetPosition();
	}

    //--------------------------------------------------
	// Slot 보여지는 sortFilter된 리스트
	// 원래 리스트보다 작거나 같기에 인덱스로 한번더 체크가능
	void Update_SlotItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Guards against the scroller asking for more items than the filtered list holds. Such
		// slots are left untouched.
		if(mSortFilterHeroList.Count > realIndex)
		{
			UserCardInfo info = mSortFilterHeroList[realIndex];

			Card_Slot_Item slot = mSlotUIs[wrapIndex];
			bool isUse = MonoSingleton<UserInfo>.Instance.IsUseCard(info.UniqueIndex, mCurrDeckNum);
			// In deck setting, a card that is free in the current deck still counts as used if
			// IsUseCard reports it for deck number 99.
			if(mIsDeckSetting == true && isUse == false)
			{
				//outline에서 사용하는 보조덱을 제외한다
				isUse = MonoSingleton<UserInfo>.Instance.IsUseCard(info.UniqueIndex, 99);
			}
			slot.Set_Hero(info, isUse, false);
			slot.SetCallUI = mCallUI;
			slot.SetDisable(false);

			// Lock icons appear only while HeroUI is open; elsewhere they are always cleared.
			if(MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.HeroUI) == true)
			{
				slot.IsLock = info.IsLock;

				HeroUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, true) as HeroUI;
				// On the skill and equip tabs, the slot for the card currently being edited is
				// disabled so it cannot be picked again. Every other slot was already enabled
				// above.
				if(ui.GetTabType == HeroUI.TabType.SKILL || ui.GetTabType == HeroUI.TabType.EQUIP)
				{
					if(ui.MainCard != null)
					{
						bool isDisable = info.UniqueIndex == ui.MainCard.UniqueIndex;
						slot.SetDisable(isDisable);
					}
				}
			}
			else
			{
				slot.IsLock = false;
			}
		}
	}

    //--------------------------------------------------
	// SlotType 체크 (Change Main)
	public void SetSlotType(HeroSlotViewType type)
	{
		// Example: calling SetSlotType(ALL) twice in a row gives true, then false. The second call
		// keeps the scroll position and only refreshes the items.
		bool isResetPosition = !(mCurrSlotViewType == type);

		switch(type)
		{
		// Only ALL is handled here, and any other type only records itself as the current view.
		case HeroSlotViewType.ALL:					{ SlotType_All(isResetPosition); }break;
		}

		mCurrSlotViewType = type;
	}

	//--------------------------------------------------
	// 방치
	public void SlotType_All(bool isResetPosition)
	{
		// Cleared here because SetSlotType assigns the real type after this returns.
		mCurrSlotViewType = HeroSlotViewType.NONE;

		mShowHeroList.Clear();
		mShowHeroList.AddRange(MonoSingleton<UserInfo>.Instance.CardList.Values);

		// SortFilter
		mSortFilterData = SortFilter.GetHeroSortFilterData();
		mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);

		reSlot.SetMaxCount = mSortFilterHeroList.Count;
		if(isResetPosition == true)
		{
			reSlot.ResetPosition();
		}
		else
		{
			reSlot.UpdatePosition();
		}
		Update_SortUI();
	}

	//--------------------------------------------------
	// 성장
	public void SlotType_Growth()
	{
		mCurrSlotViewType = HeroSlotViewType.NONE;

		mShowHeroList.Clear();
		foreach(UserCardInfo info in MonoSingleton<UserInfo>.Instance.CardList.Values)
		{
			if(SlotType_Growth_Condition(info))
			{
				mShowHeroList.Add(info);
			}
		}

		// SortFilter
		mSortFilterData = SortFilter.GetHeroSortFilterData();
		mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);

		reSlot.SetMaxCount = mSortFilterHeroList.Count;
		reSlot.ResetPosition();
		Update_SortUI();
	}

    //--------------------------------------------------
	public bool SlotType_Growth_Condition(UserCardInfo info)
	{
		// A card qualifies if it can still level up, or if it has a nonzero upgrade result index.
		// Example: level 30 with max_level 30 and upgrade_result_index 0 is excluded.
		bool enable = (info.Level < info.GetCardInfo.max_level || info.GetCardInfo.upgrade_result_index != 0);
		return enable;
	}

	//--------------------------------------------------
	// 인챈트
	public void SlotType_Enchant(UserCardInfo main, bool isResetPosition)
	{
		mCurrSlotViewType = HeroSlotViewType.NONE;

		mShowHeroList.Clear();
		foreach(UserCardInfo info in MonoSingleton<UserInfo>.Instance.CardList.Values)
		{
			if(SlotType_Enchant_Condition(info, main))
			{
				mShowHeroList.Add(info);
			}
		}

		// SortFilter
		mSortFilterData = SortFilter.GetHeroSortFilterData(HeroSortFilterType.HERO_SORT_GROWUP);
		mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);

		reSlot.SetMaxCount = mSortFilterHeroList.Count;
		if(isResetPosition == true)
		{
			reSlot.ResetPosition();
		}
		else
		{
			reSlot.UpdatePosition();
		}
		Update_SortUI();
	}

    //--------------------------------------------------
	public bool SlotType_Enchant_Condition(UserCardInfo info, UserCardInfo main)
	{
		// A material card must not be the main card itself, must not be in deck 0, must not be
		// locked and must not be the representative card.
		bool enable = (info.UniqueIndex != main.UniqueIndex &&
					   !MonoSingleton<UserInfo>.Instance.IsUseCard(info.UniqueIndex, 0) &&
					   !info.IsLock &&
					   !(info.UniqueIndex == MonoSingleton<UserInfo>.Instance.RepresentativeCard) );
		return enable;
	}

	//--------------------------------------------------
	// 승급
	public void SlotType_Upgrade(UserCardInfo main, bool isResetPosition)
	{
		mCurrSlotViewType = HeroSlotViewType.NONE;

		mShowHeroList.Clear();
		foreach(UserCardInfo info in MonoSingleton<UserInfo>.Instance.CardList.Values)
		{
			if(SlotType_Upgrade_Condition(info, main))
			{
				mShowHeroList.Add(info);
			}
		}

		// SortFilter
		mSortFilterData = SortFilter.GetHeroSortFilterData(HeroSortFilterType.HERO_SORT_GROWUP);
		mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);

		reSlot.SetMaxCount = mSortFilterHeroList.Count;
		if(isResetPosition == true)
		{
			reSlot.ResetPosition();
		}
		else
		{
			reSlot.UpdatePosition();
		}
		Update_SortUI();
	}

    //--------------------------------------------------
	public bool SlotType_Upgrade_Condition(UserCardInfo info, UserCardInfo main)
	{
		// Uses the same exclusions as enchant, and also requires the same grade as the main card.
		bool enable = (info.UniqueIndex != main.UniqueIndex && 
					   info.UniqueIndex != MonoSingleton<UserInfo>.Instance.RepresentativeCard &&
					   !MonoSingleton<UserInfo>.Instance.IsUseCard(info.UniqueIndex, 0) &&
					   !info.IsLock &&
					   info.GetCardInfo.grade == main.GetCardInfo.grade);
		return enable;
	}

	//--------------------------------------------------
	// 한계돌파
	public void SlotType_BreakLimit()
	{
		mCurrSlotViewType = HeroSlotViewType.NONE;

		mShowHeroList.Clear();
		foreach(UserCardInfo info in MonoSingleton<UserInfo>.Instance.CardList.Values)
		{
			if(SlotType_BreakLimit_Condition(info))
			{
				mShowHeroList.Add(info);
			}
		}

		// SortFilter
		mSortFilterData = SortFilter.GetHeroSortFilterData();
		mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);

		reSlot.SetMaxCount = mSortFilterHeroList.Count;
		reSlot.ResetPosition();

		Update_SortUI();
	}

    //--------------------------------------------------
	public bool SlotType_BreakLimit_Condition(UserCardInfo info)
	{
		// A card qualifies only at exactly its max level and with fewer than 5 break limits.
		// Example: a card with BreakLimitCount 5 is excluded.
		bool enable = (info.BreakLimitCount < 5 &&
					   info.Level == info.GetCardInfo.max_level);
		return enable;
	}

	//--------------------------------------------------
	// 한계돌파 아이템
	public void SlotType_BreakLimit_Item(UserCardInfo main, bool isResetPosition)
	{
		mCurrSlotViewType = HeroSlotViewType.NONE;

		mShowHeroList.Clear();
		foreach(UserCardInfo info in MonoSingleton<UserInfo>.Instance.CardList.Values)
		{
			if(SlotType_BreakLimit_Item_Condition(info, main))
			{
				mShowHeroList.Add(info);
			}
		}

		// SortFilter
		mSortFilterData = SortFilter.GetHeroSortFilterData(HeroSortFilterType.HERO_SORT_BREAK_LIMIT);
		mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);

		reSlot.SetMaxCount = mSortFilterHeroList.Count;
		if(isResetPosition == true)
		{
			reSlot.ResetPosition();
		}
		else
		{
			reSlot.UpdatePosition();
		}
		Update_SortUI();
	}

    //--------------------------------------------------
	public bool SlotType_BreakLimit_Item_Condition(UserCardInfo info, UserCardInfo main)
	{
		// A material must be in the main card's group and at or above its max level, with a grade
		// no higher than the main card's. It must also never have been limit-broken itself,
		// besides the usual exclusions for main, deck 0, locked and representative cards.
		bool enable = (info.GetCardInfo.group_id == main.GetCardInfo.group_id &&
					   info.UniqueIndex != main.UniqueIndex &&
					   !MonoSingleton<UserInfo>.Instance.IsUseCard(info.UniqueIndex, 0) &&
					   !info.IsLock &&
					   info.UniqueIndex != MonoSingleton<UserInfo>.Instance.RepresentativeCard &&
					   (info.Level >= info.GetCardInfo.max_level) &&
					   info.GetCardInfo.grade <= main.GetCardInfo.grade &&
					   info.BreakLimitCount == 0);
		return enable;
	}

	//--------------------------------------------------
	// 공격덱
	public void SlotType_AttackDeck(int deckNum)
	{
		mCurrSlotViewType = HeroSlotViewType.NONE;

		// Set before SlotType_All so that Update_SlotItem marks cards against this deck number.
		mIsDeckSetting = true;
		mCurrDeckNum = deckNum;
		SlotType_All(true);
	}

	//--------------------------------------------------
	// 방어덱
	public void SlotType_DefenceDeck(RegionType region)
	{
		mCurrSlotViewType = HeroSlotViewType.NONE;

		// Colosseum defence shows every card. Other regions show cards whose original region is
		// NONE or matches the region.
		if(region == RegionType.COLOSSEUM)
		{
			SlotType_All(true);
		}
		else
		{
			mShowHeroList.Clear();
			foreach(UserCardInfo info in MonoSingleton<UserInfo>.Instance.CardList.Values)
			{
				// The original region comes from CardOriginalTable through the card's
				// original_index.
				CardOriginalInfo originalInfo = CardOriginalTable.GetCardOriginalInfo(info.GetCardInfo.original_index);
				if(originalInfo.region == RegionType.NONE || originalInfo.region == region)
				{
					mShowHeroList.Add(info);
				}
			}

			// SortFilter
			mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);

			reSlot.SetMaxCount = mSortFilterHeroList.Count;
			reSlot.ResetPosition();
		}
	}

    //--------------------------------------------------
    // 카드 수 표기 함수
    //--------------------------------------------------
	public void Set_HaveCount()
	{
		int maxSlot = MonoSingleton<UserInfo>.Instance.CardSlot;
		lbMaxSlot.text = "/" + maxSlot.ToString();

		int haveCount = MonoSingleton<UserInfo>.Instance.CardList.Count;
		lbHaveCount.text = haveCount.ToString();
		// The count turns red only when owned cards exceed the slot limit. Example: 52 cards with
		// 50 slots is red, and exactly 50 uses the fixed orange colour.
		lbHaveCount.color = (haveCount > maxSlot) ? Color.red : new Color32(255, 135, 0, 255);
	}

    //--------------------------------------------------
	// 대표 세팅
	public void Update_Representive(long uid, bool isSet)
	{
		// Only slots currently bound to a card are searched, so a card scrolled out of view is
		// updated when it is bound again.
		Card_Slot_Item slot = GetHeroSlot(uid);
		if(slot != null)
		{
			slot.SetRepresentive = isSet;
		}
	}

    //--------------------------------------------------
	// 슬롯 -> UP/DOWN덱에 사용중 setting
	public void Set_UseItem(long uid, bool use)
	{
		Card_Slot_Item slot = GetHeroSlot(uid);
		if(slot != null)
		{
			slot.IsUse = use;
		}
	}

    //--------------------------------------------------
	// 잠금 설정
	public void Set_Lock(long uid, bool isLock)
	{
		Card_Slot_Item slot = GetHeroSlot(uid);
		if(slot != null)
		{
			slot.IsLock = isLock;
		}
	}

	//--------------------------------------------------
	// 카드 삭제하기
	public void Remove_Card(long uid)
	{
		// Removes the card from both lists before changing the count, so the scroller never
		// indexes a removed card.
		mShowHeroList.RemoveAll(x => x.UniqueIndex == uid);
		mSortFilterHeroList.RemoveAll(x => x.UniqueIndex == uid);
		reSlot.SetMaxCount = mSortFilterHeroList.Count;

		// The list item is deleted only if the card currently has a visible slot. Otherwise the
		// shorter lists are enough.
		Card_Slot_Item slot = GetHeroSlot(uid);
		if(slot != null)
		{
			reSlot.DeleteItem(slot.transform);
		}
	}

	//--------------------------------------------------
	// 카드 삭제하기
	public void Remove_Card(ICollection<long> uids)
	{
		mShowHeroList.RemoveAll(x => uids.Contains(x.UniqueIndex));
		mSortFilterHeroList.RemoveAll(x => uids.Contains(x.UniqueIndex));
		reSlot.SetMaxCount = mSortFilterHeroList.Count;

		// Checks every pooled slot, skipping slots with no card bound, and deletes each one bound
		// to a removed uid.
		int i = 0, count = mSlotUIs.Length;
		for(; i < count; ++i)
		{
			var card = mSlotUIs[i];
			var info = card.GetUserCardInfo;
			if(info == null)
				continue;
			long uid = info.UniqueIndex;
			if(uids.Contains(uid))
				reSlot.DeleteItem(card.transform);
		}
	}

    //--------------------------------------------------
	public void Show_Card(long uid, bool isShow)
	{
		UserCardInfo info = MonoSingleton<UserInfo>.Instance.GetCard(uid);
		if(info != null)
		{
			Show_Card(info, isShow);
		}
	}

    //--------------------------------------------------
	public void Show_Card(UserCardInfo info, bool isShow)
	{
		if(isShow == true)
		{
			if(info != null)
			{
				// The Contains check keeps a card from being added twice. After that the list is
				// re-sorted and the scroll position is kept.
				if(mShowHeroList.Contains(info) == false)
				{
					mShowHeroList.Add(info);
				}
			}

			// SortFilter
			mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortFilterHeroList);

			reSlot.SetMaxCount = mSortFilterHeroList.Count;
			reSlot.UpdatePosition();
		}
		else
		{
			// Hiding a card is the same as removing it from both lists.
			Remove_Card(info.UniqueIndex);
		}
	}

	//--------------------------------------------------
	// 현재 Slot들 정렬만
	public void UpdateSlot()
	{
		reSlot.UpdatePosition();
	}

    //--------------------------------------------------
	Card_Slot_Item GetHeroSlot(long uid)
	{
		// Returns the first pooled slot whose bound card matches uid, or null if none is bound to
		// it.
		for(int i = 0; i < mSlotUIs.Length; ++i)
		{
			Card_Slot_Item slot = mSlotUIs[i];
			if(slot.IsEqual(uid) == true)
			{
				return slot;
			}
		}
		return null;
	}

    //--------------------------------------------------
	// 정렬/필터
    //--------------------------------------------------
	public void Click_Sort()
	{
		HeroSortFilterUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroSortFilterUI) as HeroSortFilterUI;
		// Hands over the live settings object together with Callback_Sort, which re-reads
		// mSortFilterData to redraw the labels and re-sort the list.
		ui.SetUI(mSortFilterData, Callback_Sort);
	}

    //--------------------------------------------------
    // 이벤트
    //--------------------------------------------------
	public void Click_SlotAdd()
	{
		// Adding slots is ignored during any tutorial.
		if(MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying == true)
		{
			return;
		}

		// When CSB has reached MaxAddSlot, a two-second notice is shown instead of the dialog.
		if(MonoSingleton<UserInfo>.Instance.CSB >= MonoSingleton<UserInfo>.Instance.MaxAddSlot)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_Max_Hero_Slot, 2.0f);
			return;
		}

		CardSlotDialogUI msgBox = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardSlotDialogUI) as CardSlotDialogUI;
		if(msgBox != null)
		{
			msgBox.SetUI(CardSlotDialogUI.UI_Type.CARD_SLOT);
		}
	}
}
