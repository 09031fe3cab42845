/*
 * Requests the hidden-shop listing. On status 0 it replaces the user's hidden-shop list with
 * Server_HiddenShop_Item entries parsed from items, and restarts the shop expiry timer; status 300
 * only shows a notice.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GetHiddenShopItemsPacket : Packet
{
	public int Status;

	/* REQ */
	public GetHiddenShopItemsPacket()
	{
		/* 패킷 종류 */
		PacketID = PacketType.Req_Get_Hiddenshop_Items;
		ResID = PacketType.Res_Get_Hiddenshop_Items;
	}

	/* RES */
	public GetHiddenShopItemsPacket(Packet packet)
		: base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error");
		
		if (ErrorCode == 0)
		{
			Status = GetValueToInt("status");

			switch (Status)
			{
			case 0:
				// The list is cleared before parsing, so a refresh replaces entries rather than
				// appending them; for any status other than 0 the list is left unchanged.
				MonoSingleton<UserInfo>.Instance.HiddenShopItemList.Clear();
				
				int eta_expire = GetValueToInt("eta_expire");
				MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.HIDDEN_SHOP, 0, eta_expire - packet.PauseTime);

				/** for GM Menu */
				MonoSingleton<UserInfo>.Instance.HSRefreshCount = GetValueToInt("trt");

				JSONArray jShopItems = GetJSONArray("items");
				for (int i = 0, imax = jShopItems.Length; i < imax; ++i)
				{
					JSONObject jObj = jShopItems[i].Obj;
					Server_HiddenShop_Item sItem = new Server_HiddenShop_Item();
					sItem.CreateItem(jObj);
					MonoSingleton<UserInfo>.Instance.HiddenShopItemList.Add(sItem);
				}
				break;
			case 300:
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNot_Exist_HiddenShop, 2.0f);
				break;
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
