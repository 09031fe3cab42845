/*
 * An equipment gacha row. Besides the base drawing it shows a star range for certain table
 * indexes, the player's held currency and a tooltip, and records in mHasTenGachaCost whether ten
 * pulls are affordable. When they are, a click offers a ten-or-one choice; otherwise it falls back
 * to the base single-purchase confirmation. The choice callbacks set mIsSetBuy and, after the cost
 * and slot checks, send at once. After a success PurchaseEnd refreshes the shop's held counts and
 * the affordability flag.
 */
using UnityEngine;
using System;

public class Shop_Item_Equip : Shop_Item
{
    [SerializeField]
	private	UILabel		lbExplain;
    [SerializeField]
	private	UISprite	spHaveGoodsIcon;
    [SerializeField]
	private	UILabel		lbHaveGoodsValue;
    [SerializeField]
	private	GameObject	goStarBG;
    [SerializeField]
	private	UILabel		lbStarMin;
    [SerializeField]
	private	UILabel		lbStarMax;
    [SerializeField]
	private	GameObject	goStarSingleBG;
    [SerializeField]
	private	UILabel		lbStarSingle;

	private bool		mHasTenGachaCost	= false;

	/// <summary>
	/// Index 801 charges nine prices for a ten-pull and all others charge ten; with a price of 300
	/// that is 2700 against 3000.
	/// </summary>
	private int			GetTenCost
	{
		get
		{
			bool isPCMall	= ( mCurrInfo.index == 801 );
			int tenConut	= ( isPCMall ? 9 : 10 );		// PCMALL은 10개 중 하나가 보너스 상품이다.
			return (int)mCurrInfo.price_value * tenConut;
		}
	}

	protected override void SetDetailInfo()
	{
		base.SetDetailInfo();
		SetEquipGrade();
		SetBuyExtraCost( lbHaveGoodsValue, spHaveGoodsIcon );
		SetExplain( lbExplain );

		CheckTenGachaCost();
	}

	private void SetEquipGrade()
	{
		// Both star groups are hidden first, so indexes not listed show none.
		NGUITools.SetActive( goStarBG, false );
		NGUITools.SetActive( goStarSingleBG, false );

		if( mCurrInfo.index == 507 )			// 월정액
		{
			NGUITools.SetActive( goStarBG, true );
			lbStarMin.text = "4";
			lbStarMax.text = "5";
		}
		else if( mCurrInfo.index == 509 )		// 60일정액
		{
			NGUITools.SetActive( goStarSingleBG, true );
			lbStarSingle.text = "5";
		}
		else if( mCurrInfo.index == 801 )		// PCMall
		{
			NGUITools.SetActive( goStarBG, true );
			lbStarMin.text = "3";
			lbStarMax.text = "5";
		}
		else if( mCurrInfo.index == 802 )		// 720일정액
		{
			NGUITools.SetActive( goStarSingleBG, true );
			lbStarSingle.text = "3";
		}
		else if( mCurrInfo.index == 803 )		// 1080일정액
		{
			NGUITools.SetActive( goStarSingleBG, true );
			lbStarSingle.text = "4";
		}
		else if( mCurrInfo.index == 804 )		// 1440일정액
		{
			NGUITools.SetActive( goStarSingleBG, true );
			lbStarSingle.text = "5";
		}
		else if( mCurrInfo.index == 805 )
		{
			NGUITools.SetActive( goStarBG, true );
			lbStarMin.text = "1";
			lbStarMax.text = "2";
		}
	}

	void CheckTenGachaCost()
	{
		// Starts true, so an entry with cost type 0 always offers the ten-pull.
		mHasTenGachaCost = true;

		// 갯수 체크! 10개 딱! 딱! 딱!
		int cost = GetTenCost;

		if( mCurrInfo.price_type != 0 && !MonoSingleton<UserInfo>.Instance.CheckItemCount( mCurrInfo.price_type, cost ) )
			mHasTenGachaCost = false;
	}

	public override void Click_ShopItem()
	{
		if( mHasTenGachaCost )
		{
			OptionalDialogUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.OptionalDialogUI, UI_ID.None ) as OptionalDialogUI;
			ui.SetUI( MessageID.eShop_Ask_TenEquipGacha, MessageID.eShop_TenEquipGacha, MessageID.eShop_OneEquipGacha );
			ui.SetCallback( TenGacha_Callback, OneGacha_Callback, null );
		}
		else
		{
			// Cleared so that the base checks price a single pull.
			mIsSetBuy = false;
			base.Click_ShopItem();
		}
	}

	public override void Update_HaveItemCount()
	{
		int type = ( mCurrInfo.price_type2 == 0 ? mCurrInfo.price_type : mCurrInfo.price_type2 );
		int value = MonoSingleton<UserInfo>.Instance.GetItemCount( type );
		lbHaveGoodsValue.text = Utility.InsertComma( value );

		float pos = lbHaveGoodsValue.printedSize.x * 0.5f + 4;
		spHaveGoodsIcon.transform.localPosition = UIInvert.VectorLeft * pos;

		CheckTenGachaCost();
	}

	/// <summary>
	/// Skips the choice dialog and goes through the base confirmation with mIsSetBuy left as it is,
	/// so the last mode is bought again.
	/// </summary>
	public override void Repurchase()
	{
		base.Click_ShopItem();
	}

	/// <summary>
	/// Goes straight to the checks and the send with no confirmation question. The null sub item
	/// passed below is never read by this class's CheckHaveItem.
	/// </summary>
	void TenGacha_Callback()
	{
		mIsSetBuy = true;

		ItemInfo goodsMainInfo = ItemTable.GetItemInfo( mCurrInfo.price_type );
		if( !CheckHaveItem( goodsMainInfo, null ) )
		{
			return;
		}
		Send_PurchaseItem();
	}

	void OneGacha_Callback()
	{
		mIsSetBuy = false;

		ItemInfo goodsMainInfo = ItemTable.GetItemInfo( mCurrInfo.price_type );
		if( !CheckHaveItem( goodsMainInfo, null ) )
		{
			return;
		}
		Send_PurchaseItem();
	}

	protected override bool CheckHaveItem( ItemInfo mainItemInfo, ItemInfo subItemInfo )
	{
		// 갯수 체크! 1개에 따른 딱!
		int cost = ( mIsSetBuy ? GetTenCost : (int)mCurrInfo.price_value );

		if( mCurrInfo.price_type != 0 && !MonoSingleton<UserInfo>.Instance.CheckItemCount( mCurrInfo.price_type, cost ) )
		{
			string msg = MessageManager.GetMessage( MessageID.eNotEnough_Goods_Index, new object[] {mainItemInfo.GetItemName} );
			MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );
			return false;
		}

		if( mIsSetBuy )	// 10연챠이면 빈 슬롯 10개 체크!
		{
			// A ten-pull needs ten free slots, e.g. 100 slots holding 92 leave 8 and block it.
			if( MonoSingleton<UserInfo>.Instance.EquipSlot - MonoSingleton<UserInfo>.Instance.EquipList.Count < 10 )
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eNotEnough_Equip_Slot, 2f );
				return false;
			}
		}
		else			// 1연챠이면 1개 체크!
		{
			if( MonoSingleton<UserInfo>.Instance.EquipList.Count >= MonoSingleton<UserInfo>.Instance.EquipSlot )
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eNotEnough_Equip_Slot, 2f );
				return false;
			}
		}

		return true;
	}

	protected override string GetPurchaseMsg( ItemInfo mainItemInfo, ItemInfo subItemInfo )
	{
		string sRet = MessageManager.GetMessage( MessageID.eShop_Ask_EquipGacha, new object[] {mainItemInfo.GetItemName}  );
		return sRet;
	}

	protected override void PurchaseEnd()
	{
		// Refreshes the shop's held counts when the shop window is found, then rechecks the
		// ten-pull cost after the spend.
		ShopUI uiParent = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.ShopUI, false ) as ShopUI;
		if( uiParent != null )
		{
			uiParent.Update_HaveItemCount();
		}

		CheckTenGachaCost();
	}
}
