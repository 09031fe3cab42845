/*
 * Client copy of one hidden-shop slot, filled from a JSON object by CreateItem. It holds the price
 * type and value, the item type, then equip info, index and count, or index alone depending on
 * that type, and finally the bought flag.
 */
using UnityEngine;

using Boomlagoon.JSON;

public class Server_HiddenShop_Item
{
	public int price_type;
	public int price_value;
	public HiddenShopItemType item_type;
    public int item_index;
    public int item_count;
	public S_EquipInfo equip_info;

    public bool is_bought;

	public Server_HiddenShop_Item()
	{
	}
	
	public void CreateItem(JSONObject jObj)
    {
        price_type = jObj.GetInt("pt");
		price_value = jObj.GetInt("pv");

        item_type = (HiddenShopItemType)jObj.GetInt("it");
        switch (item_type)
        {
        case HiddenShopItemType.EQUIP:
            equip_info = new S_EquipInfo();
            equip_info.CreateEquip(jObj, 3);
            break;
        case HiddenShopItemType.ITEM:
            item_index = jObj.GetInt("ii");
            item_count = jObj.GetInt("iq");
            break;
        default:
            item_index = jObj.GetInt("ii");
            break;
        }

        is_bought = jObj.GetBoolean("b");
    }
}
