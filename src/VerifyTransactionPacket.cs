/*
 * Verifies a store purchase by sending the market type, the tuid and dp from registration, the
 * transaction id, the product id and the receipt. When the reply has no error, status 0 and an
 * sii, it logs the purchase to analytics. It then updates the VIP level and points, the mileage,
 * and the counts of granted basic items.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class VerifyTransactionPacket : Packet
{
	public int Status						{ get; set; }
	public int GetMileage;
	
	public VerifyTransactionPacket(long tuid, string t_id, string dp, string pid, string receipt)
	{
		AddValue("store", (int)MonoSingleton<GameSetting>.Instance.MarketType);				// 현재 구동 중인 마켓 타입
		AddValue("tuid", tuid);																// 등록 요청 시 받은 tuid
		AddValue("t_id", t_id);																// 트랜잭션 아이디
		AddValue("dp", dp);																	// 등록 요청 시 받은 dp
		AddValue("pid", pid);																// 유니티 상품 아이디
		AddValue("receipt", receipt);														// 마켓에 요청한 receipt
		
		this.PacketID	= PacketType.Req_Verify_Transaction;
		this.ResID		= PacketType.Res_Verify_Transaction;
	}
	
	public VerifyTransactionPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = GetValueToInt("error");
		if(this.ErrorCode == 0)
		{
			Status = GetValueToInt("status");
			// A status of 0 without sii applies nothing; only Status is set for the caller.
			if(Status == 0 && ContainsKey("sii"))
			{
				// 구매 결과 추적 이벤트 호출
				int sii = GetValueToInt("sii");
				TraceIAP(sii);

				Parsing_Point();
				Parsing_Mileage();
				Parsing_Item(sii);
			}
		}
		else
			ShowErrorMessage();
	}


	void Parsing_Point()
	{
		MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel = GetValueToInt("vl");
		MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point = GetValueToInt("tvp");
	}


	void Parsing_Mileage()
	{
		// Mileage fields are read only when get_mil is present, so GetMileage otherwise keeps its
		// default of 0.
		if(ContainsKey("get_mil"))
		{
			GetMileage = GetValueToInt("get_mil");
			MonoSingleton<UserInfo>.Instance.Mileage = GetValueToInt("total_mil");
		}
	}
	
	
	void Parsing_Item(int sii)
	{
		JSONArray array_items = GetJSONArray("items");
		if(array_items != null)
		{
			for(int i = 0, max = array_items.Length; i < max; i++)
			{
				JSONObject jObj = array_items[i].Obj;
				
				int get_item_type		= jObj.GetInt("git");				// 획득 아이템 타입
				int get_item_index		= jObj.GetInt("gii");				// 획득 아이템 인덱스
				int get_item_quantity	= jObj.GetInt("giq");				// 획득 아이템 수량
				
				// Only type 1 entries are applied. SetItemCount gets false and the granted
				// quantity here, while the shop reply passes true with a new total.
				if(get_item_type == 1)		// 1: 기본 아이템
				{
					// 재화 증감
					MonoSingleton<UserInfo>.Instance.SetItemCount(false, get_item_index, get_item_quantity);
					
					TopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
					if(ui != null)
						ui.ValueChange((ItemIndexType)get_item_index, get_item_quantity);

					if(get_item_index == 1002)
					{
						ShopInfo info = ShopTable.GetShopInfo(sii);
						GameAnalytics.traceEvent("다이아몬드 획득", "충전", info == null? "Unknown" : info.GetName, string.Empty, get_item_quantity);
					}
				}
			}
		}
	}


	void TraceIAP(int shopIndex)
	{
		bool korean			= OptionConfig.Language == LanguageType.KOREAN;
		string name			= string.Empty;
		float price			= 0f;

		// Indexes below 200 are priced from the package table and others from the shop table. If
		// neither lookup yields a price above 0, nothing is sent; the currency is KRW for Korean
		// and USD otherwise.
		bool isPackageIndex = shopIndex < 200;
		if(isPackageIndex)
		{
			// 패키지
			PackageInfo pInfo = PackageTable.GetPackageInfo(shopIndex);
			if(pInfo != null)
			{
				price = Utility.GetCachePriceValue(pInfo.price_value);
				name = pInfo.GetName;
			}
		}
		else
		{
			ShopInfo sInfo = ShopTable.GetShopInfo(shopIndex);
			if(sInfo != null)
			{
				price = Utility.GetCachePriceValue(sInfo.price_value);
				name = sInfo.GetName;
			}
		}

		if(price > 0f)
			GameAnalytics.tracePurchase(name, price, price, korean ? "KRW" : "USD");
	}
}
