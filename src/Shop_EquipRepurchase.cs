/*
 * Shows the cost of repurchasing an equip shop item and the player's holding of the price item.
 * SetRepurchase hides every holding row, shows the diamond row or a ticket row (item_type 6, icon
 * copied), and writes the price.
 */
using UnityEngine;

public class Shop_EquipRepurchase : MonoBehaviour {

	[SerializeField]
	RepurchaseCost[] goHaveCosts;

	[SerializeField]
	UISprite spTicketIcon;

	[SerializeField]
	UISprite spCostIcon;

	[SerializeField]
	UILabel lbCost;

	Shop_Item mShopItem;

	[System.Serializable]
	class RepurchaseCost
	{
		public GameObject goUI;
		public UILabel lbValue;
	}

	/// <summary>
	/// These values index goHaveCosts, so the inspector array must follow this order.
	/// </summary>
	enum HaveCostType
	{
		DIAMOND,
		TICKET,
	}

	public void SetRepurchase(Shop_Item shopItem)
	{
		mShopItem = shopItem;

		for(int i = 0; i < goHaveCosts.Length; ++i)
			NGUITools.SetActive(goHaveCosts[i].goUI, false);

		Set_HaveCost(mShopItem.GetCurrInfo.price_type);

		int price = (int)mShopItem.GetCurrInfo.price_value;
		// A set purchase costs 10 times the price, or 9 times for index 801; for example, 300
		// becomes 3000, or 2700.
		if(mShopItem.GetIsSetBuy)
			price *= (mShopItem.GetCurrInfo.index == 801 ? 9 : 10);
		Set_Cost(price, mShopItem.GetCurrInfo.price_type);
	}
	
	void Set_HaveCost(int itemIndex)
	{
		ItemIndexType indexType = (ItemIndexType)itemIndex;

		HaveCostType costType = HaveCostType.DIAMOND;

		switch(indexType)
		{
		case ItemIndexType.DIAMOND: costType = HaveCostType.DIAMOND; break;

		default
			:
			ItemInfo info = ItemTable.GetItemInfo(itemIndex);
			
			// Any other price item leaves every row hidden.
			if(info == null || info.item_type != 6)
				return;
			costType = HaveCostType.TICKET;
			spTicketIcon.spriteName = info.icon_name;
			break;
		}
		
		RepurchaseCost have = goHaveCosts[(int)costType];
		
		NGUITools.SetActive(have.goUI, true);
		have.lbValue.text = Utility.InsertComma(MonoSingleton<UserInfo>.Instance.GetItemCount(itemIndex));
	}

	void Set_Cost(int price, int itemIndex)
	{
		lbCost.text = Utility.InsertComma(price);
		// The price item is expected to exist in ItemTable.
		ItemInfo info = ItemTable.GetItemInfo(itemIndex);
		spCostIcon.spriteName = info.icon_name;
	}

	public void OnClick_Repurchase()
	{
		mShopItem.Repurchase();
	}
}
