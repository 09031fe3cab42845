/*
 * Fills one row of the hero challenge list from an achievement's state and its table entry. That
 * covers title, description, two reward slots, and which of the completed, locked, in-progress or
 * claimable views is visible. Claiming opens the reward popup. Its callback marks the row
 * completed and notifies the list screen through the static delegate.
 */
using UnityEngine;

public class HeroChallenge_Item : MonoBehaviour
{
	[SerializeField]
	private GameObject goNormal = null;
	[SerializeField]
	private GameObject goActive = null;
	[SerializeField]
	private GameObject goInprogress = null;
	[SerializeField]
	private GameObject goCompleted = null;
	[SerializeField]
	private GameObject goLock = null;

	[SerializeField]
	private UILabel lbTitle = null;
	[SerializeField]
	private UILabel lbDesc = null;
	[SerializeField]
	private UISprite[] spRewardIcon = null;
	[SerializeField]
	private UILabel[] lbRewardCount = null;
	[SerializeField]
	private UILabel lbCurrCount = null;

	/// <summary>
	/// Height above which the count text is rebuilt with a line break before the slash.
	/// </summary>
	private readonly int BASE_COUNT_LABEL_HEIGHT = 16;

	private S_Achievement mAchievementInfo = null;
	private AchievementInfo mInfo = null;

	public void SetUI(S_Achievement data)
	{
		mAchievementInfo = data;
		// Static data is looked up by the achievement's day and ID; rewards are set before state.
		mInfo = HeroChallengeTable.GetHeroChallengeInfo(data.Day, data.ID);

		lbTitle.text = mInfo.GetTitle;
		lbDesc.text = mInfo.GetMessage;

		SetReward();
		SetState();
	}

	private void SetState()
	{
		// State
		if (mAchievementInfo.State == AchManager.AchievementState.eComplted)
		{
			NGUITools.SetActive(goCompleted, true);
			NGUITools.SetActive(goNormal, false);
			NGUITools.SetActive(goLock, false);
		}
		else
        {
            NGUITools.SetActive(goCompleted, false);
            NGUITools.SetActive(goNormal, true);

            // A row is locked when the previous achievement is not cleared or its day is ahead of
            // HC_CurrDay. A locked row shows the count view whatever its state.
            bool bLock = (!MonoSingleton<AchManager>.Instance.IsPrevClear(mAchievementInfo) || 
                          MonoSingleton<AchManager>.Instance.HC_CurrDay < mAchievementInfo.Day);

			NGUITools.SetActive(goLock, bLock);

            if (bLock)
            {
                NGUITools.SetActive(goActive, false);
                NGUITools.SetActive(goInprogress, true);

                lbCurrCount.text = string.Format("({0:n0}/{1:n0})", mAchievementInfo.Count, mAchievementInfo.NeedCount);
                // When the one-line count grows taller than BASE_COUNT_LABEL_HEIGHT, it is rebuilt
                // as two lines split before the slash, such as (1,200 above /5,000).
                if (lbCurrCount.height > BASE_COUNT_LABEL_HEIGHT)
                    lbCurrCount.text = string.Format("({0:n0}\n/{1:n0})", mAchievementInfo.Count, mAchievementInfo.NeedCount);
            }
			else if ( mAchievementInfo.State == AchManager.AchievementState.eInProcess )
			{
				NGUITools.SetActive(goActive, false);
				NGUITools.SetActive(goInprogress, true);

                // 스테이지 업적은 백분율을 표시하지 않는다.
                if (mAchievementInfo.Type == AchManager.AchievementType.eScenario)
                {
                    lbCurrCount.text = MessageManager.GetMessage(MessageID.eAchievement_InProcess);
                }
                else
                {
                    lbCurrCount.text = string.Format("({0:n0}/{1:n0})", mAchievementInfo.Count, mAchievementInfo.NeedCount);
                    if (lbCurrCount.height > BASE_COUNT_LABEL_HEIGHT)
                        lbCurrCount.text = string.Format("({0:n0}\n/{1:n0})", mAchievementInfo.Count, mAchievementInfo.NeedCount);
                }
			}
			else if ( mAchievementInfo.State == AchManager.AchievementState.eCompltable )
			{
				NGUITools.SetActive(goActive, true);
				NGUITools.SetActive(goInprogress, false);
			}
		}
	}

	private void SetReward()
	{
		// Reward
		for (int i = 0; i < 2; ++i)
		{
			// Two slots are filled. Type 0 hides the icon, type 1 shows the item icon and eExp
			// shows icon_exp; any other type leaves the slot as it was.
			AchievementInfo.RewardInfo reward_info = mInfo.reward[i];

			// None
			if (reward_info.reward_type == 0)
			{
				NGUITools.SetActive(spRewardIcon[i].gameObject, false);
			}
			// Item
			else if (reward_info.reward_type == 1)
			{
				NGUITools.SetActive(spRewardIcon[i].gameObject, true);

				ItemInfo itemInfo = ItemTable.GetItemInfo(reward_info.reward_index);
				if (itemInfo != null)
					spRewardIcon[i].spriteName = itemInfo.icon_name;

				lbRewardCount[i].text = "x" + Utility.InsertComma(reward_info.reward_value);
			}
			// Exp
			else if (reward_info.reward_type == (int)AchievementInfo.RewardType.eExp)
			{
				NGUITools.SetActive(spRewardIcon[i].gameObject, true);
				spRewardIcon[i].spriteName = "icon_exp";

				lbRewardCount[i].text = "x" + Utility.InsertComma(reward_info.reward_value);
			}
		}
	}

	// 업적을 달성 했을 시 호출 되는 이벤트
	public void OnClick_Complete()
	{
		// The row is marked completed only when the popup's callback runs. That callback then
		// hands the table entry to HeroChallengeUI.onCompleteDelegate, which that screen's Create
		// must already have set.
		AchievementRewardUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AchievementRewardUI) as AchievementRewardUI;
		ui.SetUI(mInfo, ()=>
		{
			mAchievementInfo.State = AchManager.AchievementState.eComplted;
			NGUITools.SetActive(goCompleted, true);
			NGUITools.SetActive(goNormal, false);
			NGUITools.SetActive(goLock, false);

			// 업적 개행 정보 갱신
			HeroChallengeUI.onCompleteDelegate(mInfo);
		});
	}
}
