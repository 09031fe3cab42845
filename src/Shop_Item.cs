/*
 * A single shop list row that binds a server entry to its ShopTable row, draws it, and runs its
 * purchase. SetShopItem stores the entry, looks up the row, validates it through CheckValidate and
 * then calls SetDetailInfo, whose icon, name and cost steps subclasses extend or replace. A click
 * runs CheckHaveItem, builds the question with GetPurchaseMsg, and on confirmation
 * Send_PurchaseItem sends mIsSetBuy and mBoughtCount to the server. A successful reply is routed
 * by product type to a result window or notice. The bought count then grows, the row is redrawn
 * and the PurchaseEnd hook runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop_Item : MonoBehaviour
{
    [SerializeField]
	protected	UITexture	texShopIcon;
    [SerializeField]
	protected	UILabel		lbName;
    [SerializeField]
	protected	UISprite	spCostIcon;
    [SerializeField]
	protected	UILabel		lbCost;
    [SerializeField] UIDragScrollView	scDragScroll;

	/// <summary>
	/// Cached in Awake so that subclass SetName overrides can move the name label.
	/// </summary>
	protected	Transform		tfName		= null;
	/// <summary>
	/// Server entry for this row; Shop_Item_Charge reads its vip_point.
	/// </summary>
	protected	S_ShopItemData	mCurrData	= null;
	protected	ShopInfo		mCurrInfo	= null;
	/// <summary>
	/// Purchases counted for this entry. It is sent with each purchase and raised by 10 after a
	/// ten-pull success, or by 1 otherwise.
	/// </summary>
	protected	int				mBoughtCount = 0;
	/// <summary>
	/// True selects the ten-pull purchase. SetShopItem resets it to false, and subclasses set it
	/// before sending.
	/// </summary>
	protected	bool			mIsSetBuy	= false;

	public ShopInfo GetCurrInfo		{ get { return mCurrInfo; } }
	public bool		GetIsSetBuy		{ get { return mIsSetBuy; } }

	void Awake()
	{
		tfName = lbName.transform;
	}

	/// <summary>
	/// Returns false when the entry should not be shown, so the caller can skip it. When the row
	/// exists, the GameObject is renamed to the table number before validation, so even a rejected
	/// entry keeps that name.
	/// </summary>
	public bool SetShopItem( S_ShopItemData sData, int bought_count )
	{
		mCurrData = sData;
		// The lookup may yield null. The GameObject is renamed only when a row exists, and
		// CheckValidate then rejects the null case.
		mCurrInfo = ShopTable.GetShopInfo( sData.shop_index );
		if( mCurrInfo != null )
			name = mCurrInfo.no.ToString();
		if( !CheckValidate() )
			return false;

		// The row does not drag the list while a tutorial is playing.
		scDragScroll.enabled	= !MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying;
		mBoughtCount			= bought_count;
		// Cleared so that a reused row starts in single-purchase mode.
		mIsSetBuy				= false;

		SetDetailInfo();
		return true;
    }

	protected virtual bool CheckValidate()
	{
		if( mCurrInfo == null )
			return false;
		return true;
	}

	protected virtual void SetDetailInfo()
	{
		SetImage();
        SetName();
        SetBuyCost();
	}

	private void SetImage()
	{
		ImageManager.LoadImage( texShopIcon, ImageManager.ImageType.ShopIcon, mCurrInfo.product_icon );
		texShopIcon.width	= mCurrInfo.icon_width;
		texShopIcon.height	= mCurrInfo.icon_height;
	}

	protected virtual void SetName()
	{
		lbName.text = mCurrInfo.GetName;
	}

	protected virtual void SetBuyCost()
	{
		lbCost.text = Utility.InsertComma( (int)mCurrInfo.price_value );
		ItemInfo info = ItemTable.GetItemInfo( mCurrInfo.price_type );
		spCostIcon.spriteName = info.icon_name;

		// Item 1004 gets a 28 by 32 icon; every other cost item gets 24 by 24.
		if( info.index == 1004 )
		{
			spCostIcon.width	= 28;
			spCostIcon.height	= 32;
		}
		else
		{
			spCostIcon.width	= 24;
			spCostIcon.height	= 24;
		}

		// Places the icon beside the centred cost text at half its printed width plus a 4 pixel
		// gap. A label 60 wide puts the icon 34 along UIInvert.VectorLeft.
		float pos = lbCost.printedSize.x * 0.5f + 4;
		spCostIcon.transform.localPosition = UIInvert.VectorLeft * pos;
    }

	/// <summary>
	/// A tooltip of 0 or less hides the label; otherwise the tooltip is used as the message id.
	/// </summary>
	protected void SetExplain( UILabel lbExplain )
	{
		bool bActive = mCurrInfo.tooltip > 0;
		NGUITools.SetActive( lbExplain.gameObject, bActive );
		if( bActive )
			lbExplain.text = MessageManager.GetMessage( mCurrInfo.tooltip );
	}

	protected void SetBuyExtraCost( UILabel lbHaveGoodsValue, UISprite spHaveGoodsIcon )
	{
		// Shows how much the player holds of the second currency when the row has one, else of the
		// first.
		lbHaveGoodsValue.text = Utility.InsertComma( MonoSingleton<UserInfo>.Instance.GetItemCount( (mCurrInfo.price_type2 == 0 ? mCurrInfo.price_type : mCurrInfo.price_type2) ) );
		ItemInfo info = ItemTable.GetItemInfo( (mCurrInfo.price_type2 == 0 ? mCurrInfo.price_type : mCurrInfo.price_type2) );
		spHaveGoodsIcon.spriteName = info.icon_name;

		if( info.item_type == 4 )				// 이클립스 보석은 크기 변경 없이 넣는다.
		{
			spHaveGoodsIcon.MakePixelPerfect();
		}
		else if( info.index == 1004 )
		{
			spHaveGoodsIcon.width	= 20;
			spHaveGoodsIcon.height	= 24;
		}
		else
		{
			spHaveGoodsIcon.width	= 20;
			spHaveGoodsIcon.height	= 20;
		}

		float pos = lbHaveGoodsValue.printedSize.x * 0.5f + 4;
		spHaveGoodsIcon.transform.localPosition = UIInvert.VectorLeft * pos;
	}

    /// <summary>
    /// Empty here; Shop_Item_Equip and Shop_Item_Hero override it to refresh the held count and
    /// their ten-pull flag.
    /// </summary>
    public virtual void Update_HaveItemCount()
    {
    }

	public virtual void ResetBuyTime( int remainTime )
	{
	}

	public virtual void StopUpdateCallback()
	{
	}

	/// <summary>
	/// Checks run in order, and the first failure shows a notice and returns false: main cost,
	/// second cost, then free card or equipment slots by product type. A cost type of 0 means that
	/// currency is not charged. A random box whose table row is missing fails without a notice.
	/// </summary>
	protected virtual bool CheckHaveItem( ItemInfo mainItemInfo, ItemInfo subItemInfo )
	{
		if( mCurrInfo.price_type != 0 && !MonoSingleton<UserInfo>.Instance.CheckItemCount( mCurrInfo.price_type, (int)mCurrInfo.price_value ) )
		{
			string msg		= MessageManager.GetMessage( MessageID.eNotEnough_Goods_Index, new object[] {mainItemInfo.GetItemName} );
			MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );
			return false;
		}

		if( mCurrInfo.price_type2 != 0 && !MonoSingleton<UserInfo>.Instance.CheckItemCount( mCurrInfo.price_type2, mCurrInfo.price_value2 ) )
		{
			string msg		= MessageManager.GetMessage( MessageID.eNotEnough_Goods_Index, new object[] {subItemInfo.GetItemName} );
			MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );
			return false;
		}

		// 슬롯 체크
		if( (mCurrInfo.product_type == ProductType.HERO || mCurrInfo.product_type == ProductType.SPECIFIC_HERO) )					// 슬롯이 부족한 경우
		{
			// A full roster blocks the hire, e.g. 50 cards in 50 slots.
			if( MonoSingleton<UserInfo>.Instance.CardList.Count >= MonoSingleton<UserInfo>.Instance.CardSlot )
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eNotEnough_Hero_Slot, 2f );
				return false;
			}
		}

		if( mCurrInfo.product_type == ProductType.RANDOMBOX )						// 상품이 랜덤박스일 때
		{
			RandomBoxInfo boxInfo	= RandomBoxTable.GetRandomBoxInfo( mCurrInfo.product_index );
			if( boxInfo == null )
				return false;

			if( boxInfo.box_type == RandomBoxInfo.BoxType.EQUIP )		// 랜덤박스가 장비일 때
			{
				if( MonoSingleton<UserInfo>.Instance.EquipList.Count >= MonoSingleton<UserInfo>.Instance.EquipSlot )
				{
					MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eNotEnough_Equip_Slot, 2f );
					return false;
				}
			}
		}

		if( mCurrInfo.product_type == ProductType.EQUIP )
		{
			if( MonoSingleton<UserInfo>.Instance.EquipList.Count >= MonoSingleton<UserInfo>.Instance.EquipSlot )
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eNotEnough_Equip_Slot, 2f );
				return false;
			}
		}

		return true;
	}

	protected virtual string GetPurchaseMsg( ItemInfo mainItemInfo, ItemInfo subItemInfo )
	{
		string sRet = string.Empty;
		// Recharge entries quote the product's current count and that count plus its max, e.g. 3
		// held with a max of 5 gives 3 and 8.
		if( mCurrInfo.product_type == ProductType.ITEM && mCurrInfo.product_value == 0 )			// 상품이 아이템이고 개수가 0일 때(충전소 전용)
		{
			ItemInfo itemInfo			= ItemTable.GetItemInfo( mCurrInfo.product_index );
			int itemCount				= MonoSingleton<UserInfo>.Instance.GetItemCount( mCurrInfo.product_index );
			int maxCount				= MonoSingleton<UserInfo>.Instance.GetMaxCount( mCurrInfo.product_index );
			sRet = MessageManager.GetMessage( MessageID.eAsk_Buy_Recharge, new object[] {mainItemInfo.GetItemName, itemInfo.GetItemName, itemCount, itemCount + maxCount} );
		}
		else
		{
			if( mCurrInfo.price_type2 == 0 )
				sRet = MessageManager.GetMessage( MessageID.eAsk_Shop_Item, new object[] {mainItemInfo.GetItemName, mCurrInfo.GetName} );
			else
				sRet = MessageManager.GetMessage( MessageID.eAsk_Shop_Item_2, new object[] {mainItemInfo.GetItemName, subItemInfo.GetItemName, mCurrInfo.GetName} );
		}
		return sRet;
	}

	public virtual void Click_ShopItem()
	{
		// Fetched here and passed on so that CheckHaveItem and GetPurchaseMsg can name the
		// currencies.
		ItemInfo mainItemInfo	= ItemTable.GetItemInfo( mCurrInfo.price_type );
		ItemInfo subItemInfo	= ItemTable.GetItemInfo( mCurrInfo.price_type2 );
		if( !CheckHaveItem( mainItemInfo, subItemInfo ) )
			return;

		string msg = GetPurchaseMsg( mainItemInfo, subItemInfo );
		// On confirmation the purchase is sent and the card detail and gacha result windows are
		// closed; the reply handler opens new result windows later.
		MonoSingleton<UIManager>.Instance.ShowDialog( msg, delegate( bool ok )
		{
			if( !ok )
				return;

			Send_PurchaseItem();
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.CardDetailUI, true );
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.ShopTenGachaUI, true );
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.ShopGachaEquipmentUI, true );
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.ShopTenGachaEquipmentUI, true );
		}, true );
	}

	/// <summary>
	/// Same flow as the base Click_ShopItem with addMsg put in front of the question. Subclass
	/// overrides of Click_ShopItem are not involved, but overrides of CheckHaveItem and
	/// GetPurchaseMsg are.
	/// </summary>
	public virtual void Click_ShopItem_AddMsg( string addMsg )
	{
		ItemInfo mainItemInfo	= ItemTable.GetItemInfo( mCurrInfo.price_type );
		ItemInfo subItemInfo	= ItemTable.GetItemInfo( mCurrInfo.price_type2 );
		if( !CheckHaveItem( mainItemInfo, subItemInfo ) )
			return;

		string msg = GetPurchaseMsg( mainItemInfo, subItemInfo );
		MonoSingleton<UIManager>.Instance.ShowDialog( ( addMsg + msg ), delegate(bool ok )
		{
			if( !ok )
				return;

			Send_PurchaseItem();
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.CardDetailUI, true );
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.ShopTenGachaUI, true );
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.ShopGachaEquipmentUI, true );
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.ShopTenGachaEquipmentUI, true );
		}, true );
	}

	/// <summary>
	/// Sends one of the gifts the shop list counts for this entry (GiftCountList) to a friend or a
	/// searched player; the entry is redrawn once it is sent.
	/// </summary>
	public void Click_Gift()
	{
		// Does nothing when the player holds no gift count for this entry.
		if( !MonoSingleton<UserInfo>.Instance.GiftCountList.ContainsKey( mCurrInfo.index ) )
			return;

		UserSelectUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.UserSelectUI, UI_ID.None ) as UserSelectUI;
		ui.SetUI( mCurrInfo.index, SetDetailInfo );
	}

	protected void Send_PurchaseItem()
	{
		// Set before sending and cleared here only if the purchase fails; on success it stays set.
		MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = true;
		PurchaseShopItemPacket packet = new PurchaseShopItemPacket( mCurrInfo.index, (int)mCurrInfo.category, mIsSetBuy, mBoughtCount );
		MonoSingleton<NetworkManager>.Instance.Send( packet, delegate( Packet data )
		{
			// The flag tells the reply parser whether this entry has a purchase limit.
			PurchaseShopItemPacket recvPacket = new PurchaseShopItemPacket( data, ( mCurrInfo.purchase_limit_type != ShopInfo.SalesType.NONE ), mCurrInfo );
			// Success needs both a zero error code and a zero status; anything else only clears
			// the broadcast delay.
			if( recvPacket.ErrorCode == 0 && recvPacket.Status == 0 )				// 구매 성공
			{
				switch( mCurrInfo.product_type )
				{
				case ProductType.HERO:
					PurchaseHero( recvPacket.GetUserCardInfoList, recvPacket.IsSlotOverflow );
					break;

				case ProductType.SPECIFIC_HERO:
					PurchaseSpecificHero();
					break;

				case ProductType.RANDOMBOX:
					PurchaseRandomBox( recvPacket.GetItemIndex, recvPacket.GetItemCount, recvPacket.GetEquipList );
					break;

				case ProductType.EQUIP:
					PurchaseEquip( recvPacket.GetEquipList );
					break;

				default:
					// Products without their own handler only get a notice naming the product.
					string msg = MessageManager.GetMessage( MessageID.eBuy_Shop_Result, new object[] {mCurrInfo.GetName} );
					MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );
					break;
				}

				// Counted after the result window opens and before the redraw, so SetDetailInfo
				// sees the new count.
				if( mIsSetBuy )
					mBoughtCount += 10;		// 10연챠 구매 횟수
				else
					mBoughtCount += 1;		// 1연챠 구매 횟수

				SetDetailInfo();
				// Runs last, after the row has been redrawn.
				PurchaseEnd();
			}
			else
				MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
		} );
	}

	void PurchaseHero( List<UserCardInfo> list, bool isSlotOverflow )
	{		
		// During any of the three hire tutorials the tutorial window is closed before the result
		// window opens.
		if( MonoSingleton<TutorialManager>.Instance.IsPlaying(
			TutorialType.EmployHero, 
			TutorialType.EmployHero_Luxury, 
			TutorialType.EmployHero_Luxury_Main ) )
		{
			MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.TutorialUI, false );
		}

		int gradeEffect = mCurrInfo.index == 301 || mCurrInfo.index == 302 ? 3 : 4;		// 301, 302상자면 별 3 짜리. 그 외는 별 4개.

		if( mIsSetBuy )
		{
			ShopTenGachaUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.ShopTenGachaUI, UI_ID.None ) as ShopTenGachaUI;
			ui.SetUI( list, gradeEffect, this, isSlotOverflow );
		}
		else
		{
			ShopGachaUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.ShopGachaUI, UI_ID.None ) as ShopGachaUI;
			// A single hire shows only the first card of the reply.
			ui.SetUI( list[0], gradeEffect, this, isSlotOverflow );
		}
	}

	void PurchaseSpecificHero()
	{
		CardInfo cardInfo	= CardTable.GetCardInfo( mCurrInfo.product_index );
		string	msg			= MessageManager.GetMessage( MessageID.eBuy_Hero_Direct_Result, new object[] {cardInfo.grade, cardInfo.GetName} );
		MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );
	}

	void PurchaseRandomBox( int itemIndex, int itemCount, List<S_EquipInfo> equipList )
	{
		RandomBoxInfo boxInfo	= RandomBoxTable.GetRandomBoxInfo( mCurrInfo.product_index );
		RandomBoxOpenUI ui		= MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.RandomBoxOpenUI, UI_ID.None ) as RandomBoxOpenUI;
		// Only item and equipment boxes fill the window; for other box types it is opened without
		// content.
		if( boxInfo.box_type == RandomBoxInfo.BoxType.ITEM )
		{
			ui.SetItem( boxInfo, itemIndex, itemCount );
		}
		else if( boxInfo.box_type == RandomBoxInfo.BoxType.EQUIP )
		{
			// Equipment boxes show the first equipment of the reply.
			ui.SetEquip( boxInfo, equipList[0] );
		}
	}

	public virtual void PurchaseEquip( List<S_EquipInfo> list )
	{
		// mIsSetBuy picks either the ten-pull window with the whole list or the single window with
		// its first entry.
		if( mIsSetBuy )
		{
			ShopTenGachaEquipmentUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.ShopTenGachaEquipmentUI, UI_ID.None ) as ShopTenGachaEquipmentUI;
			ui.SetUI( list, this );
		}
		else
		{
			ShopGachaEquipmentUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.ShopGachaEquipmentUI, UI_ID.None ) as ShopGachaEquipmentUI;
			ui.SetUI( list[0], this, true );
		}
	}

	/// <summary>
	/// Empty here. It is called after each successful purchase and overridden by Shop_Item_Equip
	/// and Shop_Item_Hero.
	/// </summary>
	protected virtual void PurchaseEnd()
	{
	}

	/// <summary>
	/// Empty here; the equipment and hero rows override it to buy again in the current mode.
	/// </summary>
	public virtual void Repurchase()
	{
	}
}
