using UnityEngine;

/// <summary>
/// 업적 아이템 : 평소(진행 전, 진행 중) / 달성 가능 / 완료
/// </summary>

public class Achievement_Item : MonoBehaviour
{
    #region SerializeField Var
    /// <summary>
    /// One achievement row with three visual states: normal (in progress), completable (goActive)
    /// and completed.
    /// </summary>
    [SerializeField] private GameObject goNormal;
	[SerializeField] private GameObject goActive;
	[SerializeField] private GameObject goCompleted;
	[SerializeField] private GameObject goLock;
	[SerializeField] private UILabel lbTitle;
	[SerializeField] private UILabel lbDesc;
	[SerializeField] private UISprite[] spRewardIcon;
	[SerializeField] private UILabel[] lbRewardCount;
	[SerializeField] private UISprite spRewardVip; 			// 열기 보상일 때 보여지는 라벨
	[SerializeField] private GameObject goLink;			    // 링크 업적일 때 링크 버튼으로
	[SerializeField] private GameObject goNoLink;           // 링크 아닌 평소에는 진행중인 응답
	[SerializeField] private UILabel lbCurrCount;
	[SerializeField] private UILabel lbCurrCount_Link;	
	#endregion
	
	private S_Achievement mAchievementInfo;		    // 유저의 업적 데이터
	private AchievementInfo mInfo;					// 메인 업적 데이터
	
    private readonly int BASE_COUNT_LABEL_HEIGHT = 16;
    
	public void SetUI(AchievementInfo info) // 업적 정보를 받고 세팅
	{
		lbTitle.text = info.GetTitle;
		lbDesc.text = info.GetMessage;
		
		mInfo = info;
		
		SetReward(info.reward);
		
		SetState();
	}
	
	private void SetState() 				// 업적 정보로 각 상태 세팅하기
	{
		// 유저 업적 정보를 받아옴
		mAchievementInfo = MonoSingleton<AchManager>.Instance.GetAchievemenetInfo(mInfo.id);
		
		// Completed hides the whole normal group, so goActive and the link buttons need no reset
		// in that branch.
		if (mAchievementInfo.State == AchManager.AchievementState.eComplted)		// 업적 완료 상태라면
		{
			NGUITools.SetActive(goCompleted, true);
			NGUITools.SetActive(goNormal, false);
		}
		else 
		{
			NGUITools.SetActive(goCompleted, false);
			NGUITools.SetActive(goNormal, true);
			
			if (mAchievementInfo.State == AchManager.AchievementState.eInProcess)	// 진행 중인 업적이라면
			{
				// 두개 둘 다 떨궈놓자
				NGUITools.SetActive(goActive, false);
				
				// temp_value 1 marks an achievement that offers a link button instead of the plain
				// progress label.
				bool isLink = mInfo.temp_value == 1;
				
				if (goLink != null)
				{
					NGUITools.SetActive(goLink, isLink);
				}
				
				NGUITools.SetActive(goNoLink, !isLink);
				
				UILabel activeLb = isLink? lbCurrCount_Link : lbCurrCount;

				bool isScenario = mAchievementInfo.Type == AchManager.AchievementType.eScenario;

				if (isScenario)	// 스토리 업적은 진행 과정을 일일이 가져오지 않는다
				{
					activeLb.text = MessageManager.GetMessage(MessageID.eAchievement_InProcess);
				}
				else
				{
					// With n0 formatting, 12345 of 20000 prints "(12,345/20,000)".
					activeLb.text = string.Format("({0:n0}/{1:n0})", mAchievementInfo.Count, mAchievementInfo.NeedCount);

					// 라벨 높이가 기준(16)을 넘을 경우 다음줄로 내림
                    if (activeLb.height > BASE_COUNT_LABEL_HEIGHT)
                    {
						// The height check depends on the label having already resized for the
						// single-line text, so the first assignment must come before it.
						activeLb.text = string.Format("({0:n0}\n/{1:n0})", mAchievementInfo.Count, mAchievementInfo.NeedCount);
                    }
				}
			}
			else if (mAchievementInfo.State == AchManager.AchievementState.eCompltable)	// 달성 가능 상태라면
			{
				NGUITools.SetActive(goActive, true);
				
				// 두개 둘 다 떨궈놓자
				if (goLink != null)
				{
					NGUITools.SetActive(goLink, false);
				}
				
				NGUITools.SetActive(goNoLink, false);
			}
		}
		
		// 정렬 순서 바꾸기
		GetSortName(mAchievementInfo.State);
	}
	
	private void SetReward(AchievementInfo.RewardInfo [] rewardInfo)	// 보상 정보로 UI에 보임 세팅하기
	{
		NGUITools.SetActive(spRewardVip.gameObject, false);
		
		for (int i = 0; i < 2; i++)		// 보상 종류도 2개고 UI에서도 2개라 맞췄음
		{
			AchievementInfo.RewardInfo info = rewardInfo[i];
			
			if (info.reward_type == (int)AchManager.RewardType.eNone)
			{
				NGUITools.SetActive(lbRewardCount[i].gameObject, false);		// 보상이 null이라면 보기에 안좋으니까 가려줬음
			}
			else if (info.reward_type == (int)AchManager.RewardType.eItem)
			{
				NGUITools.SetActive(lbRewardCount[i].gameObject, true);
				
				ItemInfo itemInfo = ItemTable.GetItemInfo(info.reward_index);
				if (itemInfo != null)
				{
					spRewardIcon[i].spriteName = itemInfo.icon_name;
				}
				
				lbRewardCount[i].text = "x" + Utility.InsertComma(info.reward_value);
			}
			else if (info.reward_type == (int)AchManager.RewardType.eEXP)
			{
				NGUITools.SetActive(lbRewardCount[i].gameObject, true);
				
				spRewardIcon[i].spriteName = "icon_exp";
				
				lbRewardCount[i].text = "x" + Utility.InsertComma(info.reward_value);
			}
			else if (info.reward_type == (int)AchManager.RewardType.ePercentage)
			{
				NGUITools.SetActive(lbRewardCount[i].gameObject, false);
				
				NGUITools.SetActive(spRewardVip.gameObject, true);
				
				// reward_value picks the sprite with two digits, for example value 3 gives
				// "icon_vipon_03".
				spRewardVip.spriteName = string.Format("icon_vipon_{0:00}", info.reward_value);
			}
		}
		
		// 두번째 보상이 열기 보상이면 첫번째 보상과 함께 중앙으로 배치
		if (rewardInfo[1].reward_type == (int)AchManager.RewardType.ePercentage)
		{
			// Centers the count label plus a 28-unit gap against the VIP sprite: label width 60
			// and sprite 40 give (88 - 40) / 2 = 24.
			float total = (lbRewardCount[0].printedSize.x + 28f);
			float enemy = spRewardVip.width;
			float result = (total - enemy) * 0.5f;

			lbRewardCount[0].pivot = UIInvert.PivotRight;
			lbRewardCount[0].transform.localPosition = UIInvert.VectorRight * result;
			spRewardVip.transform.localPosition = UIInvert.VectorRight * result;
		}

		// 보상이 두개 일 때 다른 하나는 보상이 없으면 중앙으로 배치
		if (rewardInfo[1].reward_type > 0)
		{
			// Both labels are shifted by half their width difference: widths 50 and 30 give 10,
			// placing them at 4 and 44.
			float total = lbRewardCount[0].printedSize.x;
			float main = lbRewardCount[1].printedSize.x;
			float result = (total - main) * 0.5f;

			lbRewardCount[0].pivot = UIInvert.PivotRight;
			lbRewardCount[0].transform.localPosition = UIInvert.InvertVector3(new Vector2(result - 6f, 0));

			lbRewardCount[1].transform.localPosition = UIInvert.InvertVector3(new Vector2(result + 34f, 0));
		}
		else 
		{
			// With only one reward the first label is centered with a fixed offset of 14.
			lbRewardCount[0].pivot = UIWidget.Pivot.Center;
			lbRewardCount[0].transform.localPosition = UIInvert.VectorRight * 14f;
		}
	}
	
	private void GetSortName(AchManager.AchievementState type) 		// UI 정렬 순서 정하기
	{
		// The waiting-to-complete state sorts together with in-progress items.
		if (type == AchManager.AchievementState.eCompltableWait)	// 완료가능 상태는 진행중으로 넣어주자
		{
			type = AchManager.AchievementState.eInProcess;
		}
		
		// 그리드 정렬 순서를 두 단계로 나누어 분리함
		// 첫번째 구간 : 진행 가능 상태에 따라 나누는 부분
		// 두번째 구간 : 그 안에서 id 가져오는 부분
		int sortId = (int)type * 10000 + (int)mInfo.id;
		
		gameObject.name = sortId.ToString();
	}
	
	public void OnClick_Complete()			// 완료 가능 상태에서 보상 얻기 위한 버튼 눌렀을 때
	{
		AchievementRewardUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AchievementRewardUI) as AchievementRewardUI;
		ui.SetUI(mInfo, () =>
		{
			// 성공이면 일단 상태 바꿔주자
			mAchievementInfo.State = AchManager.AchievementState.eComplted;
			
			if (mAchievementInfo.ID == AchievementEventType.eDAILY_ALL_CLEAR)
			{
				// Claiming the daily all-clear reward advances the special full-attendance
				// achievement by one.
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_DDT_FULL_ATTENDANCE, 1);
			}
			
			// 업적 상태 바꾸기
			NGUITools.SetActive(goCompleted, true);
			NGUITools.SetActive(goNormal, false);
			
			// 정렬 순서 바꾸기
			GetSortName(mAchievementInfo.State);

			var achUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AchievementUI) as AchievementUI;
			if (achUI != null)
			{
			    achUI.Update_New();
			    // false keeps the scroll position so the list does not jump after a claim.
			    achUI.Update_UI(false);
			}
		});
	}
	
	public void OnClick_Link()				// 링크로 이동하기
	{
		MonoSingleton<AchManager>.Instance.GoLink(mInfo.id);
	}
}
