/*
 * Requests the regular shop catalogue and rebuilds three user collections from the reply: ShopList
 * grouped by category, BoughtItemList and GiftCountList. The response constructor clears all
 * three, stores msps, then parses si, bi and pi in that order. Both si and pi feed ShopList, with
 * pi entries placed in the ePackage category, and both start new-mark and expiry timers per shop
 * index. An error during loading passes GameManager's ResetApp to ShowErrorMessage.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// One catalogue entry as parsed from si or pi: its category, shop index and vip point value.
/// </summary>
public class S_ShopItemData
{
	public ShopType category;
	public int shop_index;
	public int vip_point;
}

public class GetShopItemListPacket : Packet
{
	/* REQ */
	public GetShopItemListPacket()
	{
		/* 패킷 종류 */
		PacketID = PacketType.Req_Get_Shop_Item_List;
		ResID = PacketType.Res_Get_Shop_Item_List;
	}

	/* RES */
	public GetShopItemListPacket(Packet packet, bool isLoading = false)
		: base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error");

		if (ErrorCode == 0)
		{
			// Clearing first means each response replaces the previous shop state instead of
			// merging with it.
			MonoSingleton<UserInfo>.Instance.ShopList.Clear();
			MonoSingleton<UserInfo>.Instance.BoughtItemList.Clear();
			MonoSingleton<UserInfo>.Instance.GiftCountList.Clear();

			MonoSingleton<UserInfo>.Instance.MileageShopTime = GetValueToInt("msps", false);

			/* 상점 상품 리스트 */
			Parsing_ShopItems(packet.PauseTime);

			/* 구매 리스트 */
			Parsing_BoughtItems();

			/* 패키지 상품 리스트 */
			Parsing_PackageItems(packet.PauseTime);
		}
		/* Error */
		else if (isLoading)
		{
			/* 예외의 경우. 재접. */
			ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
		}
		else
		{
			ShowErrorMessage();
		}
	}

	private void Parsing_ShopItems(long pauseTime)
	{
		JSONArray jShopItems = GetJSONArray("si");
		
		/* 
		 * jShopItems
		 * 
		 * { "ic":104,"ii":2000,"vp":5	}, ...
		 */
		if (jShopItems != null)
		{
			for (int i = 0; i < jShopItems.Length; ++i)
			{
				JSONObject jObj = jShopItems[i].Obj;
				
				S_ShopItemData sItemData = new S_ShopItemData();
				sItemData.category = (ShopType)jObj.GetInt("ic");
				sItemData.shop_index = jObj.GetInt("ii");
				sItemData.vip_point = jObj.GetInt("vp");
				
				List<S_ShopItemData> sLlistData;
				// Entries are grouped by category: the first entry of a category creates its list
				// and later ones append, so ShopList holds one list per category in arrival order.
				if (MonoSingleton<UserInfo>.Instance.ShopList.TryGetValue(sItemData.category, out sLlistData) == false)
				{
					sLlistData = new List<S_ShopItemData>();
					MonoSingleton<UserInfo>.Instance.ShopList.Add(sItemData.category, sLlistData);
				}
				sLlistData.Add(sItemData);
				
				/* 최초 등장 시간(신규 마크) */
				if (jObj.ContainsKey("eli"))
				{
					int eli = jObj.GetInt("eli");
					// Timers are keyed by shop_index and last eli minus pauseTime, e.g. eli 120
					// with pauseTime 10 starts a 110 timer.
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SHOP_ITEM_INIT, sItemData.shop_index, eli - pauseTime);
				}
				
				/* 최종 구매 기한(페이지 별 사라지는 시간) */
				if (jObj.ContainsKey("ee"))
				{
					int ee = jObj.GetInt("ee", false);
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SHOP_ITEM_EXPIRE, sItemData.shop_index, ee - pauseTime);
				}
			}
		}
	}

	private void Parsing_PackageItems(long pauseTime)
	{
		JSONArray jPackageItems = GetJSONArray("pi");
		if (jPackageItems != null)
		{
			for (int i = 0, imax = jPackageItems.Length; i < imax; ++i)
			{
				JSONObject jObj = jPackageItems[i].Obj;
				
				S_ShopItemData sItemData = new S_ShopItemData();
				// Package entries carry no ic field and all go under ShopType.ePackage; otherwise
				// the loop mirrors Parsing_ShopItems.
				sItemData.category = ShopType.ePackage;
				sItemData.shop_index = jObj.GetInt("ii");
				sItemData.vip_point = jObj.GetInt("vp");
				
				List<S_ShopItemData> sLlistData;
				if (MonoSingleton<UserInfo>.Instance.ShopList.TryGetValue(sItemData.category, out sLlistData) == false)
				{
					sLlistData = new List<S_ShopItemData>();
					MonoSingleton<UserInfo>.Instance.ShopList.Add(sItemData.category, sLlistData);
				}
				sLlistData.Add(sItemData);
				
				/* 최초 등장 시간(신규 마크) */
				if (jObj.ContainsKey("eli"))
				{
					int eli = jObj.GetInt("eli");
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SHOP_ITEM_INIT, sItemData.shop_index, eli - pauseTime);
				}
				
				/* 최종 구매 기한(페이지 별 사라지는 시간) */
				if (jObj.ContainsKey("ee"))
				{
					int ee = jObj.GetInt("ee", false);
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SHOP_ITEM_EXPIRE, sItemData.shop_index, ee - pauseTime);
				}
			}
		}
	}

	private void Parsing_BoughtItems()
	{
		JSONArray jBoughtItems = GetJSONArray("bi");
		if (jBoughtItems != null)
		{
			for (int i = 0, imax = jBoughtItems.Length; i < imax; ++i)
			{
				JSONObject jObj = jBoughtItems[i].Obj;
				
				int ii = jObj.GetInt("ii");
				int t = jObj.GetInt("t");
				
				MonoSingleton<UserInfo>.Instance.BoughtItemList.Add(ii, t);
				
				int ap = jObj.GetInt("ap", false);
				// Only entries whose ap is above zero are recorded in GiftCountList, so a zero ap
				// leaves no entry for that shop index.
				if (ap > 0)
				{
					MonoSingleton<UserInfo>.Instance.GiftCountList.Add(ii, ap);
				}
			}
		}
	}
}
