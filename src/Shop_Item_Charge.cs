/*
 * A row for products paid with real money. It draws the base icon, name and price, then the bonus
 * amount, a badge shown only before the first purchase, and VIP points. A click goes to the in-app
 * payment manager rather than the game's purchase packet. BuyCashCallback then shows the result
 * notices, records the purchase in the player's bought list, raises mBoughtCount and redraws the
 * row.
 */
using UnityEngine;

public class Shop_Item_Charge : Shop_Item
{
    [SerializeField]
	private	UILabel		lbSubName;
    [SerializeField]
	private	GameObject	goBonus;
    [SerializeField]
	private	UILabel		lbBonus;
    [SerializeField]
	private	GameObject	go1Plus1;
    [SerializeField]
	private	GameObject	goVipPoint;
    [SerializeField]
	private	UILabel		lbVipPoint;

	protected override void SetDetailInfo()
	{
		base.SetDetailInfo();
		SetBonus();
		Set1Plus1();
		SetVipPoint();
    }

	private void SetBonus()
	{
		// A bonus of 0 hides the bonus mark.
		bool bActive = mCurrInfo.product_bonus_value > 0;
		NGUITools.SetActive( goBonus, bActive );

		if( bActive )
			lbBonus.text = "+" + Utility.InsertComma( mCurrInfo.product_bonus_value );
	}

	private void Set1Plus1()
	{
		// Shown only while mBoughtCount is 0. BuyCashCallback raises the count, so the redraw
		// hides it after the first purchase.
		bool bActive = mBoughtCount == 0;
		NGUITools.SetActive( go1Plus1, bActive );

		if( mCurrInfo.vip_point > 0 )
		{
			NGUITools.SetActive( goVipPoint, true );
			lbVipPoint.text = Utility.InsertComma( mCurrData.vip_point );
		}
	}

	private void SetVipPoint()
	{
		bool bActive = mCurrInfo.vip_point > 0;
		NGUITools.SetActive( goVipPoint, bActive );

		if( bActive )
            lbVipPoint.text = Utility.InsertComma( mCurrData.vip_point );
	}

	protected override void SetName()
	{
		lbName.text = mCurrInfo.GetName;

		bool bActive = mCurrInfo.product_value > 1;
		NGUITools.SetActive( lbSubName.gameObject, bActive );
		// The name label sits at 108 when the sub-line shows and at 98 otherwise.
		tfName.localPosition = ( bActive ? Vector3.up * 108 : Vector3.up * 98 );

		if( bActive )
		{
			ItemInfo info = ItemTable.GetItemInfo( mCurrInfo.product_index );
			string name = MessageManager.GetMessage( info.name_id );
			lbSubName.text = string.Format( "({0} {1})", Utility.InsertComma( mCurrInfo.product_value ), name );
		}
	}

	protected override void SetBuyCost()
	{
		// Only the text is set; the cost icon is not touched here.
		lbCost.text = Utility.GetCachePrice( mCurrInfo.price_value, false );
	}

	public override void Click_ShopItem()
	{
		MonoSingleton<IABManager>.Instance.CallPaymentRequest( mCurrInfo, BuyCashCallback );
	}

	void BuyCashCallback( int mileage )
	{
		string msg = MessageManager.GetMessage( MessageID.eBuy_Shop_Result, new object[] {mCurrInfo.GetName} );
		MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );

		if( mileage > 0 )
		{
			msg = MessageManager.GetMessage( MessageID.eShop_Get_Mileage, new object[] {mileage} );
			MonoSingleton<UIManager>.Instance.ShowNotice( msg, 2f );
		}

		// Checked before the count is raised below, so only the first purchase brings the
		// first-purchase notice and sets the gift box flag.
		if( mBoughtCount == 0 )
		{
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eBuy_Shop_First_Result, 2f );
			MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox = true;
		}

		// Adds the entry with a count of 1 on its first purchase.
		if( MonoSingleton<UserInfo>.Instance.BoughtItemList.ContainsKey( mCurrInfo.index ) )
			MonoSingleton<UserInfo>.Instance.BoughtItemList[mCurrInfo.index] += 1;
		else
			MonoSingleton<UserInfo>.Instance.BoughtItemList.Add( mCurrInfo.index, 1 );

		mBoughtCount += 1;
		SetDetailInfo();
	}
}
