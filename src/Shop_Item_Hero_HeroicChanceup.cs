/*
 * Drives one shop entry for a hire that can be bought as a single hire or as a ten-hire.
 * SetDetailInfo draws the owned currency and the description. CheckTenHireCost records in
 * mHasTenHireCost whether ten times the price can be paid, and SetSpecialEmploymentEvent draws the
 * featured-hero panel and starts the SE_HEROIC_THUMBNAIL countdown. OnClick_SpecialEvent reads
 * mHasTenHireCost to offer a ten-or-one dialog or go straight to a single purchase. The chosen
 * mode is stored in mIsSetBuy, which scales the price in CheckHaveItem and picks the prompt in
 * GetPurchaseMsg. After a purchase, PurchaseEnd refreshes the shop and hides the entry when index
 * 315 has run out of its second price item.
 */
using UnityEngine;
using System;

public class Shop_Item_Hero_HeroicChanceup : Shop_Item
{
#pragma warning disable 649
	[SerializeField] private UILabel		lbExplain;					// 설명

	[SerializeField] private UISprite		spHaveGoodsIcon;			// 보유 재화 아이콘
	[SerializeField] private UILabel		lbHaveGoodsValue;			// 보유 재화 값

	[SerializeField] private UILabel		lbRemainTime;				// 남은 시간

	[SerializeField] private GameObject		goNoEvent;					// 이벤트 정보가 등록되어 있지 않을때 활성화하는 객체
	[SerializeField] private GameObject		goEvent;					// 이벤트 정보가 등록되어 있을때 활성화하는 객체

	[SerializeField] private UITexture		texEventHero;				// 대표 영웅 - 영웅 이미지
	[SerializeField] private UISprite		spEventHeroStar;			// 대표 영웅 - 성급 별
	[SerializeField] private UILabel		lbHeroName;					// 대표 영웅 - 영웅 이름

	[SerializeField] private UISprite		spHaveGoodsIcon2;			// 보유 재화 아이콘
	[SerializeField] private UILabel		lbHaveGoodsValue2;			// 보유 재화 값
#pragma warning restore 649
	// private
	private bool mHasTenHireCost;

	/// <summary>
	/// The base checks must pass first; after that, only entry index 315 can still fail, through
	/// IsHaveEmployScroll.
	/// </summary>
	protected override bool CheckValidate()
	{
		if(base.CheckValidate() == false) return false;

		// 스페셜 고용인 CH3000이 '0개' 인 경우에는
		// Shop을 열었다가 재오픈시에 구입버튼을 비활성화로 만든다.
		return IsHaveEmployScroll();
	}

	bool IsHaveEmployScroll()
	{
		// Only index 315 depends on holding at least one of its second price item (price_type2);
		// every other index returns true.
		if(mCurrInfo.index == 315)
		{
			int t_FindItemCount = MonoSingleton<UserInfo>.Instance.GetItemCount(mCurrInfo.price_type2);
			return (t_FindItemCount > 0);
		}
		else
		{
			
			return true;
		}
	}

	protected override void SetDetailInfo()
	{
		base.SetDetailInfo();

		SetBuyExtraCost(lbHaveGoodsValue, spHaveGoodsIcon);			// 보유 재화 설정
		SetExplain(lbExplain);										// 설명 설정

		// Runs before SetSpecialEmploymentEvent. That method ends in Update_HaveItemCount, which
		// re-runs this check when no event hero is set.
		CheckTenHireCost();
		SetSpecialEmploymentEvent();								// 특별 고용 이벤트 설정
	}

	/// <summary>
	/// Starts true, and each failed check clears it. A price type of 0 means that currency is not
	/// charged and is skipped. For example, price_value 300 means 3000 must be held.
	/// </summary>
	void CheckTenHireCost()
	{
		mHasTenHireCost = true;

		int t_Price					= (int)mCurrInfo.price_value * 10;	
		int t_Price2				= mCurrInfo.price_value2 * 10;	

		if (mCurrInfo.price_type != 0)
			if (MonoSingleton<UserInfo>.Instance.CheckItemCount(mCurrInfo.price_type, t_Price) == false)
				mHasTenHireCost = false;							// 물건 가격1 충분한지 조사

		if (mCurrInfo.price_type2 != 0)
			if (MonoSingleton<UserInfo>.Instance.CheckItemCount(mCurrInfo.price_type2, t_Price2) == false)
				mHasTenHireCost = false;							// 물건 가격2 충분한지 조사
	}

	public override void Update_HaveItemCount()
	{
		// The event panel has its own widgets (the "2" label and icon), so the branch follows the
		// same HeroIndex > 0 test that picks goEvent or goNoEvent.
		bool t_IsSpecialEmployment	= MonoSingleton<UserInfo>.Instance.SE_HEROIC_Info.HeroIndex > 0;

		if(t_IsSpecialEmployment)
		{
			// Shows price_type2 when it is set and falls back to price_type otherwise.
			int t_PriceType			= mCurrInfo.price_type2 == 0 ? mCurrInfo.price_type : mCurrInfo.price_type2;
			int t_Price				= MonoSingleton<UserInfo>.Instance.GetItemCount(t_PriceType);

			lbHaveGoodsValue2.text = Utility.InsertComma(t_Price);

			ItemInfo t_BuyInfo = ItemTable.GetItemInfo(mCurrInfo.price_type2 == 0 ? mCurrInfo.price_type : mCurrInfo.price_type2);

			spHaveGoodsIcon2.spriteName	= t_BuyInfo.icon_name;

			// x2 크기로 하면 스프라이트의 픽셀값이 미치지 못해서 테두리만 나와버리는거 같음. 그래서 이것을 직접 interp 함
			spHaveGoodsIcon2.MakePixelPerfect();

			// 물건 1개 가격 아이콘 위치 변경
			float t_Distance		= (lbHaveGoodsValue2.printedSize.x * 0.5f) + 4f;
			// Puts the icon just left of the centred count: half the printed width plus 4, so a
			// label 60 wide puts it 34 along UIInvert.VectorLeft.
			spHaveGoodsIcon2.transform.localPosition = UIInvert.VectorLeft * t_Distance;
		}
		else
		{
			int t_PriceType			= mCurrInfo.price_type2 == 0 ? mCurrInfo.price_type : mCurrInfo.price_type2;
			int t_Price				= MonoSingleton<UserInfo>.Instance.GetItemCount(t_PriceType);

			lbHaveGoodsValue.text = Utility.InsertComma(t_Price);

			// 물건 1개 가격 아이콘 위치 변경
			float t_Distance		= (lbHaveGoodsValue.printedSize.x * 0.5f) + 4f;
			spHaveGoodsIcon.transform.localPosition = UIInvert.VectorLeft * t_Distance;
			// Only this branch refreshes mHasTenHireCost; the event branch keeps the value from
			// the last check.
			CheckTenHireCost();
		}
	}

	// 특별 고용 이벤트 설정
	public void SetSpecialEmploymentEvent()
	{
		// Stays as a placeholder until the timer first calls Update_Callback.
		lbRemainTime.text = "--:--";
		bool t_IsSpecialEmployment	= MonoSingleton<UserInfo>.Instance.SE_HEROIC_Info.HeroIndex > 0;

		NGUITools.SetActive(goEvent, t_IsSpecialEmployment);			// 이벤트 정보가 등록되어 있으면
		NGUITools.SetActive(goNoEvent, !t_IsSpecialEmployment);			// 이벤트 정보가 등록되어 있지 않으면

        // The callback is registered whether or not an event hero is set; StopUpdateCallback is
        // what removes it.
        MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SE_HEROIC_THUMBNAIL, 0, Update_Callback);
		if(t_IsSpecialEmployment == true)
		{
			CardInfo t_CardInfo = CardTable.GetCardInfo(MonoSingleton<UserInfo>.Instance.SE_HEROIC_Info.HeroIndex);	// 대표 영웅 정보 가져옴

			if (t_CardInfo != null)
			{
				// 대표 영웅 이미지 설정
				ImageManager.LoadImage(texEventHero, ImageManager.ImageType.Hero_Mini, t_CardInfo.image_name);
				// 대표 영웅 성급 설정
				Utility.SetCardStar(spEventHeroStar, t_CardInfo, 1);
				// 대표 영웅 이름 설정
				lbHeroName.text = t_CardInfo.GetName;
			}
		}

		// Runs last, after goEvent and goNoEvent are toggled, so the count and icon are written
		// into the panel that is visible.
		Update_HaveItemCount();

	}

	public override void StopUpdateCallback()
	{
        // Clears the callback only when the timer is registered.
        if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SE_HEROIC_THUMBNAIL))
            MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SE_HEROIC_THUMBNAIL, 0, null);
	}

	void Update_Callback(int remain)
	{
		// TotalHours is cast, not taken modulo a day: 3725 s shows 1, 2, 5, and 90000 s shows 25
		// hours.
		TimeSpan time = TimeSpan.FromSeconds(remain);
		lbRemainTime.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_Remain_Hour_Min_Simple), 
										  (int)time.TotalHours, 
										  time.Minutes,
										  time.Seconds);
	}

	// 스페셜 고용 이벤트
	public void OnClick_SpecialEvent()
	{
		string t_WarningMessage;

		if(MonoSingleton<UserInfo>.Instance.SE_HEROIC_Info.HeroIndex > 0)
		{
			t_WarningMessage	= string.Empty;
		}
		else
		{
			t_WarningMessage	= MessageManager.GetMessage(MessageID.eShop_Ask_HireSelect);
		}

		// Uses the affordability worked out by the latest CheckTenHireCost; without it, only the
		// single-hire path is offered.
		if(mHasTenHireCost)
		{
			OptionalDialogUI t_OptionalDialog = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.OptionalDialogUI) as OptionalDialogUI;

			if(MonoSingleton<UserInfo>.Instance.SE_HEROIC_Info.HeroIndex > 0)
			{
				t_OptionalDialog.SetUI(MessageID.eShop_Ask_HireSelect, MessageID.eShop_TenHire, MessageID.eShop_OneHire);
			}
			else
			{
				// With no event hero set, the dialog adds the chance-up warning before the hire
				// choice.
				t_OptionalDialog.SetUI(MessageID.eShop_Ask_HeroicChanceup_Warning, MessageID.eShop_Ask_HireSelect, MessageID.eShop_TenHire, MessageID.eShop_OneHire);
			}

			// The first callback is the ten-hire button and the second the single hire; no third
			// action is given.
			t_OptionalDialog.SetCallback(TenHire_Callback, OneHire_Callback, null);
		}
		else
		{
			// Clearing the flag makes CheckHaveItem and GetPurchaseMsg use the single-unit price
			// and prompt.
			mIsSetBuy	= false;

			if(MonoSingleton<UserInfo>.Instance.SE_HEROIC_Info.HeroIndex > 0)
			{
				Click_ShopItem();
			}
			else
			{
				Click_ShopItem_AddMsg(MessageManager.GetMessage(MessageID.eShop_Ask_HeroicChanceup_Warning));
			}
		}
	}

	public override void Repurchase()
	{
		// Skips the dialog and reuses whatever mIsSetBuy was set to on the last purchase.
		base.Click_ShopItem();
	}

	void TenHire_Callback()
	{
		// Must be set before CheckHaveItem, because that method multiplies both prices by 10 when
		// the flag is on.
		mIsSetBuy	= true;

		ItemInfo t_MainItemInfo = ItemTable.GetItemInfo(mCurrInfo.price_type);
		ItemInfo t_SubItemInfo	= ItemTable.GetItemInfo(mCurrInfo.price_type2);

		// 가진 재화가 충분한지 체크
		if (CheckHaveItem(t_MainItemInfo, t_SubItemInfo) == false)
			return;

		Send_PurchaseItem();
	}

	void OneHire_Callback()
	{
		mIsSetBuy = false;

		ItemInfo t_MainItemInfo = ItemTable.GetItemInfo(mCurrInfo.price_type);
		ItemInfo t_SubItemInfo	= ItemTable.GetItemInfo(mCurrInfo.price_type2);

		// 가진 재화가 충분한지 체크
		if (CheckHaveItem(t_MainItemInfo, t_SubItemInfo) == false)
			return;

		Send_PurchaseItem();
	}

	protected override bool CheckHaveItem(ItemInfo mainItemInfo, ItemInfo subItemInfo)
	{
		// The base price, or ten times it for a ten-hire: price_value 50 and price_value2 2 become
		// 500 and 20.
		int t_Price	  = (int)mCurrInfo.price_value;
		int t_Price2  = mCurrInfo.price_value2;

		if (mIsSetBuy)
		{
			t_Price  *= 10;
			t_Price2 *= 10;
		}


		// The first currency found short shows a notice for 2 seconds and stops, so the second
		// currency is not checked then.
		if (mCurrInfo.price_type != 0)
		{
			if (MonoSingleton<UserInfo>.Instance.CheckItemCount(mCurrInfo.price_type, t_Price) == false)
			{
				string t_Msg = MessageManager.GetMessage(MessageID.eNotEnough_Goods_Index, new object[] { mainItemInfo.GetItemName });
				MonoSingleton<UIManager>.Instance.ShowNotice(t_Msg, 2f);

				return false;
			}
		}

		if (mCurrInfo.price_type2 != 0)
		{
			if (MonoSingleton<UserInfo>.Instance.CheckItemCount(mCurrInfo.price_type2, t_Price2) == false)
			{
				string t_Msg = MessageManager.GetMessage(MessageID.eNotEnough_Goods_Index, new object[] { subItemInfo.GetItemName });
				MonoSingleton<UIManager>.Instance.ShowNotice(t_Msg, 2f);

				return false;
			}
		}

		return true;
	}

	protected override string GetPurchaseMsg(ItemInfo mainItemInfo, ItemInfo subItemInfo)
	{
		string t_Msg = string.Empty;
		// The prompt depends on ten-hire versus single hire and on whether a second currency is
		// charged; the second name is passed only when it is.
		if (mIsSetBuy)
		{
			if (mCurrInfo.price_type2 == 0)
				t_Msg = MessageManager.GetMessage(MessageID.eShop_Ask_TenHire_2, new object[] { mainItemInfo.GetItemName });
			else
				t_Msg = MessageManager.GetMessage(MessageID.eShop_Ask_TenHire_3, new object[] { mainItemInfo.GetItemName, subItemInfo.GetItemName });
		}
		else
		{
			if (mCurrInfo.price_type2 == 0)
				t_Msg = MessageManager.GetMessage(MessageID.eAsk_Buy_Hero, new object[] { mainItemInfo.GetItemName });
			else
				t_Msg = MessageManager.GetMessage(MessageID.eAsk_Buy_Hero2, new object[] { mainItemInfo.GetItemName, subItemInfo.GetItemName });
		}

		return t_Msg;
	}

	protected override void PurchaseEnd()
	{
		ShopUI t_ShopUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ShopUI, false) as ShopUI;
		if (t_ShopUI != null)
		{
			t_ShopUI.Update_HaveItemCount();

			// Only index 315 can fail here. When its last price item is spent, the entry is hidden
			// and the scroll view is rebuilt to close the gap.
			if(IsHaveEmployScroll() == false)
			{
				NGUITools.SetActive(gameObject, false);
				t_ShopUI.Update_ScrollView();
			}
		}
	}
}
