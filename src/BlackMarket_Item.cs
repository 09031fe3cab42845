/*
 * Displays one hidden-shop offer in a list and handles its tooltip and purchase. SetShopItem has
 * to run first, because every other method reads the item, list position and price currency it
 * stores. It shows the cost and sold-out state, hides every type-specific group, then a switch on
 * item_type turns on the group for that type and fills the name and background. Show_Tooltip and
 * Click_Buy act on the stored item. Click_Buy checks currency and slot capacity, asks for
 * confirmation, sends a buy packet keyed by ListNum and, on a handled reply, either marks the
 * entry sold out or closes the black market UI.
 */
using UnityEngine;

public class BlackMarket_Item : MonoBehaviour
{
	[SerializeField] UILabel lbName;
	[SerializeField] UITexture texShopIcon;

	[SerializeField] UISprite spGoods;
	[SerializeField] UILabel lbCost;
	[SerializeField] GameObject goSoldOut;

	// Item
	[SerializeField] GameObject goItem;
	[SerializeField] UISprite spItemIcon;
	[SerializeField] UILabel lbCount;

	// Equip, Hero
	[SerializeField] GameObject goEquip_Hero;
	[SerializeField] UISprite spFrame;
	[SerializeField] UISprite spStar;
	[SerializeField] UITexture texEquipHeroIcon;

	// Hero Only
	[SerializeField] GameObject goHero;
	[SerializeField] UISprite spFrame_H;
	[SerializeField] UISprite spStar_H;
	[SerializeField] UITexture texHeroIcon;

	// Buff
	[SerializeField] UISprite spBuff;

	[SerializeField] UITexture texChargeIcon;

	/// <summary>
	/// Position of this entry as passed to SetShopItem; it is the only argument of the purchase
	/// packet, so it must match the position the server knows the item by.
	/// </summary>
	[System.NonSerialized] public int ListNum = 0;
	private Server_HiddenShop_Item currItem;
	/// <summary>
	/// Cached currency info for the price; Click_Buy uses its name in the not-enough message, so it
	/// is valid only after SetShopItem.
	/// </summary>
	private ItemInfo mPriceItemInfo = null;

	public void SetShopItem(int num, Server_HiddenShop_Item item)
	{
		ListNum = num;
		currItem = item;

		// price_type is looked up as an item index in ItemTable, and that item's icon is shown
		// next to the cost.
		mPriceItemInfo = ItemTable.GetItemInfo(item.price_type);
		spGoods.spriteName = mPriceItemInfo.icon_name;

		lbCost.text = Utility.InsertComma(item.price_value);
		NGUITools.SetActive(goSoldOut, item.is_bought);

		// Everything type-specific is hidden before the switch so a reused entry does not keep
		// visuals from an earlier type; an item_type the switch does not match leaves all groups
		// hidden and lbName and texShopIcon as they were.
		NGUITools.SetActive(goItem, false);
		NGUITools.SetActive(goEquip_Hero, false);
		NGUITools.SetActive(texChargeIcon.gameObject, false);
		NGUITools.SetActive(spBuff.gameObject, false);
		NGUITools.SetActive(goHero, false);

		switch (currItem.item_type)
		{
			case HiddenShopItemType.ITEM:
				SetItem();
				break;
			case HiddenShopItemType.EQUIP:
				SetEquip();
				break;
			case HiddenShopItemType.CHARGE:
				SetCharge();
				break;
			case HiddenShopItemType.BUFF:
				SetBuff();
				break;
			case HiddenShopItemType.HERO:
				SetHero();
				break;
		}
	}

	void SetItem()
	{
		NGUITools.SetActive(goItem, true);
		ItemInfo itemInfo = ItemTable.GetItemInfo(currItem.item_index);

		spItemIcon.spriteName = itemInfo.icon_name;
		spItemIcon.MakePixelPerfect();
		lbName.text = MessageManager.GetMessage(itemInfo.name_id);
		// For example, an item_count of 5 shows "x5".
		lbCount.text = "x" + currItem.item_count;

		// Only relics, soul stones and employ scrolls pick a background; other item types leave
		// texShopIcon with whatever image it already had.
		ItemType type = (ItemType)itemInfo.item_type;
		if (type == ItemType.eRelics || type == ItemType.eSoulStone)
		{
			ImageManager.LoadImage(texShopIcon, ImageManager.ImageType.ShopIcon, "img_blackmarketbg_01");
		}
		else if (type == ItemType.eEmployScroll)
		{
			ImageManager.LoadImage(texShopIcon, ImageManager.ImageType.ShopIcon, "img_blackmarketbg_02");
		}
	}

	void SetEquip()
	{
		NGUITools.SetActive(goEquip_Hero, true);
		// Equipment data comes from the server item's own equip_info, not from a table lookup by
		// item_index as the other types do.
		ImageManager.LoadImage(texEquipHeroIcon, ImageManager.ImageType.EquipIcon, currItem.equip_info.equipInfo.icon_name);
		ImageManager.LoadImage(texShopIcon, ImageManager.ImageType.ShopIcon, "img_blackmarketbg_03");

		spFrame.spriteName = currItem.equip_info.equipInfo.GetEquipFrame;
		Utility.SetItemStar(spStar, currItem.equip_info.equipInfo);
		lbName.text = currItem.equip_info.equipInfo.GetEquipName;
	}

	void SetCharge()
	{
		NGUITools.SetActive(texChargeIcon.gameObject, true);
		ShopInfo shopInfo = ShopTable.GetShopInfo(currItem.item_index);

		ImageManager.LoadImage(texChargeIcon, ImageManager.ImageType.ShopIcon, shopInfo.product_icon);

		lbName.text = shopInfo.GetName;

		ImageManager.LoadImage(texShopIcon, ImageManager.ImageType.ShopIcon, "img_blackmarketbg_04");
	}

	void SetBuff()
	{
		NGUITools.SetActive(spBuff.gameObject, true);
		CampaignBuffInfo buffInfo = CampaignBuffTable.GetCampaignBuffInfo(currItem.item_index);

		spBuff.spriteName = buffInfo.iconName;
		lbName.text = buffInfo.GetName;

		ImageManager.LoadImage(texShopIcon, ImageManager.ImageType.ShopIcon, "img_blackmarketbg_05");
	}

	void SetHero()
	{
		NGUITools.SetActive(goHero, true);
		CardInfo cardInfo = CardTable.GetCardInfo(currItem.item_index);

		ImageManager.LoadImage(texHeroIcon, ImageManager.ImageType.Hero_Mini, cardInfo.image_name);
		// Heroes get a fixed frame sprite, while equipment takes its frame from the equip data.
		spFrame_H.spriteName = "frame_item_on";
		Utility.SetCardStar(spStar_H, cardInfo, 0);
		// Name, a star and the grade, e.g. grade 5 gives "Name ★5".
		lbName.text = string.Format("{0} ★{1}", cardInfo.GetName, cardInfo.grade);

		ImageManager.LoadImage(texShopIcon, ImageManager.ImageType.ShopIcon, "img_blackmarketbg_06");
	}

	/// <summary>
	/// ITEM and BUFF show a text tooltip built from their table entry, EQUIP passes the server
	/// equip_info, CHARGE shows nothing, and HERO hides any tooltip and opens the card detail UI
	/// instead, but only when the card index is found. tf anchors the tooltip or detail view.
	/// </summary>
	public void Show_Tooltip(Transform tf)
	{
		if (currItem.item_type == HiddenShopItemType.ITEM)
		{
			ItemInfo info = ItemTable.GetItemInfo(currItem.item_index);
			UITooltip.ShowItemText(info.GetItemName, info.GetTooltip, tf);
		}
		else if (currItem.item_type == HiddenShopItemType.EQUIP)
		{
			UITooltip.ShowEquipText(currItem.equip_info, tf);
		}
		else if (currItem.item_type == HiddenShopItemType.CHARGE)
		{
		}
		else if (currItem.item_type == HiddenShopItemType.BUFF)
		{
			CampaignBuffInfo info = CampaignBuffTable.GetCampaignBuffInfo(currItem.item_index);
			UITooltip.ShowItemText(info.GetName, info.GetTip, tf);
		}
		else if (currItem.item_type == HiddenShopItemType.HERO)
		{
			UITooltip.Hide();
			CardInfo cardInfo = CardTable.GetCardInfo(currItem.item_index);
			if (cardInfo != null)
			{
				var ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
				ui.SetHero(true, cardInfo, 1, texEquipHeroIcon.transform);
			}
		}
	}

	/// <summary>
	/// Checks run in order: the currency check applies to every type, and the slot checks for EQUIP
	/// or HERO run only after it passes, because of the else-if chain. Any failed check shows a
	/// 2-second notice and returns before the confirmation dialog.
	/// </summary>
	public void Click_Buy()
	{
		if (!MonoSingleton<UserInfo>.Instance.CheckItemCount(currItem.price_type, currItem.price_value))
		{
			string msg = MessageManager.GetMessage(MessageID.eNotEnough_Goods_Index, new object[]{mPriceItemInfo.GetItemName});
			MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2.0f);
			return;
		}
		else if (currItem.item_type == HiddenShopItemType.EQUIP)
		{
			// The purchase is blocked once the owned count reaches the slot count, e.g. 50 equips
			// with 50 slots.
			if (MonoSingleton<UserInfo>.Instance.EquipList.Count >= MonoSingleton<UserInfo>.Instance.EquipSlot)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Equip_Slot, 2.0f);
				return;
			}
		}
		else if (currItem.item_type == HiddenShopItemType.HERO)
		{
			if (MonoSingleton<UserInfo>.Instance.CardList.Count >= MonoSingleton<UserInfo>.Instance.CardSlot)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Hero_Slot, 2.0f);
				return;
			}
		}

		MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAsk_BuyItem, (ok) =>
		{
			// The packet is sent only after the player confirms the dialog.
			if (ok == false) return;

		    var buySend = new BuyHiddenShopItemPacket(ListNum);
		    MonoSingleton<NetworkManager>.Instance.Send(buySend, packet =>
		    {
		        // The reply is parsed together with currItem. A nonzero ErrorCode does nothing
		        // here. Status 0 turns on the sold-out marker and shows a notice naming what was
		        // bought. Status 1 closes the black market UI through its escape handler. Any
		        // other status does nothing.
		        var buyReceive = new BuyHiddenShopItemPacket(packet, currItem);
			    if (buyReceive.ErrorCode == 0)
		        {
			        if (buyReceive.Status == 0)
			        {
					    NGUITools.SetActive(goSoldOut, true);

					    string msg = string.Empty;
					    switch (currItem.item_type)
					    {
						    case HiddenShopItemType.ITEM:
								ItemInfo itemInfo = ItemTable.GetItemInfo(currItem.item_index);
							    msg = MessageManager.GetMessage(MessageID.eBuy_Shop_Result, new object[]{itemInfo.GetItemName});
							    break;

						    case HiddenShopItemType.EQUIP:
							    msg = MessageManager.GetMessage(MessageID.eBuy_Shop_Result, new object[]{currItem.equip_info.equipInfo.GetEquipName});
							    break;

						    case HiddenShopItemType.CHARGE:
							    ShopInfo shopInfo = ShopTable.GetShopInfo(currItem.item_index);
							    msg = MessageManager.GetMessage(MessageID.eBuy_Shop_Result, new object[]{shopInfo.GetName});
							    break;

						    case HiddenShopItemType.HERO:
							    CardInfo cardInfo = CardTable.GetCardInfo(currItem.item_index);
							    // Heroes use a separate message that takes the grade before the
							    // name.
							    msg = MessageManager.GetMessage(MessageID.eBuy_Hero_Direct_Result, new object[]{cardInfo.grade, cardInfo.GetName});
							    break;

						    case HiddenShopItemType.BUFF:
							    CampaignBuffInfo buffInfo = CampaignBuffTable.GetCampaignBuffInfo(currItem.item_index);
							    msg = MessageManager.GetMessage(MessageID.eBuy_Shop_Result, new object[]{buffInfo.GetName});
							    break;
					    }
					    MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2.0f);
			        }
				    else if (buyReceive.Status == 1)
				    {
					    var blackmarketUi = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.BlackMarketUI, false) as BlackMarketUI;
					    blackmarketUi.Event_ESC();
				    }
		        }
		    });
		}, true);
	}
}
