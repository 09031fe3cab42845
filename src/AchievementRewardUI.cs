/*
 * Shows a reward popup for one achievement and claims that reward from the server. SetUI has to
 * run before OnClick_Recv, because it stores the info whose id is sent and the callback that runs
 * once the server replies. On a reply of 0 or 351 the callback runs and the popup closes itself.
 */
using UnityEngine;

public class AchievementRewardUI : UIBase
{
    #region SerializeField Var
	[SerializeField] private UILabel lbTitle;
	[SerializeField] private UILabel lbText;
	[SerializeField] private UILabel[] lbReward;
	[SerializeField] private UISprite[] spReward;
	[SerializeField] private GameObject goRewardVip;	// 열기 보상일 때 보여질 대표 라벨
    #endregion

    private AchievementInfo mInfo;
	private System.Action mCallback;
	
	public void SetUI(AchievementInfo info, System.Action callback)
	{
		mInfo = info;
		mCallback = callback;
		
		lbTitle.text = info.GetTitle;
		lbText.text = info.GetMessage;
		
		SetReward(info);
	}
	
	private void SetReward(AchievementInfo info)
	{
		NGUITools.SetActive(goRewardVip, false);
		
		// The loop reads reward, lbReward and spReward at indices 0 and 1, so each of these arrays
		// needs at least two entries.
		for (int i = 0; i < 2; i++)		// 보상 종류도 2개고 UI에서도 2개라 맞췄음
		{
			AchievementInfo.RewardInfo rewardInfo = info.reward[i];
			// The label is turned back on first because a branch below may have hidden it during
			// an earlier SetUI call.
			NGUITools.SetActive(lbReward[i].gameObject, true);
			
			if (rewardInfo.reward_type == (int)AchManager.RewardType.eNone)
			{
				NGUITools.SetActive(lbReward[i].gameObject, false);		// 보상이 null이라면 보기에 안좋으니까 가려줬음
			}
			else if (rewardInfo.reward_type == (int)AchManager.RewardType.eItem)
			{
				ItemInfo itemInfo = ItemTable.GetItemInfo(rewardInfo.reward_index);
				if (itemInfo != null)
				{
					// If the item is not found, the sprite keeps its previous icon while the count
					// still updates.
					spReward[i].spriteName = itemInfo.icon_name;
				}
				
				lbReward[i].text = "x" + Utility.InsertComma(rewardInfo.reward_value);
			}
			else if (rewardInfo.reward_type == (int)AchManager.RewardType.eEXP)
			{
				spReward[i].spriteName = "icon_exp";
				
				lbReward[i].text = "x" + Utility.InsertComma(rewardInfo.reward_value);
			}
			else if (rewardInfo.reward_type == (int)AchManager.RewardType.ePercentage)
			{
				// goRewardVip was switched off at the top, so it ends up visible only when a slot
				// holds a percentage reward.
				NGUITools.SetActive(lbReward[i].gameObject, false);
				NGUITools.SetActive(goRewardVip, true);
			}
		}
	}
	
	public void OnClick_Recv() 					// 보상받기 버튼 눌렀을 때
	{
		RequestAchievementRewardPacket packet = new RequestAchievementRewardPacket((int)mInfo.id);
		
		MonoSingleton<NetworkManager>.Instance.Send(packet, (rs) =>
		{
			// 패킷 받아오기
			RequestAchievementRewardPacket recvPacket = new RequestAchievementRewardPacket(rs, mInfo);
			
			// Any other error code leaves the popup open and shows nothing from here.
			if (recvPacket.ErrorCode == 0 || recvPacket.ErrorCode == 351) 	// 351 : 이미 보상을 받은 업적
			{
				// 업적 보상받기 성공!
				if (recvPacket.ErrorCode == 0)
				{
					MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eRecv_Acievement_Reward, 2f);
					
					// 업적 레벨업 여부에 따라
					if (recvPacket.IsLevelUp)
					{
						MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserLevelUpUI);
					}
				}
				
				// 업적 정보 최신화, 얘는 거의다 하나로 몰아놓자
				if (mCallback != null)
				{
					// The callback runs before CloseUI, while this popup is still registered.
					mCallback();
				}
				
				// 끝났으니 보상 UI는 닫아주자
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AchievementRewardUI, IsCloseDestroy);
			}
		});
	}
}
