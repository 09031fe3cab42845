/*
 * Shows the cost of repurchasing a hero shop item and the player's holdings of both price items.
 * Each price item turns on its own row: gold, diamond, FP, or a scroll (item_type 4) whose icon is
 * copied. The cost label uses only the first price type, and clicks are passed to the shop item's
 * Repurchase.
 */
using UnityEngine;

public class Shop_HeroRepurchase : MonoBehaviour {

	[SerializeField]
	RepurchaseCost[] goHaveCosts;

	[SerializeField]
	UISprite spScrollIcon;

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
		GOLD,
		DIAMOND,
		FP,
		SCROLL,
	}

	public void SetRepurchase(Shop_Item shopItem)
	{
		mShopItem = shopItem;

		for(int i = 0; i < goHaveCosts.Length; ++i)
			NGUITools.SetActive(goHaveCosts[i].goUI, false);

		Set_HaveCost(mShopItem.GetCurrInfo.price_type);
		// If both price types map to the same row, the second call overwrites the first's value.
		Set_HaveCost(mShopItem.GetCurrInfo.price_type2);

		int price = (int)mShopItem.GetCurrInfo.price_value;
		// A set purchase costs 10 times the price, or 9 times for index 304; for example, 100
		// becomes 1000, or 900.
		if(mShopItem.GetIsSetBuy)
			price *= (mShopItem.GetCurrInfo.index == 304 ? 9 : 10);
		Set_Cost(price, mShopItem.GetCurrInfo.price_type);
	}
	
	void Set_HaveCost(int itemIndex)
	{
		ItemIndexType indexType = (ItemIndexType)itemIndex;

		HaveCostType costType = HaveCostType.GOLD;

		switch(indexType)
		{
		case ItemIndexType.GOLD: costType = HaveCostType.GOLD; break;
		case ItemIndexType.DIAMOND: costType = HaveCostType.DIAMOND; break;
		case ItemIndexType.FP: costType = HaveCostType.FP; break;

		default:
			ItemInfo info = ItemTable.GetItemInfo(itemIndex);

			// Any other item type leaves its row hidden.
			if(info == null || info.item_type != 4)
				return;

			costType = HaveCostType.SCROLL;

			spScrollIcon.spriteName = info.icon_name;

			break;
		}
		
		RepurchaseCost have = goHaveCosts[(int)costType];
		
		NGUITools.SetActive(have.goUI, true);
		have.lbValue.text = Utility.InsertComma(MonoSingleton<UserInfo>.Instance.GetItemCount(itemIndex));
	}

	void Set_Cost(int price, int itemIndex)
	{
		lbCost.text = Utility.InsertComma(price);

		ItemInfo info = ItemTable.GetItemInfo(itemIndex);

		spCostIcon.spriteName = info.icon_name;
	}

	public void OnClick_Repurchase()
	{
		mShopItem.Repurchase();
	}
}
