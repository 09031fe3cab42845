/*
 * Claims the rewards of the campaign run identified by ProgressUID and applies them. The response
 * constructor clears ProgressUID first, even on error, then on success runs a fixed sequence of
 * Set steps that write into UserInfo, AdventureManager's event list, timers and achievements. The
 * order matters: SetBossReward appends the boss drop, SetCardReward and SetEquipReward fill the
 * lists that SetEtcReward consumes by position, and SetEventReward appends its event before
 * SetAutoPlayState copies the list. On error, dismissing the dialog leaves auto-play and returns
 * to the main scene.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestCampaignRewardPacket : Packet
{
	/// <summary>
	/// Filled only when the reply contains "get_mil"; otherwise these stay 0.
	/// </summary>
	public int GetMileage;

	public int TodayFreeMileage;

	public int TodayFreeMaxMileage;

	/// <summary>
	/// Parsed reward equipment in reply order; SetEtcReward hands them to eEquip events one by one,
	/// using equipCount as its cursor.
	/// </summary>
	private List<S_EquipInfo> equipList;

	/// <summary>
	/// Parsed reward cards in reply order, consumed by eCard events through the cardCount cursor.
	/// </summary>
	private List<UserCardInfo> cardList;

	private int equipCount;

	private int cardCount;

	public RequestCampaignRewardPacket()
	{
		this.AddValue("puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
		this.PacketID = PacketType.Req_Request_Campaign_Reward;
		this.ResID = PacketType.Res_Request_Campaign_Reward;
	}

	public RequestCampaignRewardPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		// Cleared before the error check, so a failed claim also leaves no progress id behind.
		MonoSingleton<UserInfo>.Instance.ProgressUID = 0L;
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode == 0)
		{
			this.equipList = new List<S_EquipInfo>();
			this.cardList = new List<UserCardInfo>();
			// The packet's PauseTime is subtracted from each server ETA before any timer starts.
			this.SetGoods(packet.PauseTime);
			this.SetBossReward();
			this.SetCardReward();
			this.SetEquipReward();
			this.SetEtcReward(packet.PauseTime);
			this.SetEventReward();
			this.SetMileage();
			this.SetAutoPlayState();
			this.SetClearInfo();
			this.Check_StarterPacakge();
		}
		else
		{
			base.ShowErrorMessage(delegate(bool ok)
			{
				if (TempValue.IsAutoPlay)
				{
					TempValue.IsAutoPlay = false;
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI, true);
				}
				AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
			});
		}
	}

	/// <summary>
	/// Energy, key and sword totals replace the local values. Each ETA minus pauseTime becomes the
	/// remaining time of the stamina timer keyed 1005, 1006 or 1007: eta_cp 300 with pauseTime 20
	/// starts a 280 timer.
	/// </summary>
	private void SetGoods(long pauseTime)
	{
		int totalEnergy = base.GetValueToInt("total_cp", true);
		int totalKey = base.GetValueToInt("total_bp", true);
		int totalSword = base.GetValueToInt("total_kp", true);
		MonoSingleton<UserInfo>.Instance.Energy = totalEnergy;
		MonoSingleton<UserInfo>.Instance.Key = totalKey;
		MonoSingleton<UserInfo>.Instance.Sword = totalSword;
		int energyEta = base.GetValueToInt("eta_cp", true);
		int keyEta = base.GetValueToInt("eta_bp", true);
		int swordEta = base.GetValueToInt("eta_kp", true);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005L, energyEta - pauseTime, null);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006L, keyEta - pauseTime, null);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007L, swordEta - pauseTime, null);
	}

	/// <summary>
	/// GetItemType 1, 2 and 3 become card, equipment and gacha events carrying AdventureManager's
	/// item index and count; any other value adds no boss event.
	/// </summary>
	private void SetBossReward()
	{
		EventData item = new EventData();
		item.isBoss = true;
		if (MonoSingleton<AdventureManager>.Instance.GetItemType == 1)
		{
			item.eventType = Adventure_EventType.eCard;
			item.eventValue = MonoSingleton<AdventureManager>.Instance.GetItemIndex;
			item.getCount = MonoSingleton<AdventureManager>.Instance.GetItemCount;
			MonoSingleton<AdventureManager>.Instance.GetEventList.Add(item);
		}
		else if (MonoSingleton<AdventureManager>.Instance.GetItemType == 2)
		{
			item.eventType = Adventure_EventType.eEquip;
			item.eventValue = MonoSingleton<AdventureManager>.Instance.GetItemIndex;
			item.getCount = MonoSingleton<AdventureManager>.Instance.GetItemCount;
			MonoSingleton<AdventureManager>.Instance.GetEventList.Add(item);
		}
		else if (MonoSingleton<AdventureManager>.Instance.GetItemType == 3)
		{
			item.eventType = Adventure_EventType.eGacha;
			item.eventValue = MonoSingleton<AdventureManager>.Instance.GetItemIndex;
			item.getCount = MonoSingleton<AdventureManager>.Instance.GetItemCount;
			MonoSingleton<AdventureManager>.Instance.GetEventList.Add(item);
		}
	}

	/// <summary>
	/// Every entry is kept in cardList so that events can be matched to it, but only entries with a
	/// positive "cui" are added to the user's collection.
	/// </summary>
	private void SetCardReward()
	{
		JSONArray cardArray = base.GetJSONArray("cards", true);
		if (cardArray != null)
		{
			for (int i = 0; i < cardArray.Length; i++)
			{
				JSONObject obj = cardArray[i].Obj;
				long cardUid = obj.GetLong("cui", true);
				int cardIndex = obj.GetInt("ci", true);
				UserCardInfo userCardInfo = new UserCardInfo();
				userCardInfo.CreateNewCard(cardUid, cardIndex);
				this.cardList.Add(userCardInfo);
				if (cardUid > 0L)
				{
					MonoSingleton<UserInfo>.Instance.AddCard(userCardInfo, false, true);
				}
			}
		}
	}

	/// <summary>
	/// Every entry is kept for event matching; only entries with a positive "eui" go into the
	/// user's equipment.
	/// </summary>
	private void SetEquipReward()
	{
		JSONArray equipArray = base.GetJSONArray("equipments", true);
		if (equipArray != null)
		{
			for (int i = 0; i < equipArray.Length; i++)
			{
				JSONObject obj = equipArray[i].Obj;
				S_EquipInfo equipInfo = new S_EquipInfo();
				equipInfo.CreateEquip(obj, 1);
				this.equipList.Add(equipInfo);
				long equipUid = obj.GetLong("eui", true);
				if (equipUid > 0L)
				{
					MonoSingleton<UserInfo>.Instance.AddEquip(equipInfo, true);
				}
			}
		}
	}

	/// <summary>
	/// Walks the whole event list, boss event included. Each eEquip or eCard event takes the next
	/// entry of equipList or cardList, so the count and order of those events must match the
	/// reply's arrays. For example, events [card, equip, card] use cardList[0], equipList[0] and
	/// cardList[1].
	/// </summary>
	private void SetEtcReward(long pauseTime)
	{
		for (int i = 0; i < MonoSingleton<AdventureManager>.Instance.GetEventList.Count; i++)
		{
			EventData eventData = MonoSingleton<AdventureManager>.Instance.GetEventList[i];
			if (eventData.eventType == Adventure_EventType.eEquip)
			{
				eventData.sEquip = this.equipList[this.equipCount];
				this.equipCount++;
			}
			else if (eventData.eventType == Adventure_EventType.eCard)
			{
				eventData.eventValue = this.cardList[this.cardCount].CardIndex;
				this.cardCount++;
			}
			else if (eventData.eventType == Adventure_EventType.eBlackMarket)
			{
				// The timer starts only when the ETA outlasts the pause; a zero or negative result
				// starts none.
				float hiddenShopTime = base.GetValueToInt("eta_hs", true) - pauseTime;
				if (hiddenShopTime > 0f)
				{
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.HIDDEN_SHOP, 0L, (double)hiddenShopTime, null);
				}
			}
			else if (eventData.eventType == Adventure_EventType.eSpecialAdv)
			{
				int specialIndex = base.GetValueToInt("sci", true);
				eventData.eventValue = specialIndex;
				// A found special adventure with time left joins the user's list and gets a timer
				// keyed by its index; the hero challenge is counted either way.
				float specialTime = base.GetValueToInt("eta_sci", true) - pauseTime;
				if (specialTime > 0f)
				{
					S_SpecialAdventure specialAdventure = new S_SpecialAdventure();
					specialAdventure.Index = specialIndex;
					MonoSingleton<UserInfo>.Instance.SpecialAdventureList.Add(specialAdventure);
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SPECIAL_CAMPAIGN, (long)specialIndex, (double)specialTime, null);
				}
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_FIND_SPECIAL_ADVENTURE, 1);
			}
			else if (eventData.eventType == Adventure_EventType.eBuff)
			{
				CampaignBuffInfo campaignBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(eventData.eventValue);
				S_CampaignBuff campaignBuff = new S_CampaignBuff();
				campaignBuff.buff_index = campaignBuffInfo.index;
				// Remaining buff time is the table duration minus pauseTime.
				campaignBuff.remainingTime = campaignBuffInfo.duration_time - (int)pauseTime;
				MonoSingleton<UserInfo>.Instance.AddCampaignBuff(campaignBuffInfo, campaignBuff);
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_GET_BUFF, 1);
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_GET_BUFF, 1);
			}
			else if (eventData.eventValue > 0 && !MonoSingleton<UserInfo>.Instance.IsStamina(eventData.eventValue))
			{
				MonoSingleton<UserInfo>.Instance.SetItemCount(false, eventData.eventValue, eventData.getCount);
			}
		}
	}

	/// <summary>
	/// "eii" is optional, and a missing or non-positive index means no event reward. Otherwise an
	/// eEvent entry is appended and its count applied; index 9902 also shows the
	/// eEvent_LuckyBox_Found_Box notice.
	/// </summary>
	private void SetEventReward()
	{
		int itemIndex = base.GetValueToInt("eii", false);
		if (itemIndex > 0)
		{
			int itemCount = base.GetValueToInt("eiq", true);
			EventData eventData = new EventData();
			eventData.eventType = Adventure_EventType.eEvent;
			eventData.eventValue = itemIndex;
			eventData.getCount = itemCount;
			MonoSingleton<AdventureManager>.Instance.GetEventList.Add(eventData);
			if (itemIndex == 9902)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_LuckyBox_Found_Box, 2f);
			}
			MonoSingleton<UserInfo>.Instance.SetItemCount(false, itemIndex, itemCount);
		}
	}

	private void SetMileage()
	{
		if (base.ContainsKey("get_mil"))
		{
			this.GetMileage = base.GetValueToInt("get_mil", true);
			this.TodayFreeMileage = base.GetValueToInt("today_free_mil", true);
			this.TodayFreeMaxMileage = base.GetValueToInt("today_free_max_mil", true);
			MonoSingleton<UserInfo>.Instance.Mileage = base.GetValueToInt("total_mil", true);
		}
	}

	/// <summary>
	/// Runs only during auto-play. It forwards every event collected so far, boss and event rewards
	/// included, which is why it comes after the other reward steps.
	/// </summary>
	private void SetAutoPlayState()
	{
		if (TempValue.IsAutoPlay)
		{
			for (int i = 0; i < MonoSingleton<AdventureManager>.Instance.GetEventList.Count; i++)
			{
				EventData eventData = MonoSingleton<AdventureManager>.Instance.GetEventList[i];
				MonoSingleton<AutoPlayManager>.Instance.AddGetItem(eventData);
			}
		}
	}

	/// <summary>
	/// Marks the current chapter cleared and counts daily and scenario progress. It then updates at
	/// most one hero challenge, matched on four difficulty/episode/chapter combinations: difficulty
	/// 1, episode 2, chapter 10 gives challenge 2.
	/// </summary>
	private void SetClearInfo()
	{
		CampaignInfo campaignInfo = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo;
		MonoSingleton<UserInfo>.Instance.SetCampaignClear(campaignInfo.difficulty, campaignInfo.episode_num, campaignInfo.chapter_num);
		MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CAMPAIGN_CLEAR, 1);
		MonoSingleton<AchManager>.Instance.Update_Scenario(campaignInfo.index, 1);
		if (campaignInfo.episode_num == 1 && campaignInfo.chapter_num == 5 && campaignInfo.difficulty == 1)
		{
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(false, 1, AchievementEventType.eHC_1D_CLEAR_EPISODE, 1);
		}
		else if (campaignInfo.episode_num == 2 && campaignInfo.chapter_num == 10 && campaignInfo.difficulty == 1)
		{
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(false, 2, AchievementEventType.eHC_2D_EPISODE_CLEAR, 1);
		}
		else if (campaignInfo.episode_num == 3 && campaignInfo.chapter_num == 11 && campaignInfo.difficulty == 1)
		{
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(false, 3, AchievementEventType.eHC_3D_CLEAR_EPISODE, 1);
		}
		else if (campaignInfo.episode_num == 1 && campaignInfo.chapter_num == 10 && campaignInfo.difficulty == 2)
		{
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(false, 5, AchievementEventType.eHC_5D_CLEAR_EPISODE, 1);
		}
		MonoSingleton<GPGSManager>.Instance.Achievement_Episode(campaignInfo.difficulty, campaignInfo.episode_num, campaignInfo.chapter_num);
	}

	/// <summary>
	/// When the reply flags "npn", sets the starter package alert and refreshes the shop list with
	/// a follow-up request, whose reply GetShopItemListPacket parses.
	/// </summary>
	private void Check_StarterPacakge()
	{
		bool hasNewPackage = base.GetValueToBool("npn", false);
		if (hasNewPackage)
		{
			TempValue.StarterPackageAlram = true;
			GetShopItemListPacket getShopItemListPacket = new GetShopItemListPacket();
			MonoSingleton<NetworkManager>.Instance.Send(getShopItemListPacket, delegate(Packet shopPacket)
			{
				new GetShopItemListPacket(shopPacket, false);
			});
		}
	}
}
