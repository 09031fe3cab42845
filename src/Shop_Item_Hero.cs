/*
 * A hero hire row. Rows with indexes 305 to 314 are rejected by CheckValidate, and hidden after a
 * purchase, when the player holds none of their second currency. Drawing adds the held currency
 * and tooltip, and sets mHasTenHireCost when ten hires of both currencies are affordable. A click
 * then offers a ten-or-one choice, or else the base single confirmation. During the hire tutorials
 * a click sends the purchase directly.
 */
using UnityEngine;

public class Shop_Item_Hero : Shop_Item
{
    [SerializeField]
	private	UILabel		lbExplain;
    [SerializeField]
	private	UISprite	spHaveGoodsIcon;
    [SerializeField]
	private	UILabel		lbHaveGoodsValue;

	private bool		mHasTenHireCost	= false;

	protected override bool CheckValidate()
	{
		if( !base.CheckValidate() )
			return false;
		return IsHaveEmployScroll();
	}

	bool IsHaveEmployScroll()
	{
		// Inclusive range; every other index passes.
		if( mCurrInfo.index >= 305 && mCurrInfo.index <= 314 )
		{
			int haveCount = MonoSingleton<UserInfo>.Instance.GetItemCount( mCurrInfo.price_type2 );
			return ( haveCount > 0 );
		}
		return true;
	}

	protected override void SetDetailInfo()
	{
		base.SetDetailInfo();
		SetBuyExtraCost( lbHaveGoodsValue, spHaveGoodsIcon );
		SetExplain( lbExplain );

		CheckTenHireCost();
	}

	void CheckTenHireCost()
	{
		// Starts true; each charged currency that falls short clears it.
		mHasTenHireCost = true;

		// 갯수 체크! 10개 딱! 딱! 딱!
		int cost1 = (int)mCurrInfo.price_value * 10;
		// Both currencies are multiplied by ten, e.g. a price of 300 with 1 scroll needs 3000 and
		// 10.
		int cost2 = mCurrInfo.price_value2 * 10;

		if( mCurrInfo.price_type != 0 && !MonoSingleton<UserInfo>.Instance.CheckItemCount( mCurrInfo.price_type, cost1 ) )
			mHasTenHireCost = false;

		if( mCurrInfo.price_type2 != 0 && !MonoSingleton<UserInfo>.Instance.CheckItemCount( mCurrInfo.price_type2, cost2 ) )
			mHasTenHireCost = false;
	}

	public override void Update_HaveItemCount()
	{
		int type = ( mCurrInfo.price_type2 == 0 ? mCurrInfo.price_type : mCurrInfo.price_type2 );
		int value = MonoSingleton<UserInfo>.Instance.GetItemCount( type );
		lbHaveGoodsValue.text = Utility.InsertComma( value );

		float pos = lbHaveGoodsValue.printedSize.x * 0.5f + 4;
		spHaveGoodsIcon.transform.localPosition = UIInvert.VectorLeft * pos;

		CheckTenHireCost();
	}

	public override void Click_ShopItem()
	{
		// In the hire tutorials no check or question is shown, and the purchase is sent with
		// mIsSetBuy as it stands.
		if( MonoSingleton<TutorialManager>.Instance.IsPlaying(
			TutorialType.EmployHero, 
			TutorialType.EmployHero_Luxury, 
			TutorialType.EmployHero_Luxury_Main ) )
		{
			Send_PurchaseItem();
			return;
		}

		if( mHasTenHireCost )
		{
			OptionalDialogUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.OptionalDialogUI, UI_ID.None ) as OptionalDialogUI;
			ui.SetUI( MessageID.eShop_Ask_HireSelect, MessageID.eShop_TenHire, MessageID.eShop_OneHire );
			ui.SetCallback( TenHire_Callback, OneHire_Callback, null );
		}
		else
		{
			// Cleared so that the base checks and question use single-hire amounts.
			mIsSetBuy = false;
			base.Click_ShopItem();
		}
	}

	/// <summary>
	/// Skips the choice and confirms again with the current mIsSetBuy.
	/// </summary>
	public override void Repurchase()
	{
		base.Click_ShopItem();
	}

	void TenHire_Callback()
	{
		// Set before CheckHaveItem, which reads it to scale the costs; the send follows without a
		// confirmation question.
		mIsSetBuy = true;

		ItemInfo goodsMainInfo	= ItemTable.GetItemInfo( mCurrInfo.price_type );
		ItemInfo goodsSubInfo	= ItemTable.GetItemInfo( mCurrInfo.price_type2 );
		if( !CheckHaveItem( goodsMainInfo, goodsSubInfo ) )
		{
			return;
		}
		Send_PurchaseItem();
	}

	void OneHire_Callback()
	{
		mIsSetBuy = false;

		ItemInfo goodsMainInfo	= ItemTable.GetItemInfo( mCurrInfo.price_type );
		ItemInfo goodsSubInfo	= ItemTable.GetItemInfo( mCurrInfo.price_type2 );
		if( !CheckHaveItem( goodsMainInfo, goodsSubInfo ) )
		{
			return;
		}
		Send_PurchaseItem();
	}

	/// <summary>
	/// Checks only the two costs, scaled by ten for a ten-hire; the base card slot check is not
	/// made here.
	/// </summary>
	protected override bool CheckHaveItem( ItemInfo mainItemInfo, ItemInfo subItemInfo )
	{
		// 갯수 체크! 1개에 따른 딱!
		int value1 = (int)mCurrInfo.price_value;
		int value2 = mCurrInfo.price_value2;

		if( mIsSetBuy ) 	// 10연챠이면 딱! 딱! 딱!
		{
			value1 *= 10;
			value2 *= 10;
		}

		if( mCurrInfo.price_type != 0 && !MonoSingleton<UserInfo>.Instance.CheckItemCount( mCurrInfo.price_type, value1 ) )
		{
			string msg = MessageManager.GetMessage( MessageID.eNotEnough_Goods_Index, new object[] {mainItemInfo.GetItemName} );
			MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );
			return false;
		}

		if( mCurrInfo.price_type2 != 0 && !MonoSingleton<UserInfo>.Instance.CheckItemCount( mCurrInfo.price_type2, value2 ) )
		{
			string msg = MessageManager.GetMessage( MessageID.eNotEnough_Goods_Index, new object[] {subItemInfo.GetItemName} );
			MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );
			return false;
		}
		return true;
	}

	protected override string GetPurchaseMsg( ItemInfo mainItemInfo, ItemInfo subItemInfo )
	{
		string sRet = string.Empty;
		// The question names one or both currencies, for ten hires or for one.
		if( mIsSetBuy )
		{
			if( mCurrInfo.price_type2 == 0 )
				sRet = MessageManager.GetMessage( MessageID.eShop_Ask_TenHire_2, new object[] {mainItemInfo.GetItemName} );
			else
				sRet = MessageManager.GetMessage( MessageID.eShop_Ask_TenHire_3, new object[] {mainItemInfo.GetItemName, subItemInfo.GetItemName} );
		}
		else
		{
			if( mCurrInfo.price_type2 == 0 )
				sRet = MessageManager.GetMessage( MessageID.eAsk_Buy_Hero, new object[] {mainItemInfo.GetItemName} );
			else
				sRet = MessageManager.GetMessage( MessageID.eAsk_Buy_Hero2, new object[] {mainItemInfo.GetItemName, subItemInfo.GetItemName} );
		}
		return sRet;
	}

	protected override void PurchaseEnd()
	{
		ShopUI uiParent = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.ShopUI, false ) as ShopUI;
		if( uiParent != null )
		{
			uiParent.Update_HaveItemCount();

			// When the last scroll for a 305 to 314 entry is spent, the row is hidden and
			// Update_ScrollView is called. Nothing happens when the shop window is not found.
			if( !IsHaveEmployScroll() )
			{
				NGUITools.SetActive( gameObject, false );
				uiParent.Update_ScrollView();
			}
		}
	}
}
