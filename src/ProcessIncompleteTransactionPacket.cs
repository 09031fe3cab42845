/*
 * Asks the server to confirm a store purchase and applies the confirmed result. The request always
 * sends the store type, and adds t_id, dp, pid and receipt only for the Google store. On status 0
 * with sii present, the response records purchase analytics, refreshes VIP level and points,
 * updates mileage, and grants each ITEM gift in items to the user and the top bar. A nonzero error
 * code is not reported to the user here.
 */
using UnityEngine;

public class ProcessIncompleteTransactionPacket : Packet
{
    /// <summary>
    /// Set from status only when error is 0; otherwise it keeps its default of 0.
    /// </summary>
    public int Status
    {
        get;
        private set;
    }

    /* 아이템 구매 시도에 대해 서버에 확정 처리 요쳥 */
    public ProcessIncompleteTransactionPacket(string t_id = "", string dp = "", string pid = "", string receipt = "")
    {
		AddValue("store", (long)MonoSingleton<GameSetting>.Instance.MarketType);
		if (MonoSingleton<GameSetting>.Instance.MarketType == StoreType.GOOGLE)
		{
			AddValue("t_id", t_id);
			AddValue("dp", dp);
			AddValue("pid", pid);
			AddValue("receipt", receipt);
			
			/* iOS의 경우. t_id, dp는 X */
		}

		/* 패킷 종류 */
        PacketID = PacketType.Req_Process_Incomplete_Transaction;
        ResID = PacketType.Res_Process_Incomplete_Transaction;
    }

    public ProcessIncompleteTransactionPacket(Packet packet, string pid)
        : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");

        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");

            // A status of 0 without sii grants nothing, so both conditions are needed for any
            // reward or analytics.
            if (Status == 0 && ContainsKey("sii"))
            {
                /* 결제 완료 */
                int sii = GetValueToInt("sii"); // 상품 index
				TraceIAP(sii);
                Parsing_Point(pid);

                // Mileage
                if (ContainsKey("total_mil"))
                {
                    MonoSingleton<UserInfo>.Instance.Mileage = GetValueToInt("total_mil");
                }

                // Receive Item, Diamond 
                Boomlagoon.JSON.JSONArray itemList = GetJSONArray("items");
                if (itemList != null)
                {
                    for (int i = 0, imax = itemList.Length; i < imax; ++i)
                    {
                        Boomlagoon.JSON.JSONObject jAry = itemList[i].Obj;

                        // Gifts of any type other than ITEM are read but skipped in this loop.
                        int git = jAry.GetInt("git"); // gift_type
                        int gii = jAry.GetInt("gii"); // gift_item_index
                        int giq = jAry.GetInt("giq"); // gift_item_count

                        /* Gift Type - 1 : Item */
                        if (git == (int)S_GiftInfo.GiftType.ITEM)
                        {
                            MonoSingleton<UserInfo>.Instance.SetItemCount(false, gii, giq);

                            // UI
                            TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
                            if (topUI != null)
                            {
                                topUI.ValueChange((ItemIndexType)gii, giq);
                            }

                            /* 다이아몬드 */
                            if (gii == 1002)
                            {
                                ShopInfo shopInfo = ShopTable.GetShopInfo(sii);
                                GameAnalytics.traceEvent("다이아몬드 획득",
                                                        "충전",
                                                        shopInfo == null ? "Unknown" : shopInfo.GetName,
                                                        string.Empty, giq);
                            }
                        }
                    }
                }
            }
        }
    }
	
	private void TraceIAP(int shopIndex)
	{
		// The currency passed to analytics follows the option language: KRW for Korean and USD
		// otherwise.
		bool isKORLang = OptionConfig.Language == LanguageType.KOREAN;
		
		string iapName = string.Empty;
		float iapPrice = 0.0f;
		
		// Indexes below 200 are looked up in the package table and the rest in the shop table. An
		// index with no entry leaves the price at 0, and then no purchase is traced.
		if (shopIndex < 200)
		{
			PackageInfo pInfo = PackageTable.GetPackageInfo(shopIndex);
			if (pInfo != null)
			{
				iapPrice = Utility.GetCachePriceValue(pInfo.price_value);
				iapName = pInfo.GetName;
			}
		}
		else
		{
			ShopInfo sInfo = ShopTable.GetShopInfo(shopIndex);
			if (sInfo != null)
			{
				iapPrice = Utility.GetCachePriceValue(sInfo.price_value);
				iapName = sInfo.GetName;
			}
		}
		
		if (iapPrice > 0.0f)
		{
			GameAnalytics.tracePurchase(iapName, iapPrice, iapPrice, isKORLang ? "KRW" : "USD");
		}
	}

    /// <summary>
    /// The old point total is captured before the update so that a first purchase can be
    /// recognised: old 0 and new 30 logs the event, while old 30 and new 60 does not.
    /// </summary>
    private void Parsing_Point(string pid)
    {
        /* For Only First */
        int o = MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point;

        /* 포인트 갱신 */
		MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel = GetValueToInt("vl");
		MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point = GetValueToInt("tvp"); // total_vp
		
		/* For Only First */
		int n = MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point;

		bool isFirstPaymeny = o <= 0 && n > 0;
		if (isFirstPaymeny)
		{
			GameAnalytics.traceEvent("첫구매",
									 pid,
			                         string.Empty, string.Empty,
			                         MonoSingleton<UserInfo>.Instance.Level);
		}
    }
}
