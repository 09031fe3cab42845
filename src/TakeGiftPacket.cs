/*
 * Claims one mailbox gift and applies what the server returns. The request sends the gift uid and
 * item index. On status 0 the response dispatches on git to grant an item, hero, equip, buff,
 * hidden-shop access or random-box content, and exposes the item index, count, equip and level-up
 * flag through public fields. Failure statuses 1, 3, 4 and 5 map to notices. A nonzero error shows
 * the error message unless isAllRecv is set. Diamond items also pass through TraceEvent for
 * analytics by gift source.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;

public class TakeGiftPacket : Packet
{
	public int StatusCode;

	/// <summary>
	/// GetItemIndex and GetItemCount are set only by TakeItem, GetEquip only by TakeEquip, and
	/// IsLevelUp only on the level path of TakeItem; otherwise they keep their defaults.
	/// </summary>
	public int GetItemIndex;
	public int GetItemCount;
	public S_EquipInfo GetEquip;
	public bool IsLevelUp;

	/* 우편 수령 요쳥 */
	public TakeGiftPacket(S_GiftInfo info)
	{
		/* Parameter */
		AddValue("gu", info.uid);
		AddValue("ii", (long)info.item_index); /* For 코드 체크 */
		
		
		/* 패킷 종류 */
		PacketID = PacketType.Req_Take_Gift;
		ResID = PacketType.Res_Take_Gift;
	}

	/* 우편 수령 응답 */
	public TakeGiftPacket(Packet packet, S_GiftInfo info, bool isAllRecv = false)
		: base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error");
		
		if (ErrorCode == 0)
		{
			StatusCode = GetValueToInt("status");
			
			/* 우편 수령 성공 */
			if (StatusCode == 0)
			{
				S_GiftInfo.GiftType type = (S_GiftInfo.GiftType)GetValueToInt("git");
				// gii is passed on to the item, hero, buff and random-box handlers; TakeEquip and
				// TakeHiddenShop do not use it.
				int g_index = GetValueToInt("gii", false); /* 아이템 전용 */
				switch (type)
				{
				case S_GiftInfo.GiftType.ITEM:
					TakeItem(g_index, info, packet.PauseTime, true);
					break;
				case S_GiftInfo.GiftType.HERO:
					TakeHero(g_index);
					break;
				case S_GiftInfo.GiftType.EQUIP:
					TakeEquip(info);
					break;
				case S_GiftInfo.GiftType.BUFF:
					TakeBuff(g_index, packet.PauseTime);
					break;
				case S_GiftInfo.GiftType.HIDDEN_SHOP:
					TakeHiddenShop(packet.PauseTime);
					break;
				case S_GiftInfo.GiftType.RANDOM_BOX:
					{
						// The random box is looked up by the gift's own item_index rather than by
						// gii. An unknown box, or a box of another type, grants nothing on the
						// client, and item content is applied without the top-bar change.
						RandomBoxInfo randomInfo = RandomBoxTable.GetRandomBoxInfo(info.item_index);
						if (randomInfo != null)
						{
							if (randomInfo.box_type == RandomBoxInfo.BoxType.ITEM)
							{
								TakeItem(g_index, info, packet.PauseTime, false);
							}
							else if (randomInfo.box_type == RandomBoxInfo.BoxType.EQUIP)
							{
								TakeEquip(info);
							}
						}
					}
					break;
				}
			}
			/* 우편 수령 실패 */
			else
			{
				/* 메시지 출력 */
				MessageID msgID = MessageID.eNone;
				switch (StatusCode)
				{
				case 1:
					msgID = MessageID.eMail_Already_Recv;
					break;
				case 3:
					msgID = MessageID.eNotEnough_Hero_Slot;
					break;
				case 4:
					msgID = MessageID.eNotEnough_Equip_Slot;
					break;
				case 5:
					msgID = MessageID.eMailBox_Already_BlackMarket;
					break;
				}
				
				// Status codes with no mapping, such as 2, leave msgID at eNone and show no
				// notice.
				if (msgID != MessageID.eNone)
				{
					MonoSingleton<UIManager>.Instance.ShowNotice(msgID, 2.0f);
				}
			}
		}
		/* 우편 수령 실패 - Server Data Error */
		else if (!isAllRecv)
		{
			ShowErrorMessage();
		}
	}

	/* 아이템 받기 */
	private void TakeItem(int gii, S_GiftInfo info, long pauseTime, bool isShowAnim)
	{
		int giq = GetValueToInt("giq"); // 선물 아이템 획득 갯수
		int tiq = GetValueToInt("tiq"); // 총 아이템 갯수
		
		GetItemIndex = gii;
		GetItemCount = giq;
		// GetItemCount exposes giq, whereas SetItemCount is called with tiq.
		MonoSingleton<UserInfo>.Instance.SetItemCount(true, gii, tiq);
		
		if(gii == 1009) // Level
		{
			int level = GetValueToInt("ul");
			
			// The stored level is compared before it is overwritten: a server ul of 12 against a
			// stored 11 sets IsLevelUp true, and an equal level leaves it false.
			IsLevelUp = MonoSingleton<UserInfo>.Instance.Level < level;
			
			MonoSingleton<UserInfo>.Instance.Level = level;
			
			if (IsLevelUp)
			{
				int total_cp = GetValueToInt("total_cp");
				int total_bp = GetValueToInt("total_bp");
				int total_kp = GetValueToInt("total_kp");
				// The deltas are computed before Energy, Key and Sword are overwritten. For
				// example, total_cp 30 with Energy 12 gives 18, which the top bar then shows as
				// the change.
				int totalEnergyChargingCount = total_cp - MonoSingleton<UserInfo>.Instance.Energy;
				int totalKeyChargingCount = total_bp - MonoSingleton<UserInfo>.Instance.Key;
				int totalSwordChargingCount = total_kp - MonoSingleton<UserInfo>.Instance.Sword;

				MonoSingleton<UserInfo>.Instance.Energy = total_cp;
				MonoSingleton<UserInfo>.Instance.Key = total_bp;
				MonoSingleton<UserInfo>.Instance.Sword = total_kp;
				
				int eta_cp = GetValueToInt("eta_cp");
				int eta_bp = GetValueToInt("eta_bp");
				int eta_kp = GetValueToInt("eta_kp");
				
				
				/* 스태미나 갱신 */
				MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, (long)ItemIndexType.ENERGY, eta_cp - pauseTime);
				MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, (long)ItemIndexType.KEY, eta_bp - pauseTime);
				MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, (long)ItemIndexType.SWORD, eta_kp - pauseTime);

				TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
				if (topUI != null)
				{
					topUI.ValueChange(ItemIndexType.ENERGY, totalEnergyChargingCount);
					topUI.ValueChange(ItemIndexType.KEY, totalKeyChargingCount);
					topUI.ValueChange(ItemIndexType.SWORD, totalSwordChargingCount);
					topUI.LevelUp();
				}
			}
			
		}
		else if(gii == (int)ItemIndexType.POINT) // VIP_POINT
		{
			// Only the VIP level is refreshed here; the item count itself was already set by
			// SetItemCount above.
			MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel = GetValueToInt("vl");
			/* UI 갱신 */
			MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI) as MainUI;
			if (mainUI != null)
			{
				mainUI.GetUserInfoUI.Update_VIP();
			}
		}
		else
		{
			/* 스태미나 갱신 */
			if (MonoSingleton<UserInfo>.Instance.IsStamina(gii))
			{
				// Only items that UserInfo reports as stamina get a refill timer, keyed by the
				// item index and lasting eta_i minus pauseTime.
				int eta = GetValueToInt("eta_i", false);
				MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, gii, eta - pauseTime);
			}
			
			/* UI 갱신 */
			if (isShowAnim)
			{
				// The top-bar change is shown only when isShowAnim is true, which the random-box
				// path turns off.
				TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
				if (topUI != null)
				{
					topUI.ValueChange((ItemIndexType)gii, giq);
				}
			}

			/* TraceEvent */
			if (gii == (int)ItemIndexType.DIAMOND)
			{
				TraceEvent(info, giq);
			}
		}
	}
	
	/* 영웅 받기 */
	private void TakeHero(int gii)
	{
		// The new card takes its uid from cu and its hero index from the gift's gii.
		long uuid = GetValueToLong("cu");
		
		UserCardInfo userCardInfo = new UserCardInfo();
		userCardInfo.CreateNewCard(uuid, gii);
		MonoSingleton<UserInfo>.Instance.AddCard(userCardInfo);
	}

	/* 장비 받기 */
	private void TakeEquip(S_GiftInfo info)
	{
		GetEquip = new S_EquipInfo();
		// The equip is built from this packet's own response fields, not from the info argument.
		GetEquip.CreateEquip(this);
		MonoSingleton<UserInfo>.Instance.AddEquip(GetEquip);
	}

	/* 강화 버프 받기 */
	private void TakeBuff(int gii, long pauseTime)
	{
		CampaignBuffInfo campaignBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(gii);
		if (campaignBuffInfo != null)
		{
			S_CampaignBuff sBuff = new S_CampaignBuff();
			sBuff.buff_index = campaignBuffInfo.index;
			// The remaining buff time is the table duration minus pauseTime, e.g. 3600 and 40 give
			// 3560. The buff UI is refreshed only after the buff is added.
			sBuff.remainingTime = campaignBuffInfo.duration_time - (int)pauseTime;
			
			MonoSingleton<UserInfo>.Instance.AddCampaignBuff(campaignBuffInfo, sBuff);

			/* UI Refresh */
			MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI) as MainUI;
			if (mainUI != null)
			{
				mainUI.GetBuffUI.Update_UI();
			}
		}
	}

	/* 상점 실행 권한 받기 */
	private void TakeHiddenShop(long pauseTime)
	{
		int eta = GetValueToInt("eta_i", false);
		// Access is granted only while time remains. eta_i 300 with pauseTime 20 starts a 280
		// timer, while eta_i 10 with pauseTime 20 starts nothing and leaves the menu untouched.
		float leftExpireTime = eta - pauseTime;
		
		if (leftExpireTime > 0)
		{
			/* Create Timer */
			MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.HIDDEN_SHOP, 0, leftExpireTime);
			
			MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI) as MainUI;
			if (mainUI != null)
			{
				mainUI.GetMenuUI.Update_UI();
			}
		}
	}

	/* For GA */
	private void TraceEvent(S_GiftInfo info, int giq) /* DiamondType */
	{
		// Each gift source maps to fixed analytics labels; sources not listed log nothing.
		switch (info.event_type)
		{
		case (int)GiftEvent.AttendTBA:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "출석체크",
			                         string.Empty, string.Empty,
			                         giq);
			break;
		case (int)GiftEvent.WorldConquest:
			// event_index is cast to RegionType to pick the reward label.
			RegionType rType = (RegionType)(int)info.event_index;
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "세계제패",
			                         TraceEventType.DiamondType.WC_SubType.GetRewardType(rType),
			                         string.Empty, giq);
			break;
		case (int)GiftEvent.ArenaReward:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "세계제패",
			                         "콜로세움",
			                         string.Empty, giq);
			break;
		case (int)GiftEvent.Attend:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "VIP 출석",
			                         string.Empty, string.Empty,
			                         giq);
			break;
		case (int)GiftEvent.Achievement:
			// The achievement category is event_index divided by 1000, so 3015 gives 3 and message
			// id 121003. The title comes from the normal or special table according to the
			// achievement's type, with Unknown as the fallback.
			int achType = (int)info.event_index / 1000;
			MessageID msgID = (MessageID)(121000 + achType);
			S_Achievement so;
			if (MonoSingleton<AchManager>.Instance.GetAchievementList.TryGetValue((AchievementEventType)info.event_index, out so))
			{
				AchievementLinkInfo achInfo = null;
				if (so.Type == AchManager.AchievementType.eNormal)
				{
					achInfo = AchievementNorMainTable.GetAchievementLinkInfo(so.ID);
				}
				else if (so.Type == AchManager.AchievementType.eSpecial)
				{
					achInfo = AchievementSpeMainTable.GetAchievementLinkInfo(so.ID);
				}
				
				/* GA Event */
				GameAnalytics.traceEvent("다이아몬드 획득",
				                         "업적",
				                         MessageManager.GetMessage(msgID),
				                         achInfo == null ? "Unknown" : achInfo.GetTitle,
				                         giq);
			}
			else
			{
				GameAnalytics.traceEvent("다이아몬드 획득",
				                         "업적",
				                         MessageManager.GetMessage(msgID),
				                         "Unknown",
				                         giq);
			}
			break;
		case (int)GiftEvent.Coupon:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "쿠폰",
			                         string.Empty, string.Empty,
			                         giq);
			break;
		case (int)GiftEvent.LevelReward:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "레벨 달성 선물",
			                         string.Empty, string.Empty,
			                         giq);
			break;
		case (int)GiftEvent.Package:
			// The package name is looked up by event_index, with Unknown when the table has no
			// entry.
			PackageInfo pInfo = PackageTable.GetPackageInfo((int)info.event_index);
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "패키지",
			                         pInfo == null ? "Unknown" : pInfo.GetName,
			                         string.Empty, giq);
			break;
		case (int)GiftEvent.FirstShopBonus:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "충전",
			                         "첫 결제 보너스",
			                         string.Empty, giq);
			break;
		case (int)GiftEvent.RealTimeEvent:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "이벤트",
			                         string.Empty, string.Empty,
			                         giq);
			break;
		case (int)GiftEvent.MaintenanceCompensation:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "점검 보상",
			                         string.Empty, string.Empty,
			                         giq);
			break;
		case (int)GiftEvent.GM_1:
		case (int)GiftEvent.GM_2:
			GameAnalytics.traceEvent("다이아몬드 획득",
			                         "GM 선물",
			                         string.Empty, string.Empty,
			                         giq);
			break;
		}
	}
}
