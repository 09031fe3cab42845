/*
 * Buys a shop item through the admin request and applies the reply. On status 0 the constructor
 * updates VIP level and points, then mileage, then either items or equipment depending on the
 * product, keeping what was received in the public Get fields. Statuses 1 to 6 and 100 show a
 * dialog, and any other status does nothing.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GMPurchaseShopItemPacket : Packet
{
	public int Status;
	
	public int GetMileage;
	public int GetItemIndex;
	public int GetItemCount;
	public S_EquipInfo GetEquip;
	
	public GMPurchaseShopItemPacket(int sii)
	{
		AddValue("sii", sii);
		
		PacketID = PacketType.Req_Admin_Purchase_Shop_Item;
		ResID = PacketType.Res_Admin_Purchase_Shop_Item;
	}
		
	public GMPurchaseShopItemPacket(Packet packet, ShopType type, int id, ShopInfo info = null) : base(packet.DataByte, packet.PacketID)
	{
		//레벨/포인트처리
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			Status = GetValueToInt("status", true);
			switch(Status)
			{
				case 0:
					Parsing_Point(type, id);
					Parsing_Mileage();
					
					// Random boxes branch on box type: ITEM parses items, EQUIP parses equipment,
					// and any other box type parses nothing. Non-random products, or a null info,
					// parse items.
					if(info != null && info.product_type == ProductType.RANDOMBOX)
					{
						RandomBoxInfo rbInfo = RandomBoxTable.GetRandomBoxInfo(info.product_index);
						
						if(rbInfo.box_type == RandomBoxInfo.BoxType.ITEM)
						{
							Parsing_Item();
						}
						else if(rbInfo.box_type == RandomBoxInfo.BoxType.EQUIP)
						{
							Parsing_Equip();
						}
					}
					else
					{
						Parsing_Item();
					}
					
					break;
					
				case 1: //처리에러
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_Not_Exist_ShopItem);
					break;
					
				case 2: //구매재화 부족
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Goods);
					break;
					
				case 3: //구매수량 에러
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_Over_BuyCount);
					break;
					
				case 4: //VIP 레벨 제한
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_Limit_VIP);
					break;
					
				case 5: //캐릭터 인벤 check
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Hero_Slot);
					break;
					
				case 6: //장비 인벤 check
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Equip_Slot);
					break;

				case 100:	//서비스 풀 때가 아님
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_Package_NoServiceVersion);
					break;
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
	
	void Parsing_Point(ShopType type, int id)
	{
		// origin is captured before vip_point is overwritten so a first purchase can be detected.
		// For example, origin 0 and tvp 30 traces the event, while origin 30 and tvp 60 does not.
		int origin = MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point;
		
		MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel = GetValueToInt("vl", true);
		MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point = GetValueToInt("tvp", true);
		
		int recent = MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point;
		
		bool isFirst = (origin <= 0 && recent > 0);
		if(isFirst)
		{
			GameAnalytics.traceEvent("첫구매", type.ToString(), id.ToString(), string.Empty, MonoSingleton<UserInfo>.Instance.Level);
		}
	}
	
	void Parsing_Mileage()
	{
		// Mileage is only touched when the reply has get_mil; otherwise GetMileage stays 0 and
		// UserInfo.Mileage is unchanged.
		if(ContainsKey("get_mil"))
		{
			GetMileage = GetValueToInt("get_mil", true);
			MonoSingleton<UserInfo>.Instance.Mileage = GetValueToInt("total_mil", true);
		}
	}
	
	void Parsing_Item()
	{
		JSONArray list = GetJSONArray("items", true);
		if(list != null)
		{
			for(int i = 0, max = list.Length; i < max; ++ i)
			{
				JSONObject obj = list[i].Obj;
				
				int get_type = obj.GetInt("git", true);
				int itemIndex = obj.GetInt("gii", true);
				int getCount = obj.GetInt("giq", true);
				
				// Only entries with git 1 update the stored count and the top bar; other types are
				// read but only end up in GetItemIndex and GetItemCount.
				if(get_type == 1) //재화
				{
					MonoSingleton<UserInfo>.Instance.SetItemCount(false, itemIndex, getCount);
					
					TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
					if(topUI != null) topUI.ValueChange((ItemIndexType)itemIndex, getCount);
				}
				
				// These are overwritten on each pass, so with several entries they hold the last
				// one.
				GetItemIndex = itemIndex;
				GetItemCount = getCount;
			}
		}
	}
	
	void Parsing_Equip()
	{
		JSONArray list = GetJSONArray("gi", true);
		if(list != null)
		{
			for(int i = 0; i < list.Length; ++ i)
			{
				JSONObject obj = list[i].Obj;
				// Each entry gets a fresh S_EquipInfo built with CreateEquip(obj, 1) and added to
				// the inventory, so GetEquip ends as the last one.
				GetEquip = new S_EquipInfo();
				GetEquip.CreateEquip(obj, 1);
				
				MonoSingleton<UserInfo>.Instance.AddEquip(GetEquip, true);
			}
		}
	}
}
