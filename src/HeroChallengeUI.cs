/*
 * Shows a day-based hero challenge: one tab per day, a recycled list of the selected day's
 * achievements, and a progress bar with a clear-all reward. Create wires the list callback and the
 * static onCompleteDelegate that list rows call after a reward is claimed. Open selects the unlock
 * day and refreshes tabs, list and reward. Tab clicks, row completion, day changes and the reward
 * request each rerun only the part of UpdateTab, UpdateUI and UpdateReward they affect.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroChallengeUI : UIBase
{
	public delegate void OnCompleteDelegate(AchievementInfo data);
	/// <summary>
	/// Set in Create to this instance's OnCompleted. HeroChallenge_Item calls it after a claim, so
	/// a screen must have been created first.
	/// </summary>
	public static OnCompleteDelegate onCompleteDelegate = null;

	[SerializeField]
	[Space(6)]
	private GameObject goTabRoot = null;

	[SerializeField]
	[Space(6)]
	private UIRecycle recycle = null;

	[Space(6)]
	[SerializeField]
	private UIProgressBar barProgress = null;
	[SerializeField]
	private UILabel lbProgress = null;

	[Space(6)]
	[SerializeField]
	private GameObject goRewardInfoBtn = null;
	[SerializeField]
	private GameObject goGetRewardBtn = null;
	[SerializeField]
	private GameObject goDisableBtn = null;
	[SerializeField]
	private GameObject goRewardNew = null;

	private HeroChallenge_Tab[] mTabs = null;
	private HeroChallenge_Item[] mItemUI = null;

	private List<S_Achievement> mInfoList = new List<S_Achievement>();
	private AchievementInfo mRewardInfo = null;
	private int mSelectDay = 1;

	public override void Create()
	{
		base.Create();

		onCompleteDelegate = OnCompleted;
		recycle.Create(Update_HCItem);
		mItemUI = recycle.GetComponentsInChildren<HeroChallenge_Item>(true);
		mTabs = goTabRoot.GetComponentsInChildren<HeroChallenge_Tab>(true);

		// Initialize tab
		for (int i = 0, day = 1; i < mTabs.Length; i++, day++)
		{
			HeroChallenge_Tab tab = mTabs[i];
			tab.SetTab(day, 0, OnClick_Tab);
			tab.IsLock = false;
			tab.IsNew = false;

			// Days up to HC_CurrDay get their day caption; later days get empty text.
			if (MonoSingleton<AchManager>.Instance.HC_CurrDay >= day)
			{
				tab.SetText = MessageManager.GetMessage(MessageID.eHeroChallenge_Day, day);
			}
			else
			{
				tab.SetText = string.Empty;
			}
		}

		// The clear-all reward is read once, from day 0, and used by both reward buttons.
		mRewardInfo = HeroChallengeTable.GetHeroChallengeInfo(0, AchievementEventType.eHC_CLEAR_ALL);
	}

	public override void Open()
	{
		base.Open();

		mSelectDay = MonoSingleton<AchManager>.Instance.HC_UnlockDay;

		UpdateTab(true, true, true);
		UpdateUI();
		UpdateReward();
	}

	/// <summary>
	/// Each flag picks what is refreshed on every tab: the on state from mSelectDay, the lock from
	/// days past HC_CurrDay, and the new marker from completable counts. Locked days never have
	/// their new marker recomputed.
	/// </summary>
	private void UpdateTab(bool checkOnOff, bool checkLock, bool checkNew)
	{
		for (int i = 0, day = 1; i < mTabs.Length; i++, day++)
		{
			HeroChallenge_Tab tab = mTabs[i];

			// Check ON_OFF
			if (checkOnOff == true)
			{
				tab.IsOn = (day == mSelectDay);
			}

			// Check Lock
			bool isLockTab = (day > MonoSingleton<AchManager>.Instance.HC_CurrDay);
			if (checkLock == true)
			{
				tab.IsLock = isLockTab;
			}

			// Check New
			if (checkNew == true && isLockTab == false)
			{
				int count = MonoSingleton<AchManager>.Instance.GetCompletableCount(AchManager.AchievementType.eHeroChallenge, day);
				tab.IsNew = (count > 0);
			}
		}
	}

	private void UpdateUI()
	{
		mInfoList.Clear();

		List<AchievementInfo> list = HeroChallengeTable.GetHeroChallengeList(mSelectDay);
		for (int i = 0; i < list.Count; ++i)
		{
			S_Achievement achdata = MonoSingleton<AchManager>.Instance.GetAchievemenetInfo(list[i].id);
			mInfoList.Add(achdata);
		}

		// Completable > InProgress > Complete
		mInfoList.Sort((x, y) =>
		{
			AchManager.AchievementState stateX = x.State;
			AchManager.AchievementState stateY = y.State;

			if(stateX == AchManager.AchievementState.eCompltableWait)
				stateX = AchManager.AchievementState.eInProcess;
			if (stateY == AchManager.AchievementState.eCompltableWait)
				stateY = AchManager.AchievementState.eInProcess;

			// The key puts state first and ID second while IDs stay below 10000. For example,
			// state 1 with ID 5 gives 10005 and sorts before state 2 with ID 3 at 20003.
			// Waiting-completable entries were mapped to in-progress above, so both share a group.
			int xValue = (int)stateX * 10000 + (int)x.ID;
			int yValue = (int)stateY * 10000 + (int)y.ID;

			return xValue.CompareTo(yValue);
		});

		recycle.SetMaxCount = mInfoList.Count;
		recycle.ResetPosition();
	}

	/// <summary>
	/// wrapIndex selects the pooled row widget and realIndex the list entry; indexes past the list
	/// are skipped.
	/// </summary>
	private void Update_HCItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (mInfoList.Count <= realIndex)
			return;

		S_Achievement achdata = mInfoList[realIndex];
		HeroChallenge_Item item_ui = mItemUI[wrapIndex];

        item_ui.SetUI(achdata);
	}

	private void UpdateReward()
	{
		S_Achievement state = MonoSingleton<AchManager>.Instance.GetAchievemenetInfo(AchievementEventType.eHC_CLEAR_ALL);

		// 진행률 표시
		if (state.State == AchManager.AchievementState.eComplted)
		{
			NGUITools.SetActive(goGetRewardBtn, false);
			NGUITools.SetActive(goRewardInfoBtn, false);
			NGUITools.SetActive(goDisableBtn, true);
		}
		else
		{
			// Before completion, one of the claim and info buttons is shown: the claim button only
			// while the reward is claimable.
			bool active_btn = (state.State == AchManager.AchievementState.eCompltable);
			NGUITools.SetActive( goGetRewardBtn, active_btn );
			NGUITools.SetActive( goRewardInfoBtn, !active_btn );
		}

		// Progress is Count over NeedCount, shown to one decimal. For example, 3 of 7 gives 0.4286
		// on the bar and 42.9% in the label.
		float state_value = (float)state.Count / (float)state.NeedCount;
		barProgress.value = state_value;
        lbProgress.text = string.Format("{0:0.#}%", state_value * 100);
	}

	private void OnCompleted(AchievementInfo info)
	{
        // 다음 업적 Check
        AchievementInfo nextInfo = HeroChallengeTable.GetNextInfo(info);

		// A next achievement, when one exists, is refreshed with flags from its temp_value2 and
		// temp_value3. Tab lock and on states are left alone.
		if(nextInfo != null)
			MonoSingleton<AchManager>.Instance.Refresh_Achievement(true, nextInfo.temp_value2 == 1, nextInfo.temp_value3 == 1, nextInfo.id, 0);

		UpdateTab(false, false, true);
		UpdateUI();
		UpdateReward();
	}

	private void OnClick_Tab(int day)
	{
		mSelectDay = day;

		// Switching day only moves the on state; lock and new markers stay as they were.
		UpdateTab(true, false, false);
		UpdateUI();
	}

	public void OnClick_RewardInfo()
	{
		if(mRewardInfo == null)
			return;

		AchievementInfo.RewardInfo data = mRewardInfo.reward[0];
		switch (data.reward_type)
		{
			case (int)AchievementInfo.RewardType.eCharacter:
				{
					CardInfo ci = CardTable.GetCardInfo (data.reward_index);
					if (ci == null)
						return;

					CardDetailUI ui = MonoSingleton<UIManager>.Instance.OpenUI (UI_ID.CardDetailUI) as CardDetailUI;
					ui.SetHero (true, ci, 1, goGetRewardBtn.transform, true);
				}
				break;
		}
	}

	public void OnClick_GetReward()
	{
		if(mRewardInfo == null)
			return;

		RequestAchievementRewardPacket sendData = new RequestAchievementRewardPacket(9000);
		MonoSingleton<NetworkManager>.Instance.Send(sendData, (packet)=>
		{
			RequestAchievementRewardPacket recvData = new RequestAchievementRewardPacket(packet, mRewardInfo);
			// A full inventory is handled like success. The notice shows, the gift box flag is set
			// and the clear-all entry is marked completed locally before the buttons refresh.
			if ( recvData.ErrorCode == (int)ErrorCode.SUCCESS || recvData.ErrorCode == (int)ErrorCode.ERROR_INVENTORY_FULL)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eHeroChallenge_Reward, 2f);

				// UI 갱신
				MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox = true;
				S_Achievement achdata = MonoSingleton<AchManager>.Instance.GetAchievemenetInfo(AchievementEventType.eHC_CLEAR_ALL);
				achdata.State = AchManager.AchievementState.eComplted;

				UpdateReward();
			}
		});
	}

	public void UpdateDay()
	{
		// Tab 정보 갱신
		UpdateTab(false, true, true);
		UpdateReward();

		int day = MonoSingleton<AchManager>.Instance.HC_UnlockDay;
		// The newly unlocked day gets its caption at tab index day - 1, so day 3 uses mTabs[2].
		HeroChallenge_Tab tab = mTabs[day - 1];
		tab.SetText = MessageManager.GetMessage(MessageID.eHeroChallenge_Day, day);
	}

	public override void Close()
	{
		// The main screen's event display is refreshed before closing, when that screen exists.
		MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
		if (mainUI != null)
		{
			mainUI.Update_Event();
		}

		base.Close ();
	}
}
