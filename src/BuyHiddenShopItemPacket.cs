/*
 * Builds the purchase request for one hidden-shop slot and applies the server's answer on the
 * client. The request constructor sends only the slot position. The response constructor reads
 * error and status. On status 0 it charges the price, grants the reward by the response's item
 * type, marks the passed Server_HiddenShop_Item as bought, and raises hero-challenge and diamond
 * analytics events. The sItem passed in must be the entry that was requested, because its index,
 * count and equip info decide what is granted.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class BuyHiddenShopItemPacket : Packet
{
	public int Status;
	
	/// <summary>
	/// The server takes a one-based slot, so a zero-based position 0 is sent as 1.
	/// </summary>
	public BuyHiddenShopItemPacket(int position)
	{
		/* Parameter */
		AddValue("position", (long)(position + 1));
		
		/* 패킷 종류 */
		PacketID = PacketType.Req_Buy_Hiddenshop_Item;
		ResID = PacketType.Res_Buy_Hiddenshop_Item;
	}
	
	public BuyHiddenShopItemPacket(Packet packet, Server_HiddenShop_Item sItem)
		: base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error");
		
		if (ErrorCode == 0)
		{
			Status = GetValueToInt("status");
			
			/* 상품 구매 */
			if (Status == 0)
			{
				int ubt = GetValueToInt("ubt");
				int ubv = GetValueToInt("ubv");
				int tbv = GetValueToInt("tbv");
				MonoSingleton<UserInfo>.Instance.SetItemCount(true, ubt, tbv); // 비용
				
				/* UI 갱신 */
				TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
				if (topUI != null)
				{
					// The top bar receives the negated price as its change, e.g. ubv 50 gives a
					// change of -50.
					topUI.ValueChange((ItemIndexType)ubt, -ubv);
				}

				/* Data 갱신 */
				HiddenShopItemType type = (HiddenShopItemType)GetValueToInt("it");
				switch (type)
				{
				case HiddenShopItemType.ITEM:
					MonoSingleton<UserInfo>.Instance.SetItemCount(false, sItem.item_index, sItem.item_count); // 보상
					break;
				case HiddenShopItemType.EQUIP:
					// The uid comes from the response and is written into sItem's equip info. The
					// equip is added to the user only when the uid is positive, while the grade
					// check below runs either way.
					sItem.equip_info.uid = GetValueToLong("uid");
					if (sItem.equip_info.uid > 0)
					{
						MonoSingleton<UserInfo>.Instance.AddEquip(sItem.equip_info);
					}
					
					/** For 업적 체크 */
					if (sItem.equip_info.equipInfo.grade == 5)
					{
						MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_DDT_GET_5EQ_HID, 1);
					}
					break;
				case HiddenShopItemType.CHARGE:
					int tiq = GetValueToInt("tiq");
					
					ShopInfo shopInfo = ShopTable.GetShopInfo(sItem.item_index);
					MonoSingleton<UserInfo>.Instance.SetItemCount(true, shopInfo.product_index, tiq);

					int eta = GetValueToInt("eta_i");
					
					// The stamina timer lasts eta_i minus packet.PauseTime, e.g. 600 and 15 give
					// 585.
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA,
					                                               sItem.item_index,
					                                               eta - packet.PauseTime);
					break;
				case HiddenShopItemType.HERO:
					long cu = GetValueToLong("uid");
					UserCardInfo userCardInfo = new UserCardInfo();
					userCardInfo.CreateNewCard(cu, sItem.item_index);

					if (cu > 0)
					{
						MonoSingleton<UserInfo>.Instance.AddCard(userCardInfo);
					}
					break;
				case HiddenShopItemType.BUFF:
					CampaignBuffInfo campaignBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(sItem.item_index);
					if (campaignBuffInfo == null)
					{
						// Without a buff table entry the constructor returns here, so is_bought,
						// the hero-challenge update and the analytics event below are all skipped.
						return;
					}
					S_CampaignBuff sBuff = new S_CampaignBuff();
					sBuff.buff_index = campaignBuffInfo.index;
					sBuff.remainingTime = campaignBuffInfo.duration_time - (int)packet.PauseTime;
					
					MonoSingleton<UserInfo>.Instance.AddCampaignBuff(campaignBuffInfo, sBuff);
					break;
				}

				sItem.is_bought = true;
				
				/* 업적 체크 */
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true,
				                                                        3, AchievementEventType.eHC_3D_BUY_HS_ITEM, 1);

				/* GA */
				if (ubt == (int)ItemIndexType.DIAMOND)
				{
					GameAnalytics.traceEvent("다이아몬드 사용",
					                         "암상인",
					                         TraceEventType.DiamondType.HS_SubType.GetSubType(type),
					                         string.Empty, ubv);
				}
			}
			else if (Status == 1)
			{
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNot_Exist_HiddenShop);
			}
			else if (Status == 2)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Equip_Slot, 2.0f);
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
