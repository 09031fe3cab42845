/*
 * Handles shop purchases and hidden-shop list refreshes. PurchaseShopItemPacket sends the shop
 * index, category, set flag and tpt, and its reply constructor branches on the server status. On
 * status 0 it updates VIP data, applies currency spent, records the purchase count for limited
 * items, then grants each returned item according to the shop entry's product type. Heroes and
 * equipment are collected in public lists for the caller; other statuses show a matching dialog.
 * RefreshHiddenShopItemPacket sends the current refresh count and cash and, on success, stores the
 * new values and logs the diamonds spent.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

// 상점(일반, 특별, 히든) 아이템 구매 요청
public class PurchaseShopItemPacket : Packet
{
	/// <summary>
	/// Server status from the reply; 0 means the purchase went through and the result fields below
	/// are filled.
	/// </summary>
	public int Status;
	public List<S_EquipInfo> GetEquipList = new List<S_EquipInfo>();
	/// <summary>
	/// Created only for hero-category purchases, before items are parsed; otherwise it stays null.
	/// </summary>
	public List<UserCardInfo> GetUserCardInfoList;
	public int GetItemIndex;
	public int GetItemCount;
	/// <summary>
	/// Set when a granted hero came back with a uid of 0 or less, in which case it was not added to
	/// the user's cards.
	/// </summary>
	public bool IsSlotOverflow;

	// 요청
	public PurchaseShopItemPacket(int shop_index, int category, bool isSet, int tpt)
	{
		AddValue("sii", shop_index);
		AddValue("c", category);
		AddValue("s", isSet ? 1 : 0);
		AddValue("tpt", tpt);

		this.PacketID = PacketType.Req_Purchase_Shop_Item;
		this.ResID = PacketType.Res_Purchase_Shop_Item;
	}

	// 응답
	public PurchaseShopItemPacket(Packet packet, bool isBuyLimit, ShopInfo info) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = GetValueToInt("error");
		if(this.ErrorCode == 0)
		{
			Status = GetValueToInt("status");
			// A status with no case here, such as 7, ends the switch with no dialog shown.
			switch(Status)
			{
			case 0:														// 성공
				if(info.category == ShopType.eHero)
					GetUserCardInfoList = new List<UserCardInfo>();

				// VIP 정보
				Parsing_Point(info.pid);
				// 상점에서 쓴 재화량
				Parsing_UseGoods(info);
				// 구매 목록 갱신
				if(isBuyLimit)
					Update_BoughtItems(info.index);
				// 상품 얻은 리스트
				Parsing_GetItems(info, packet.PauseTime);
				// 추가 영입 횟수(일일 영입 초기화 시 보여줄 횟수)
				MonoSingleton<UserInfo>.Instance.SEInfo.EmploymentCount = GetValueToInt("gpc");
				
				break;
			
			case 1: 													// 상품 정보 없음
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_Not_Exist_ShopItem);
				break;

			case 2:														// 재화 부족
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Goods);
				break;

			case 3:														// 구매 제한
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_Over_BuyCount);
				break;

			case 4:														// VIP 제한
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_Limit_VIP);
				break;

			case 5:														// 영웅 용병단 가득참
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Hero_Slot);
				break;

			case 6:														// 장비 슬롯 가득참
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Equip_Slot);
				break;

			case 100:													// 버전 오류
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_Package_NoServiceVersion);
				break;
			}
		}
		else
			ShowErrorMessage();
	}


	void Parsing_UseGoods(ShopInfo info)
	{
		JSONArray array_use_item = GetJSONArray("ui");
		if(array_use_item != null)
		{
			for(int j = 0; j < array_use_item.Length; j++)
			{
				JSONObject json = array_use_item[j].Obj;

				int use_item_index		= json.GetInt("uii");						// 아이템 인덱스
				int total_use_quantity	= json.GetInt("tiq");						// 유저가 보유한 전체 수량
				// The server sends the new total, so the amount used is derived against the stored
				// count before it is overwritten; for example, a reply total of 50 with 80 held
				// gives -30, which is passed to the top UI.
				int quantity			= total_use_quantity - MonoSingleton<UserInfo>.Instance.GetItemCount(use_item_index);				// 상점에서 쓴 량

				// 유저 정보 갱신
				MonoSingleton<UserInfo>.Instance.SetItemCount(true, use_item_index, total_use_quantity);

				TopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
				if(ui != null)
					ui.ValueChange((ItemIndexType)use_item_index, quantity);

				// Only item index 1002 is logged to analytics, with the category's subtype and the
				// quantity computed above.
				if(use_item_index == 1002)
				{
					// 다이아 사용 로그
					string subType = TraceEventType.DiamondType.Shop_SubType.GetSubType(info.category);
					GameAnalytics.traceEvent("다이아몬드 사용", "상점", subType, info.GetName, quantity);
				}
			}
		}
	}


	void Parsing_GetItems(ShopInfo info, long pauseTime)
	{
		JSONArray array_get_item = GetJSONArray("gi", true);
		
		if(array_get_item != null)
		{
			for(int i = 0; i < array_get_item.Length; i++)
			{
				JSONObject json = array_get_item[i].Obj;
				
				int item_index			= json.GetInt("ii");					// 아이템 인덱스

				// The branch depends on the shop entry's product type, not on anything in the item
				// JSON, so every entry of gi is handled the same way.
				switch(info.product_type)
				{
				case ProductType.ITEM:												// 기본 아이템
					SetItem(json, item_index, pauseTime, true);
					break;
				case ProductType.HERO:												// 영웅 카드
					SetHero(json, item_index, info.index);
					break;
				case ProductType.BUFF:												// 물약 즉시 사용
					SetBuff(item_index, pauseTime);
					break;
				case ProductType.SPECIFIC_HERO:										// 특정 영웅 카드 - 히든 상점 에만 등록되어 있음
					SetSpecificHero(json, item_index);
					break;
				case ProductType.RANDOMBOX:
					// Random boxes use the box table's type: item boxes update counts without the
					// top UI animation, equipment boxes add gear, and any other box type grants
					// nothing here.
					RandomBoxInfo random = RandomBoxTable.GetRandomBoxInfo(info.product_index);
					if(random.box_type == RandomBoxInfo.BoxType.ITEM)
						SetItem(json, item_index, pauseTime, false);
					else if(random.box_type == RandomBoxInfo.BoxType.EQUIP)
						SetEquip(json);
					break;
				case ProductType.EQUIP:
					SetEquip(json);
					break;
				}
			}
		}
	}


	void SetItem(JSONObject jObj, int ii, float pauseTime, bool isShowAnim)
	{
		// giq is the amount just granted and tiq the user's new total; only the total is written
		// to UserInfo, while the granted amount is kept for the caller and the UI.
		int quantity		= jObj.GetInt("giq", false);												// 해당 아이템 수량
		int total_quantity	= jObj.GetInt("tiq", false);												// 유저의 해당 아이템 전체 수량

		// These are overwritten for each item, so after several item entries they hold only the
		// last one.
		GetItemIndex = ii;
		GetItemCount = quantity;

		// 유저 정보 갱신 - 보유 수량
		MonoSingleton<UserInfo>.Instance.SetItemCount(true, ii, total_quantity);
		
		// Items that IsStamina reports have their recharge timer restarted from eta_i minus the
		// pause time.
		if(MonoSingleton<UserInfo>.Instance.IsStamina(ii))
		{
			int eta_i = jObj.GetInt("eta_i", false);												// 충전 예정시간
			MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, ii, eta_i - pauseTime);				
		}
		
		// 아이템 정보창 수량 갱신
		if(isShowAnim)
		{
			TopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
			if(ui != null)
				ui.ValueChange((ItemIndexType)ii, quantity);
		}
	}
	

	// 영웅 획득
	void SetHero(JSONObject jObj, int ii, int shopIndex)
	{
		long uid = jObj.GetLong("uid");

		UserCardInfo info = new UserCardInfo();
		info.CreateNewCard(uid, ii);
		GetUserCardInfoList.Add(info);

		if(uid > 0)
			MonoSingleton<UserInfo>.Instance.AddCard(info);												// 영웅 정보 갱신
		else
			this.IsSlotOverflow = true;																	// 보유 영웅 가득 참

		// Each granted hero counts toward the daily hire achievement and the one-day hero
		// challenge whether or not it fit in the slots; shop entries 302 and 305 add their own
		// extra counts.
		MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_HIRE_HERO, 1);				// 업적 : 영웅 획득

		if(shopIndex == 302 && info.GetCardInfo.birth_grade == 4)
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_DDT_GET_F4STAR, 1);

		MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 1, AchievementEventType.eHC_1D_HIRE_HERO, 1);		// 히어로 챌린지(업적) : 영웅 획득
		if(shopIndex == 305)
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 7, AchievementEventType.eHC_7D_HIRE_SPECIAL_HERO, 1);		// 히어로 챌린지(업적) : 특급 영웅 획득
	}
	
	
	// 버프 획득
	void SetBuff(int ii, float pauseTime)
	{
		CampaignBuffInfo info	= CampaignBuffTable.GetCampaignBuffInfo(ii);
		if(info == null)
			return;

		S_CampaignBuff buff		= new S_CampaignBuff();
		buff.buff_index			= info.index;
		// Remaining time is the table duration minus the pause; for example, 1800 with a pause of
		// 30 gives 1770. An unknown buff index is ignored above.
		buff.remainingTime		= info.duration_time - (int)pauseTime;

		// 버프 추가
		MonoSingleton<UserInfo>.Instance.AddCampaignBuff(info, buff);
	}
	

	// 특정 영웅 획득
	void SetSpecificHero(JSONObject jObj, int ii)
	{
		long uid = jObj.GetLong("uid");
		UserCardInfo info = new UserCardInfo();
		info.CreateNewCard(uid, ii);

		// Unlike SetHero, this neither lists the card for the caller nor sets IsSlotOverflow.
		if(uid > 0)
			MonoSingleton<UserInfo>.Instance.AddCard(info);												// 영웅 정보 갱신
	}
	

	void SetEquip(JSONObject jObj)
	{
		S_EquipInfo equip = new S_EquipInfo();
		equip.CreateEquip(jObj);

		MonoSingleton<UserInfo>.Instance.AddEquip(equip);
		GetEquipList.Add(equip);
	}


	void Update_BoughtItems(int shopIndex)
	{
		// The tpt from the reply replaces any stored count for this shop index, or is added as a
		// new entry.
		int tpt = GetValueToInt("tpt");
		if(MonoSingleton<UserInfo>.Instance.BoughtItemList.ContainsKey(shopIndex))
			MonoSingleton<UserInfo>.Instance.BoughtItemList[shopIndex] = tpt;
		else
			MonoSingleton<UserInfo>.Instance.BoughtItemList.Add(shopIndex, tpt);
	}


	void Parsing_Point(string pid)
	{
		int bp = MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point;
		MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel = GetValueToInt("vl");
		MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point = GetValueToInt("tvp");
		int ap = MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point;

		// A purchase counts as the first when VIP points go from zero or below to above zero; for
		// example, 0 before and 100 after.
		bool isFirst = bp <= 0 && ap > 0;
		if(isFirst)
			GameAnalytics.traceEvent("첫구매", pid, string.Empty, string.Empty, MonoSingleton<UserInfo>.Instance.Level);
	}
}

public class RefreshHiddenShopItemPacket : Packet
{
	public int Status;

	// 요청
	public RefreshHiddenShopItemPacket()
	{
		// The client's current refresh count and cash travel with the request.
		AddValue("trt", MonoSingleton<UserInfo>.Instance.HSRefreshCount);
		AddValue("cc", MonoSingleton<UserInfo>.Instance.Cash);

		this.PacketID = PacketType.Req_Refresh_Hiddenshop_Item;
		this.ResID = PacketType.Res_Refresh_Hiddenshop_Item;
	}

	// 응답
	public RefreshHiddenShopItemPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = GetValueToInt("error");
		if(this.ErrorCode == 0)
		{
			this.Status = GetValueToInt("status");
			if(this.Status == 0)
			{
				MonoSingleton<UserInfo>.Instance.HSRefreshCount = GetValueToInt("trt");
				MonoSingleton<UserInfo>.Instance.Cash = GetValueToInt("total_cash");
				
				int quantity = GetValueToInt("use_cash");
				
				TopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
				if(ui != null)
					ui.ValueChange(ItemIndexType.DIAMOND, -quantity);

				GameAnalytics.traceEvent("다이아몬드 사용", "암상인", "목록 갱신", string.Empty, quantity);
			}
		}
		else
			ShowErrorMessage();
	}
}
