using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's own data as the server replies leave it: the account, goods and items, cards and
/// decks, equipment, friends and gifts, campaign progress and buffs, shops, events and the
/// per-mode infos. The reply parsers fill it and the screens read it.
/// </summary>
public class UserInfo : MonoSingleton<UserInfo>
{
	/// <summary>
	/// Hero groups of a collection (owned, max level …) as the server sends them.
	/// </summary>
	public class CollectData
	{
		private HashSet<long> mGroupList = new HashSet<long>();

		public void SetData(List<long> list)
		{
			mGroupList.Clear();
			if (list != null)
				mGroupList.UnionWith(list);
		}

		public bool IsCollect(int group_id)
		{
			return mGroupList.Contains(group_id);
		}
	}

	const int CARD_SLOT_ADD			= 5;		// slots per extension
	const int CAMPAIGN_EPISODE_MAX	= 20;		// episodes per difficulty in the clear bit array
	const int STAMINA_RECHARGE_TIME	= 300;		// seconds to recharge one stamina point

	// Account
	public long		UserIndex;
	public int		ServerIndex;
	public int		SessionID;
	public int		GameDB;
	public int		RankDB;
	public string	NickName = string.Empty;
	public int		Level = 1;
	public int		TotalExp;
	public bool		IsFirstLogin;
	public int		LastDailyReward;
	public long		ProgressUID;				// the battle in progress

	// Goods
	public int		Gold;
	public int		Cash;
	public int		Energy;
	public int		Key;
	public int		Sword;
	public int		FP;
	public int		Honor;
	public int		Mileage;
	public int		CampaignImmediatelyCount;	// skip tickets
	public Dictionary<int, int> ItemList = new Dictionary<int, int>();

	// Heroes, decks
	public Dictionary<long, UserCardInfo> CardList = new Dictionary<long, UserCardInfo>();
	public Dictionary<long, UserCardInfo> CardArchiveList = new Dictionary<long, UserCardInfo>();
	public int		CSB;						// hero slot extensions bought
	public int		MaxAddSlot = 20;
	public int		CardSlot_IncPrice = 10;
	public int		CardArchiveSlot;
	public long		RepresentativeCard;
	public int		BaseDeck = 1;
	public Dictionary<int, List<long>> DeckList = new Dictionary<int, List<long>>();
	public CollectData Collect_Have = new CollectData();
	public CollectData Collect_6StarMaxLevel = new CollectData();
	public CollectData Collect_5BreakLimit = new CollectData();
	public CollectData Collect_FirstMaxLevel = new CollectData();

	// Equipment (in the bag and worn)
	public Dictionary<long, S_EquipInfo> EquipList = new Dictionary<long, S_EquipInfo>();
	public Dictionary<long, S_EquipInfo> WearEquipList = new Dictionary<long, S_EquipInfo>();
	public int		EquipSlot;

	// Friends, gifts
	public Dictionary<long, S_FriendInfo> FriendList = new Dictionary<long, S_FriendInfo>();
	public List<long> RequestFriendList = new List<long>();
	public List<long> BlockList = new List<long>();
	public List<S_GiftInfo> GiftList = new List<S_GiftInfo>();
	public List<S_GiftInfo> GiftFPList = new List<S_GiftInfo>();

	// Campaign
	public ulong[]	CampaignClearBitArray = new ulong[0];
	public Dictionary<int, S_CampaignBuff> CampaignBuffList = new Dictionary<int, S_CampaignBuff>();
	public Dictionary<long, S_CampaignEvent> CampaignEventList = new Dictionary<long, S_CampaignEvent>();
	public List<S_SpecialAdventure> SpecialAdventureList = new List<S_SpecialAdventure>();

	// Shops
	public Dictionary<ShopType, List<S_ShopItemData>> ShopList = new Dictionary<ShopType, List<S_ShopItemData>>();
	public Dictionary<int, int> BoughtItemList = new Dictionary<int, int>();
	public Dictionary<int, int> GiftCountList = new Dictionary<int, int>();
	public int		MileageShopTime;
	public List<Server_HiddenShop_Item> HiddenShopItemList = new List<Server_HiddenShop_Item>();
	public int		HSRefreshCount;

	// Events, per-mode infos
	public Dictionary<S_EventListInfo.EventType, S_EventListInfo> EventList = new Dictionary<S_EventListInfo.EventType, S_EventListInfo>();
	public S_VIPInfo VIPInfo = new S_VIPInfo();
	public Server_New NewInfo = new Server_New();
	public S_WorldConquest WCInfo = new S_WorldConquest();
	public S_ECInfo ECInfo = new S_ECInfo();
	public S_HeroTowerInfo HTInfo = new S_HeroTowerInfo();
	public S_AbyssTowerInfo ATInfo = new S_AbyssTowerInfo();
	public S_SpecialEmploymentInfo SEInfo = new S_SpecialEmploymentInfo();
	public S_SpecialEmploymentInfo SE_HEROIC_Info = new S_SpecialEmploymentInfo();
	public List<TutorialType> TutorialList = new List<TutorialType>();
	public List<TutorialRequestType> TutorialRequestList = new List<TutorialRequestType>();

	#region Goods, items
	public int MaxEnergy	{ get { return GetLevelInfo().max_energy; } }
	public int MaxKey		{ get { return GetLevelInfo().max_key; } }

	private PcLevelInfo GetLevelInfo()
	{
		return PcLevelTable.GetLevelInfo(Level) ?? new PcLevelInfo();
	}

	/// <summary> Goods that recharge over time (energy, key, sword) </summary>
	public bool IsStamina(int index)
	{
		return index == (int)ItemIndexType.ENERGY || index == (int)ItemIndexType.KEY || index == (int)ItemIndexType.SWORD;
	}

	/// <summary> The recharge cap </summary>
	public int GetMaxCount(int index)
	{
		switch ((ItemIndexType)index)
		{
		case ItemIndexType.ENERGY:	return MaxEnergy;
		case ItemIndexType.KEY:		return MaxKey;
		case ItemIndexType.SWORD:	return GameInfoTable.MAX_SWORD;
		}
		return 0;
	}

	/// <summary> Seconds to recharge one point </summary>
	public int GetRechargeTime(int index)
	{
		return STAMINA_RECHARGE_TIME;
	}

	public int GetItemCount(int index)
	{
		switch ((ItemIndexType)index)
		{
		case ItemIndexType.GOLD:		return Gold;
		case ItemIndexType.DIAMOND:		return Cash;
		case ItemIndexType.FP:			return FP;
		case ItemIndexType.HONOR:		return Honor;
		case ItemIndexType.ENERGY:		return Energy;
		case ItemIndexType.KEY:			return Key;
		case ItemIndexType.SWORD:		return Sword;
		case ItemIndexType.SKIP_TICKET:	return CampaignImmediatelyCount;
		case ItemIndexType.EXP:			return TotalExp;
		case ItemIndexType.VIP_POINT:	return VIPInfo.vip_point;
		case ItemIndexType.EC_TICKET:	return ECInfo.TicketCount;
		case ItemIndexType.MILEAGE:		return Mileage;
		}
		int count;
		ItemList.TryGetValue(index, out count);
		return count;
	}

	/// <summary> The count of all items of that type and grade </summary>
	public int GetItemCount(ItemType type, int grade)
	{
		int count = 0;
		foreach (KeyValuePair<int, int> item in ItemList)
		{
			ItemInfo info = ItemTable.GetItemInfo(item.Key);
			if (info != null && info.item_type == (int)type && info.grade == grade)
				count += item.Value;
		}
		return count;
	}

	/// <summary> With isTotal, count is the new total; else it is added </summary>
	public void SetItemCount(bool isTotal, int index, int count)
	{
		if (!isTotal)
			count += GetItemCount(index);

		switch ((ItemIndexType)index)
		{
		case ItemIndexType.GOLD:		Gold = count; break;
		case ItemIndexType.DIAMOND:		Cash = count; break;
		case ItemIndexType.FP:			FP = count; break;
		case ItemIndexType.HONOR:		Honor = count; break;
		case ItemIndexType.ENERGY:		Energy = count; break;
		case ItemIndexType.KEY:			Key = count; break;
		case ItemIndexType.SWORD:		Sword = count; break;
		case ItemIndexType.SKIP_TICKET:	CampaignImmediatelyCount = count; break;
		case ItemIndexType.EXP:			TotalExp = count; break;
		case ItemIndexType.VIP_POINT:	VIPInfo.vip_point = count; break;
		case ItemIndexType.EC_TICKET:	ECInfo.TicketCount = count; break;
		case ItemIndexType.MILEAGE:		Mileage = count; break;
		default:
			if (count > 0)
				ItemList[index] = count;
			else
				ItemList.Remove(index);
			break;
		}
	}

	/// <summary> Whether the player has at least count (a cost) </summary>
	public bool CheckItemCount(int index, int count)
	{
		return GetItemCount(index) >= count;
	}
	#endregion

	#region Heroes
	/// <summary> Hero slots: the level's slots plus the bought extensions </summary>
	public int CardSlot			{ get { return GetLevelInfo().max_card_slot + CSB * CARD_SLOT_ADD; } }
	public bool IsSlotOverflow	{ get { return CardList.Count > CardSlot; } }

	/// <summary> isArchive puts it in the archive; isCheck checks the hero achievements </summary>
	public void AddCard(UserCardInfo card, bool isArchive = false, bool isCheck = true)
	{
		Dictionary<long, UserCardInfo> list = isArchive ? CardArchiveList : CardList;
		list[card.UniqueIndex] = card;
		card.SetTotalStatus();
		if (isCheck)
			MonoSingleton<AchManager>.Instance.Check_HaveHero(true);
	}

	public UserCardInfo GetCard(long uid, bool log = true)
	{
		UserCardInfo card;
		if (CardList.TryGetValue(uid, out card))
			return card;
		if (log)
			LogManager.Log(LogType.Warning, "[UserInfo] not exist card : {0}", uid);
		return null;
	}

	public void RemoveCard(UserCardInfo card)
	{
		CardList.Remove(card.UniqueIndex);
		foreach (List<long> deck in DeckList.Values)
		{
			for (int i = 0; i < deck.Count; ++i)
			{
				if (deck[i] == card.UniqueIndex)
					deck[i] = 0;
			}
		}
		for (int i = 0; i < card.WearEquipList.Count; ++i)
			WearEquipList.Remove(card.WearEquipList[i].uid);
	}

	/// <summary> Sells the cards; once the server agrees they leave the list and callback runs </summary>
	public void SellCards(Dictionary<long, UserCardInfo> cards, Action callback)
	{
		List<UserCardInfo> list = new List<UserCardInfo>(cards.Values);
		MonoSingleton<NetworkManager>.Instance.Send(new SellCardPacket(list), (Packet packet) =>
		{
			SellCardPacket recv = new SellCardPacket(packet);
			if (recv.ErrorCode != 0)
				return;
			for (int i = 0; i < list.Count; ++i)
				RemoveCard(list[i]);
			HeroUI heroUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
			if (heroUI != null)
				heroUI.Res_Sell_Card(cards.Keys);
			DeckSettingUI deckSettingUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.DeckSettingUI, false) as DeckSettingUI;
			if (deckSettingUI != null)
				deckSettingUI.Res_Sell_Card(cards.Keys);
			HeroArchiveUI heroArchiveUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroArchiveUI, false) as HeroArchiveUI;
			if (heroArchiveUI != null)
				heroArchiveUI.Res_Sell_Card();
			if (callback != null)
				callback();
		});
	}

	/// <summary> true moves the card into the archive, false back out </summary>
	public void ArchiveCard(bool isArchive, long uid)
	{
		Dictionary<long, UserCardInfo> from = isArchive ? CardList : CardArchiveList;
		Dictionary<long, UserCardInfo> to = isArchive ? CardArchiveList : CardList;
		UserCardInfo card;
		if (from.TryGetValue(uid, out card))
		{
			from.Remove(uid);
			to[uid] = card;
		}
	}

	/// <summary> Whether the player owns the card (not archived); a cardIndex must match too </summary>
	public bool IsHaveCard(long uid, long cardIndex = 0)
	{
		UserCardInfo card;
		if (!CardList.TryGetValue(uid, out card))
			return false;
		return cardIndex <= 0 || card.CardIndex == cardIndex;
	}

	public bool IsHaveGroupCard(int group_id)
	{
		foreach (UserCardInfo card in CardList.Values)
		{
			if (card.GetCardInfo != null && card.GetCardInfo.group_id == group_id)
				return true;
		}
		return false;
	}

	public UserCardInfo GetRepresentativeCard()
	{
		return GetCard(RepresentativeCard, false);
	}

	/// <summary> Hero book: shows the collection marks of the group </summary>
	public void SetCollectUI(int group_id, GameObject goHave, GameObject goDisable, GameObject goMax, GameObject go6Max, GameObject goGoldFrame)
	{
		bool isHave = Collect_Have.IsCollect(group_id);
		if (goHave != null)			NGUITools.SetActive(goHave, isHave);
		if (goDisable != null)		NGUITools.SetActive(goDisable, !isHave);
		if (goMax != null)			NGUITools.SetActive(goMax, Collect_FirstMaxLevel.IsCollect(group_id));
		if (go6Max != null)			NGUITools.SetActive(go6Max, Collect_6StarMaxLevel.IsCollect(group_id));
		if (goGoldFrame != null)	NGUITools.SetActive(goGoldFrame, Collect_5BreakLimit.IsCollect(group_id));
	}
	#endregion

	#region Decks
	public List<long> GetDeck(int deck)
	{
		List<long> list;
		DeckList.TryGetValue(deck, out list);
		return list;
	}

	public List<long> GetBaseDeck()
	{
		return GetDeck(BaseDeck);
	}

	public void AddDeck(int deck, List<long> list)
	{
		DeckList[deck] = list;
	}

	/// <summary> Appends to the deck (0 is an empty slot) </summary>
	public void AddCardDeck(int deck, long uid)
	{
		List<long> list = GetDeck(deck);
		if (list == null)
		{
			list = new List<long>();
			DeckList.Add(deck, list);
		}
		list.Add(uid);
	}

	/// <summary> deck 0 means any deck </summary>
	public bool IsUseCard(long uid, int deck)
	{
		if (deck != 0)
		{
			List<long> list = GetDeck(deck);
			return list != null && list.Contains(uid);
		}
		return GetUsedDeck(uid) != null;
	}

	/// <summary> The decks holding the card, null if none </summary>
	public List<int> GetUsedDeck(long uid)
	{
		List<int> used = null;
		foreach (KeyValuePair<int, List<long>> deck in DeckList)
		{
			if (uid > 0 && deck.Value.Contains(uid))
			{
				if (used == null)
					used = new List<int>();
				used.Add(deck.Key);
			}
		}
		return used;
	}
	#endregion

	#region Equipment
	/// <summary> Worn equipment goes on its card; isCheck checks the equipment achievements </summary>
	public void AddEquip(S_EquipInfo equip, bool isCheck = true)
	{
		UserCardInfo card = equip.equipCard > 0 ? GetCard(equip.equipCard, false) : null;
		if (card != null)
		{
			WearEquipList[equip.uid] = equip;
			card.WearEquipList.Add(equip);
			card.SetTotalStatus();
		}
		else
		{
			equip.equipCard = 0;
			EquipList[equip.uid] = equip;
		}
		if (isCheck)
			MonoSingleton<AchManager>.Instance.Check_HaveEquip(true);
	}

	public void RemoveEquip(long uid)
	{
		EquipList.Remove(uid);
	}

	public void WearEquip(long card_uid, long equip_uid)
	{
		S_EquipInfo equip;
		UserCardInfo card = GetCard(card_uid);
		if (card == null || !EquipList.TryGetValue(equip_uid, out equip))
			return;

		EquipList.Remove(equip_uid);
		equip.equipCard = card_uid;
		WearEquipList[equip_uid] = equip;
		card.WearEquipList.Add(equip);
		card.SetTotalStatus();
		MonoSingleton<AchManager>.Instance.Check_WearEquip(true);
	}

	/// <summary> Takes it off into the bag (a swap or a take-off alike) </summary>
	public void ReleaseEquip(bool isReplace, long equip_uid)
	{
		S_EquipInfo equip;
		if (!WearEquipList.TryGetValue(equip_uid, out equip))
			return;

		WearEquipList.Remove(equip_uid);
		UserCardInfo card = GetCard(equip.equipCard, false);
		if (card != null)
		{
			card.WearEquipList.Remove(equip);
			card.SetTotalStatus();
		}
		equip.equipCard = 0;
		EquipList[equip_uid] = equip;
	}
	#endregion

	#region Friends
	public void AddFriend(S_FriendInfo info)
	{
		FriendList[info.iUserIndex] = info;
	}

	public void RemoveFriend(long user_index)
	{
		FriendList.Remove(user_index);
	}

	public S_FriendInfo GetFriend(long user_index)
	{
		S_FriendInfo info;
		FriendList.TryGetValue(user_index, out info);
		return info;
	}

	/// <summary> Some friend can be sent friendship points (not waiting after the last send) </summary>
	public bool IsSendableFP
	{
		get { return FriendList.Count > MonoSingleton<TimeManager>.Instance.GetTimerCount(TimerType.FRIEND_LIKE_POINT); }
	}
	#endregion

	#region Campaign
	// One word per episode, one bit per chapter
	private bool GetCampaignBit(int difficulty, int episode, int chapter, out int word, out ulong bit)
	{
		word = (difficulty - 1) * CAMPAIGN_EPISODE_MAX + (episode - 1);
		bit = 1UL << (chapter - 1);
		return word >= 0 && chapter >= 1 && chapter <= 64;
	}

	public bool IsCampaignClear(int difficulty, int episode, int chapter)
	{
		int word;
		ulong bit;
		if (!GetCampaignBit(difficulty, episode, chapter, out word, out bit) || word >= CampaignClearBitArray.Length)
			return false;
		return (CampaignClearBitArray[word] & bit) != 0;
	}

	public void SetCampaignClear(int difficulty, int episode, int chapter)
	{
		int word;
		ulong bit;
		if (!GetCampaignBit(difficulty, episode, chapter, out word, out bit))
			return;
		if (word >= CampaignClearBitArray.Length)
			Array.Resize(ref CampaignClearBitArray, word + 1);
		CampaignClearBitArray[word] |= bit;
	}

	/// <summary> The first episode, or the previous episode's last chapter is cleared </summary>
	public bool IsActiveEpisode(DifficultyType difficulty, int episode)
	{
		if (episode <= 1)
			return true;
		int lastChapter = CampaignTable.GetChapterCount(difficulty, episode - 1);
		return IsCampaignClear((int)difficulty, episode - 1, lastChapter);
	}

	public void AddCampaignBuff(CampaignBuffInfo info, S_CampaignBuff buff)
	{
		CampaignBuffList[info.index] = buff;
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.CAMPAIGN_BUFF, info.index, buff.remainingTime);
	}

	public void RemoveCampaignBuff(int buff_index)
	{
		CampaignBuffList.Remove(buff_index);
	}

	public void AddCampaignEvent(S_CampaignEvent campaignEvent)
	{
		CampaignEventList[campaignEvent.event_uid] = campaignEvent;
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.CAMPAIGN_EVENT, campaignEvent.event_uid, campaignEvent.remain_time);
	}

	public void RemoveCampaignEvent(long event_uid)
	{
		CampaignEventList.Remove(event_uid);
	}

	public bool IsHaveAdventureEvent	{ get { return CampaignEventList.Count > 0; } }
	#endregion

	/// <summary> Whether the shop list has the item (stopped or expired items are gone) </summary>
	public bool IsValidShopItem(int shop_index)
	{
		foreach (List<S_ShopItemData> list in ShopList.Values)
		{
			if (list.Exists((S_ShopItemData x) => x.shop_index == shop_index))
				return true;
		}
		return false;
	}
}
