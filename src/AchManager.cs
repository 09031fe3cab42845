/*
 * Builds one S_Achievement per row of the achievement and hero challenge tables, keyed by event
 * id, and keeps each detail row in mInfoList for its extra values. Init_Achievement then loads the
 * server's count and state, and the game's events raise counts through SetCount. SetCount changes
 * only tasks in progress and caps each count at NeedCount. A task that reaches its need turns
 * eCompltableWait and, when sending, posts UpdateAchievementPacket; a reply with error code 0
 * makes it eCompltable. The holding checks recount from UserInfo and replace the count rather than
 * add to it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Achievements and the hero challenge: one S_Achievement per table row, its count raised by the
/// game's events. A task that reaches its count waits for the server (UpdateAchievementPacket)
/// and then can be claimed.
/// </summary>
public class AchManager : MonoSingleton<AchManager>
{
	// Tab order
	public enum AchievementType
	{
		eDaily = 0,
		eNormal,
		eSpecial,
		eScenario,
		eHeroChallenge,
	}

	// Sort order: completable, in progress, completed
	public enum AchievementState
	{
		eCompltable = 0,
		eInProcess,
		eComplted,
		eCompltableWait,		// reached, waiting for the server
	}

	public enum RewardType
	{
		eNone = 0,
		eItem,
		eCharacter,
		eEXP,
		ePercentage,
	}

	/// <summary>
	/// Create_Achievement builds hero challenge lists for days 0 through 7 inclusive, while
	/// HC_UnlockDay and HC_ClearDay only range over days 1 to 7.
	/// </summary>
	const int HC_MAX_DAY = 7;

	/// <summary>
	/// Assigning by indexer means a later row with the same id replaces the earlier S_Achievement.
	/// </summary>
	private Dictionary<AchievementEventType, S_Achievement> mList = new Dictionary<AchievementEventType, S_Achievement>();
	/// <summary>
	/// Only rows added through AddList land here, so main link rows are skipped by the holding
	/// checks and by Update_Scenario, and IsPrevClear returns true for them.
	/// </summary>
	private Dictionary<AchievementEventType, AchievementInfo> mInfoList = new Dictionary<AchievementEventType, AchievementInfo>();

	public int HC_CurrDay;		// hero challenge day (0: none running)

	public Dictionary<AchievementEventType, S_Achievement> GetAchievementList	{ get { return mList; } }
	public bool HC_IsOpen	{ get { return HC_CurrDay > 0; } }
	/// <summary>
	/// A closed challenge (0) still yields 1, and a day past the last is capped, e.g. 9 gives 7.
	/// </summary>
	public int HC_UnlockDay	{ get { return Mathf.Clamp(HC_CurrDay, 1, HC_MAX_DAY); } }

	/// <summary> The last day up to which every task is completed </summary>
	public int HC_ClearDay
	{
		get
		{
			// Counts consecutive clear days from day 1. For example, with days 1 and 2 clear and
			// one day-3 task in progress, it returns 2 even if day 4 is clear.
			int day = 0;
			while (day < HC_MAX_DAY && IsDayClear(day + 1))
				++day;
			return day;
		}
	}

	private bool IsDayClear(int day)
	{
		foreach (S_Achievement ach in mList.Values)
		{
			// A day with no hero challenge tasks at all passes as clear.
			if (ach.Type == AchievementType.eHeroChallenge && ach.Day == day && ach.State != AchievementState.eComplted)
				return false;
		}
		return true;
	}

	#region Creation
	/// <summary> Makes every achievement of the tables, not started </summary>
	public void Create_Achievement()
	{
		// Clearing first means a second call rebuilds from the tables and drops every loaded count
		// and state.
		mList.Clear();
		mInfoList.Clear();
		AddList(AchievementType.eDaily, AchievementDailyTable.GetList, 0);
		AddList(AchievementType.eScenario, AchievementScenarioTable.GetList, 0);
		foreach (List<AchievementInfo> list in AchievementNorDetailTable.GetList.Values)
			AddList(AchievementType.eNormal, list, 0);
		foreach (List<AchievementInfo> list in AchievementSpeDetailTable.GetList.Values)
			AddList(AchievementType.eSpecial, list, 0);
		// Main rows are added after the detail lists, so a main id that also sits in a detail list
		// replaces that S_Achievement with day 0 and the main need_value, while mInfoList keeps
		// the detail row.
		AddLink(AchievementType.eNormal, AchievementNorMainTable.GetList);
		AddLink(AchievementType.eSpecial, AchievementSpeMainTable.GetList);
		for (int day = 0; day <= HC_MAX_DAY; ++day)
			AddList(AchievementType.eHeroChallenge, HeroChallengeTable.GetHeroChallengeList(day), day);
	}

	private void AddList(AchievementType type, List<AchievementInfo> list, int day)
	{
		// A table or day with no list adds nothing.
		if (list == null)
			return;
		for (int i = 0; i < list.Count; ++i)
		{
			mInfoList[list[i].id] = list[i];
			Add(type, list[i].id, list[i].need_value, day);
		}
	}

	private void AddLink(AchievementType type, List<AchievementLinkInfo> list)
	{
		for (int i = 0; i < list.Count; ++i)
			Add(type, list[i].id, list[i].need_value, 0);
	}

	private void Add(AchievementType type, AchievementEventType id, int needCount, int day)
	{
		// Count and State stay at S_Achievement's defaults until Init_Achievement sets them.
		S_Achievement ach = new S_Achievement();
		ach.ID = id;
		ach.Type = type;
		ach.NeedCount = needCount;
		ach.Day = day;
		mList[id] = ach;
	}

	/// <summary> The server's progress </summary>
	public void Init_Achievement(AchievementEventType id, int count, bool isReward)
	{
		S_Achievement ach = GetAchievemenetInfo(id);
		// Ids the server knows but the tables lack are ignored.
		if (ach == null)
			return;
		// A server count above the need is capped, e.g. 12 with need 10 becomes 10 and, unless
		// already rewarded, eCompltable.
		ach.Count = Mathf.Min(count, ach.NeedCount);
		if (isReward)
			ach.State = AchievementState.eComplted;
		else if (ach.Count >= ach.NeedCount)
			ach.State = AchievementState.eCompltable;
		else
			ach.State = AchievementState.eInProcess;
	}

	public S_Achievement GetAchievemenetInfo(AchievementEventType id)
	{
		S_Achievement ach;
		mList.TryGetValue(id, out ach);
		return ach;
	}
	#endregion

	#region Progress
	/// <summary> isAdd adds value, else the count becomes value; true if it was in progress </summary>
	public bool Update_Achievement(bool isAdd, AchievementEventType id, int value = 1)
	{
		// An unknown id gives a null task, which SetCount turns into false.
		return SetCount(GetAchievemenetInfo(id), isAdd, value, true);
	}

	/// <summary> Only hero challenge tasks of an opened day </summary>
	public bool Update_HeroChallenge(bool isAdd, int day, AchievementEventType id, int value = 1)
	{
		// The day argument gates by the running day only and is not checked against the task's own
		// Day; with HC_CurrDay 3, day 4 returns false.
		if (!HC_IsOpen || day > HC_CurrDay)
			return false;
		return SetCount(GetAchievemenetInfo(id), isAdd, value, true);
	}

	/// <summary> Scenario achievements of clearing that campaign stage </summary>
	public void Update_Scenario(int campaignIndex, int value)
	{
		// The scan runs over mInfoList because the campaign index lives in the row's temp_value;
		// every id there was also added to mList.
		foreach (AchievementInfo info in mInfoList.Values)
		{
			S_Achievement ach = GetAchievemenetInfo(info.id);
			if (ach.Type == AchievementType.eScenario && info.temp_value == campaignIndex)
				SetCount(ach, true, value, true);
		}
	}

	private bool SetCount(S_Achievement ach, bool isAdd, int value, bool isSend)
	{
		// Waiting, completable and completed tasks ignore further events, so a count never moves
		// past the moment its need was reached.
		if (ach == null || ach.State != AchievementState.eInProcess)
			return false;

		// Adding 5 to 7 with need 10 gives 10 and the wait state. Setting 3 gives 3 even if the
		// count was higher, so set mode can lower it.
		ach.Count = Mathf.Min(isAdd ? ach.Count + value : value, ach.NeedCount);
		if (ach.Count >= ach.NeedCount)
		{
			ach.State = AchievementState.eCompltableWait;
			// With isSend false, as in Check_Manual_Achievement, the task waits with no packet
			// until ReUpdate_Achievement sends it.
			if (isSend)
				Send_Update(ach);
		}
		return true;
	}

	private void Send_Update(S_Achievement ach)
	{
		UpdateAchievementPacket packet = new UpdateAchievementPacket((int)ach.ID);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) =>
		{
			UpdateAchievementPacket recv = new UpdateAchievementPacket(result);
			// Any nonzero error code leaves the task in eCompltableWait, where
			// ReUpdate_Achievement can send it again.
			if (recv.ErrorCode == 0)
				ach.State = AchievementState.eCompltable;
		});
	}

	/// <summary> Sends again the achievements waiting for the server </summary>
	public void ReUpdate_Achievement()
	{
		foreach (S_Achievement ach in mList.Values)
		{
			if (ach.State == AchievementState.eCompltableWait)
				Send_Update(ach);
		}
	}

	/// <summary> When the next task opens: checks holdings again and adds value </summary>
	public void Refresh_Achievement(bool isSend, bool isCheckHero, bool isCheckEquip, AchievementEventType id, int value)
	{
		// Holding checks run before the single id gets its added value.
		if (isCheckHero)
			Check_HaveHero(isSend);
		if (isCheckEquip)
			Check_HaveEquip(isSend);
		if (value > 0)
			SetCount(GetAchievemenetInfo(id), true, value, isSend);
	}

	public void Reset_Daily()
	{
		foreach (S_Achievement ach in mList.Values)
		{
			// Every daily task goes back to zero and in progress, claimed ones included.
			if (ach.Type == AchievementType.eDaily)
			{
				ach.Count = 0;
				ach.State = AchievementState.eInProcess;
			}
		}
		// The new day's sign-in is counted at once, after the reset has put the join task back in
		// progress.
		Update_Achievement(true, AchievementEventType.eDAILY_JOIN, 1);
	}

	public void Add_HeroChallenge_Day()
	{
		// A closed challenge (0) never opens here, and the day stops at HC_MAX_DAY.
		if (HC_IsOpen && HC_CurrDay < HC_MAX_DAY)
			++HC_CurrDay;
	}
	#endregion

	#region Holding achievements
	/// <summary> Achievements counted from holdings: friends, goods </summary>
	public void Check_Manual_Achievement()
	{
		UserInfo user = MonoSingleton<UserInfo>.Instance;
		foreach (AchievementInfo info in mInfoList.Values)
		{
			// Tasks are picked by substrings of the enum member name, so renaming members changes
			// which tasks are counted.
			string name = info.id.ToString();
			if (name.Contains("GET_FRIEND"))
				SetCount(GetAchievemenetInfo(info.id), false, user.FriendList.Count, false);
		}
		// These set counts to the current holding, each capped at its need, and send nothing.
		SetCount(GetAchievemenetInfo(AchievementEventType.eSPECIAL_HAVE_DIAMOND), false, user.Cash, false);
		SetCount(GetAchievemenetInfo(AchievementEventType.eSPECIAL_HAVE_GOLD), false, user.Gold, false);
		SetCount(GetAchievemenetInfo(AchievementEventType.eSPECIAL_HAVE_NORMAL_EMPLOY_SCROLL), false, user.GetItemCount((int)ItemIndexType.NORMAL_SCROLL), false);
		SetCount(GetAchievemenetInfo(AchievementEventType.eSPECIAL_HAVE_LUXURY_EMPLOY_SCROLL), false, user.GetItemCount((int)ItemIndexType.LUXURY_SCROLL), false);
		SetCount(GetAchievemenetInfo(AchievementEventType.eSPECIAL_HAVE_FIRE_RELICS), false, user.GetItemCount((int)ItemIndexType.RELICS_FIRE), false);
		SetCount(GetAchievemenetInfo(AchievementEventType.eSPECIAL_HAVE_WATER_RELICS), false, user.GetItemCount((int)ItemIndexType.RELICS_WATER), false);
		SetCount(GetAchievemenetInfo(AchievementEventType.eSPECIAL_HAVE_WIND_RELICS), false, user.GetItemCount((int)ItemIndexType.RELICS_WIND), false);
		SetCount(GetAchievemenetInfo(AchievementEventType.eSPECIAL_HAVE_EARTH_RELICS), false, user.GetItemCount((int)ItemIndexType.RELICS_EARTH), false);
		Check_HaveHero(false);
		Check_HaveEquip(false);
		Check_WearEquip(false);
	}

	/// <summary> Hero holding: heroes of grade temp_value or more (limit breaks: that many or more) </summary>
	public void Check_HaveHero(bool isSend = true)
	{
		foreach (AchievementInfo info in mInfoList.Values)
		{
			string name = info.id.ToString();
			// Break-limit tasks compare BreakLimitCount with temp_value, while the others compare
			// the card grade. With temp_value 5 and cards of grade 3, 5 and 6, the count is 2.
			bool isBreakLimit = name.Contains("BREAK_LIMIT");
			if (!name.Contains("HAVE_HERO") && !name.Contains("UPGRADE_HERO") && !isBreakLimit)
				continue;

			int count = 0;
			foreach (UserCardInfo card in MonoSingleton<UserInfo>.Instance.CardList.Values)
			{
				// Cards with no table info count toward nothing.
				if (card.GetCardInfo == null)
					continue;
				if (isBreakLimit ? card.BreakLimitCount >= info.temp_value : card.GetCardInfo.grade >= info.temp_value)
					++count;
			}
			SetCount(GetAchievemenetInfo(info.id), false, count, isSend);
		}
	}

	/// <summary> Equipment holding: pieces of grade temp_value or more (bag and worn) </summary>
	public void Check_HaveEquip(bool isSend = true)
	{
		UserInfo user = MonoSingleton<UserInfo>.Instance;
		foreach (AchievementInfo info in mInfoList.Values)
		{
			if (!info.id.ToString().Contains("HAVE_EQUIP"))
				continue;
			// A piece counts whether it is in the bag or worn.
			int count = CountEquip(user.EquipList.Values, info.temp_value) + CountEquip(user.WearEquipList.Values, info.temp_value);
			SetCount(GetAchievemenetInfo(info.id), false, count, isSend);
		}
	}

	/// <summary> Equipment worn: the worn pieces </summary>
	public void Check_WearEquip(bool isSend = true)
	{
		foreach (AchievementInfo info in mInfoList.Values)
		{
			if (info.id.ToString().Contains("WEAR_EQUIP"))
				SetCount(GetAchievemenetInfo(info.id), false, MonoSingleton<UserInfo>.Instance.WearEquipList.Count, isSend);
		}
	}

	private int CountEquip(IEnumerable<S_EquipInfo> list, int grade)
	{
		int count = 0;
		foreach (S_EquipInfo equip in list)
		{
			if (equip.equipInfo != null && equip.equipInfo.grade >= grade)
				++count;
		}
		return count;
	}
	#endregion

	#region Queries
	/// <summary> Completable achievements, hero challenge aside </summary>
	public int GetCompletableCount()
	{
		int count = 0;
		foreach (S_Achievement ach in mList.Values)
		{
			// Hero challenge tasks are left out of this total.
			if (ach.Type != AchievementType.eHeroChallenge && ach.State == AchievementState.eCompltable)
				++count;
		}
		return count;
	}

	public int GetCompletableCount(AchievementType type)
	{
		int count = 0;
		foreach (S_Achievement ach in mList.Values)
		{
			if (ach.Type == type && ach.State == AchievementState.eCompltable)
				++count;
		}
		return count;
	}

	/// <summary> Completable tasks of a hero challenge day, or of a normal/special group (main achievement id) </summary>
	public int GetCompletableCount(AchievementType type, int value)
	{
		// Daily and scenario types keep list null and return 0. For normal and special, value is
		// cast to the main achievement id that keys the detail group.
		List<AchievementInfo> list = null;
		if (type == AchievementType.eHeroChallenge)
			list = HeroChallengeTable.GetHeroChallengeList(value);
		else if (type == AchievementType.eNormal)
			AchievementNorDetailTable.GetList.TryGetValue((AchievementEventType)value, out list);
		else if (type == AchievementType.eSpecial)
			AchievementSpeDetailTable.GetList.TryGetValue((AchievementEventType)value, out list);
		if (list == null)
			return 0;

		int count = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			S_Achievement ach = GetAchievemenetInfo(list[i].id);
			if (ach != null && ach.State == AchievementState.eCompltable)
				++count;
		}
		return count;
	}

	public bool IsNoMoreAch(AchievementType type, int day)
	{
		// True also for an unknown group or a day with no list, since both give 0.
		return GetCompletableCount(type, day) == 0;
	}

	/// <summary> Whether the previous task is completed </summary>
	public bool IsPrevClear(S_Achievement ach)
	{
		AchievementInfo info;
		// A task without a row or without a previous task counts as unlocked.
		if (!mInfoList.TryGetValue(ach.ID, out info) || info.prev_id == AchievementEventType.eNONE)
			return true;
		S_Achievement prev = GetAchievemenetInfo(info.prev_id);
		// A previous id missing from mList also counts as cleared.
		return prev == null || prev.State == AchievementState.eComplted;
	}
	#endregion

	/// <summary> Goes to the screen where the achievement is done </summary>
	public void GoLink(AchievementEventType id)
	{
		UI_ID target = UI_ID.None;
		string name = id.ToString();
		// The first matching substring wins, so a name holding both CAMPAIGN and HERO goes to
		// CampaignUI.
		if (name.Contains("CAMPAIGN"))
			target = UI_ID.CampaignUI;
		else if (name.Contains("DUNGEON"))
			target = UI_ID.DungeonSelectUI;
		else if (name.Contains("HIRE") || name.Contains("EMPLOY"))
			target = UI_ID.ShopUI;
		else if (name.Contains("HERO") || name.Contains("EQUIP"))
			target = UI_ID.HeroUI;
		else if (name.Contains("FP") || name.Contains("FRIEND"))
			target = UI_ID.FriendUI;
		else if (name.Contains("CONQUEST"))
			target = UI_ID.BattleSelectUI;
		// Names matching no keyword leave AchievementUI open and do nothing.
		if (target == UI_ID.None)
			return;

		// AchievementUI is closed before the target opens over MainUI.
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AchievementUI, false);
		MonoSingleton<UIManager>.Instance.OpenUI(target, UI_ID.MainUI);
	}
}
