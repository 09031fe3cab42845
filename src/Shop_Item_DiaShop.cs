/*
 * A shop row that adds a bonus mark and a tooltip label to the base drawing. When more than one
 * unit is sold, it also puts a sub-line with the product count and item name under the name.
 */
using UnityEngine;

public class Shop_Item_DiaShop : Shop_Item
{
    [SerializeField]
	private	UILabel		lbSubName;
    [SerializeField]
	private	UILabel		lbExplain;
    [SerializeField]
	private	GameObject	goBonus;
    [SerializeField]
	private	UILabel		lbBonus;

	protected override void SetDetailInfo()
	{
		base.SetDetailInfo();
		SetBonus();
		SetExplain( lbExplain );
    }

	private void SetBonus()
	{
		bool bActive = mCurrInfo.product_bonus_value > 0;
		NGUITools.SetActive( goBonus, bActive );

		if( bActive )
			lbBonus.text = "+" + Utility.InsertComma( mCurrInfo.product_bonus_value );
	}

    protected override void SetName()
    {
		lbName.text = mCurrInfo.GetName;

		// The sub-line, and the raised name position of 108 instead of 98, appear only when
		// product_value is above 1.
		bool bActive = mCurrInfo.product_value > 1;
		NGUITools.SetActive( lbSubName.gameObject, bActive );
		tfName.localPosition = ( bActive ? Vector3.up * 108 : Vector3.up * 98 );

		if( bActive )
		{
			ItemInfo info	= ItemTable.GetItemInfo( mCurrInfo.product_index );
			string name 	= MessageManager.GetMessage( info.name_id );
			lbSubName.text	= string.Format( "({0} {1})", Utility.InsertComma( mCurrInfo.product_value ), name );
		}
    }
}
