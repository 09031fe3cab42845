using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State of one adventure run (campaign chapter or special adventure): its table row, the event
/// of each map slot, the step reached, what the last step gave and what the run gathered, and the
/// HP the deck carries from one battle to the next.
/// </summary>
public class AdventureManager : MonoSingleton<AdventureManager>
{
	private CampaignInfo mCampaignInfo = null;
	private CampaignSpcAdvInfo mSpecialCampaignInfo = null;
	private List<EventData> mEventList = new List<EventData>();

	/// <summary>
	/// Event type of each map slot, as the start packet gives it (Adventure_EventType values).
	/// </summary>
	[System.NonSerialized] public int[] EventList = new int[0];
	/// <summary>
	/// Server step reached; a boss battle reports step 99 instead.
	/// </summary>
	[System.NonSerialized] public int Step = 0;
	[System.NonSerialized] public bool IsGiveUp = false;
	[System.NonSerialized] public bool IsBossBattle = false;
	/// <summary>
	/// True while the chapter is not cleared yet: its boss story is shown.
	/// </summary>
	[System.NonSerialized] public bool IsFirstEnter = false;

	// What the last step or battle gave.
	[System.NonSerialized] public Adventure_EventType GetCurrEventType = Adventure_EventType.eNone;
	[System.NonSerialized] public int GetGold = 0;
	[System.NonSerialized] public int GetExp = 0;
	[System.NonSerialized] public int GetItemType = 0;
	[System.NonSerialized] public int GetItemIndex = 0;
	[System.NonSerialized] public int GetItemCount = 0;

	// What the run gathered.
	[System.NonSerialized] public int TotalGold = 0;
	[System.NonSerialized] public int TotalExp = 0;

	/// <summary>
	/// HP of each deck slot (battle key 0 to 4) between battles; 0 is a dead card.
	/// </summary>
	[System.NonSerialized] public int[] CardHPList = new int[5];
	/// <summary>
	/// Max HP of each deck card by unique index; empty until the run's first battle.
	/// </summary>
	[System.NonSerialized] public Dictionary<long, int> CardMaxHpList = new Dictionary<long, int>();

	public CampaignInfo GetCampaignInfo { get { return mCampaignInfo; } }
	public CampaignSpcAdvInfo GetSpecialCampaignInfo { get { return mSpecialCampaignInfo; } }
	/// <summary>
	/// Items, cards, equipment and buffs found on the way, in the order found.
	/// </summary>
	public List<EventData> GetEventList { get { return mEventList; } }

	/// <summary>
	/// Buffs found on the way, which the run's battles give the deck.
	/// </summary>
	public List<CampaignBuffInfo> CampaignBuffList
	{
		get
		{
			List<CampaignBuffInfo> list = new List<CampaignBuffInfo>();
			for (int i = 0; i < mEventList.Count; i++)
			{
				EventData data = mEventList[i];
				if (data.eventType != Adventure_EventType.eBuff && data.eventType != Adventure_EventType.eSpecial_Buff)
					continue;
				CampaignBuffInfo info = CampaignBuffTable.GetCampaignBuffInfo(data.eventValue);
				if (info != null)
					list.Add(info);
			}
			return list;
		}
	}

	/// <summary>
	/// A campaign chapter starts: everything of the last run is dropped.
	/// </summary>
	public void Start_Adventure(CampaignInfo info, int[] eventList)
	{
		Reset_Run(eventList);
		mCampaignInfo = info;
		mSpecialCampaignInfo = null;
		mEventList.Clear();
		IsFirstEnter = !MonoSingleton<UserInfo>.Instance.IsCampaignClear(info.difficulty, info.episode_num, info.chapter_num);
	}

	/// <summary>
	/// A special adventure starts. Its start packet has already filled GetEventList with the
	/// rewards of its slots, so that list is kept.
	/// </summary>
	public void Start_SpecialAdventure(CampaignSpcAdvInfo info, int[] eventList)
	{
		Reset_Run(eventList);
		mSpecialCampaignInfo = info;
		IsFirstEnter = false;
	}

	private void Reset_Run(int[] eventList)
	{
		Update_EventList(eventList);
		Step = 0;
		IsGiveUp = false;
		IsBossBattle = false;
		TotalGold = 0;
		TotalExp = 0;
		Step_Process();
		CardHPList = new int[5];
		CardMaxHpList.Clear();
	}

	/// <summary>
	/// A new route (change of path) replaces the slots' events.
	/// </summary>
	public void Update_EventList(int[] eventList)
	{
		EventList = (eventList != null) ? eventList : new int[0];
	}

	/// <summary>
	/// The party sets off to the next slot: the gains of the last step are cleared, so a step or
	/// battle that gives nothing shows nothing.
	/// </summary>
	public void Step_Process()
	{
		GetCurrEventType = Adventure_EventType.eNone;
		GetGold = 0;
		GetExp = 0;
		GetItemType = 0;
		GetItemIndex = 0;
		GetItemCount = 0;
	}

	/// <summary>
	/// The party reached the boss at the end of the route; the boss slot has no event of its own.
	/// </summary>
	public void CharacterMoveEnd()
	{
		Step_Process();
	}

	/// <summary>
	/// Called as a battle starts: notes the max HP of the deck's cards, and at the run's first
	/// battle gives every card its full HP.
	/// </summary>
	public void SetCardHP()
	{
		bool isFirstBattle = CardMaxHpList.Count == 0;
		foreach (BattleCard card in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
		{
			if (card.IsEnemy)
				continue;
			CardMaxHpList[card.GetUserCardInfo.UniqueIndex] = card.Max_HP;
			if (isFirstBattle)
				CardHPList[card.Key] = card.Max_HP;
		}
	}
}
