/*
 * Shows one finished empire-conquest entry that can be collected. It shows the clear or fail
 * result, area name, boss mini image, owner nickname and a remaining time driven by the timer
 * manager. SetRecvList fills the entry and also totals the hit points of the stage's five enemy
 * slots for the parent screen. The record button toggles a record view on the parent screen. The
 * collect button closes that view and requests the reward, then opens the reward screen for a
 * cleared entry or a notice for a failed one, and finally reports back through the callback.
 */
using UnityEngine;
using System;

public class ECRecv_Item : MonoBehaviour
{
	[SerializeField] private UITexture			texBossImage		= null;
	[SerializeField] private UISprite			spResult			= null;
						
	[SerializeField] private UILabel			lbArea				= null;
	[SerializeField] private UILabel			lbName				= null;
	[SerializeField] private UILabel			lbRemainTime		= null;

	[SerializeField] private GameObject			goRecordOn			= null;

	[SerializeField] private GameObject			goRewardIcon		= null;
	[SerializeField] private GameObject			goXIcon				= null;


	int		mRemainDay		= 0;
	int		mRemainHour		= 0;
	int		mRemainMinute	= 0;

	// 받을 제국의 보상 정보들
	S_EmpireConquestInfo	mECInfo			= null;

	System.Action<ECRecv_Item>	mRecvCallback	= null;

	bool	mIsRecordMode	= false;

	float	mECTotalHP		= 0f;


	public S_EmpireConquestInfo	GetECInfo
	{
		get
		{ return mECInfo; }
	}

	public System.Action<ECRecv_Item> SetRecvCallback
	{
		set
		{ mRecvCallback = value; }
	}

	/// <summary>
	/// Write-only; it stores the mode and shows the record marker to match, so OnClick_Record
	/// toggles from the stored value.
	/// </summary>
	public bool SetRecord
	{
		set
		{
			mIsRecordMode = value;
			NGUITools.SetActive(goRecordOn, value);
		}
	}

	public float GetECTotalHP
	{
		get
		{ return mECTotalHP; }
	}

	public void SetRecvList(S_EmpireConquestInfo info)
	{
		mECInfo = info;

		// Every refill starts with the record marker off.
		SetRecord = false;

		if (info.isClear)
		{
			spResult.spriteName = "img_clear";

			NGUITools.SetActive(goRewardIcon, true);
			NGUITools.SetActive(goXIcon, false);
		}
		else
		{
			spResult.spriteName = "img_fail";

			NGUITools.SetActive(goRewardIcon, false);
			NGUITools.SetActive(goXIcon, true);
		}

		ECStageInfo stageInfo = ECStageTable.GetECStageInfo(info.stage);
		if (stageInfo != null)
		{
			// Area names are consecutive message ids starting at the area 1 entry, so area 3 maps
			// to eEpisode_Area_1 plus 2.
			lbArea.text = MessageManager.GetMessage((MessageID)((int)MessageID.eEpisode_Area_1-1 + stageInfo.area));
			ImageManager.LoadImage(texBossImage, ImageManager.ImageType.Hero_Mini, stageInfo.boss_image);
		}

		mECTotalHP = 0f;
		// Without a stage entry the loop does not run and the total stays 0; a missing battle
		// entry adds nothing.
		for (int i = 0; stageInfo != null && i < 5; ++i)
		{
			ECBattleInfo bInfo = ECBattleTable.GetECBattleInfo(stageInfo.enemy_link_index[i]);
			if (bInfo != null)
				mECTotalHP += bInfo.stat.hp;
		}

		lbName.text = info.owner_nick;

		// The timer manager calls UpdateRemainTime with the remaining seconds for this entry's
		// duid.
		MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.EMPIRECONQUEST, info.duid, UpdateRemainTime);
	}

	private void UpdateRemainTime(int remain)
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(remain);
		if (mRemainDay != timeSpan.Days || mRemainHour != timeSpan.Hours || mRemainMinute != timeSpan.Minutes)
		{
			// A day or more shows days and hours, e.g. 90000 seconds is 1 day 1 hour; an hour or
			// more shows hours and minutes; anything shorter shows minutes only.
			if (timeSpan.Days >= 1)
				lbRemainTime.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Day_Hour, new object[]{ timeSpan.Days, timeSpan.Hours });
			else if (timeSpan.Hours >= 1)
				lbRemainTime.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Hour_Min, new object[]{ timeSpan.Hours, timeSpan.Minutes });
			else
				lbRemainTime.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Min, new object[]{ timeSpan.Minutes });
		}
	}

	public void OnClick_Record()
	{
		SetRecord = !mIsRecordMode;	// invert

		EmpireConquestRecvUI rootUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestRecvUI, false) as EmpireConquestRecvUI;
		if (rootUI != null)
			rootUI.ShowRecord(mIsRecordMode, this);
	}

	public void OnClick_Recv()
	{
		EmpireConquestRecvUI rootUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestRecvUI, false) as EmpireConquestRecvUI;
		if (rootUI != null)
			rootUI.ShowRecord(false, this);

		RequestECRewardPacket send_packet = new RequestECRewardPacket(mECInfo);

		MonoSingleton<NetworkManager>.Instance.Send(send_packet, (Packet packet) => {
			RequestECRewardPacket recv_packet = new RequestECRewardPacket(packet, mECInfo);
			if (recv_packet.ErrorCode == 0)
			{
				if (mECInfo.isClear == true)
				{	// UI에 넘겨주고 Box Open(reward Parse)
					EmpireConquestGetUI getUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EmpireConquestGetUI) as EmpireConquestGetUI;
					getUI.SetUI(recv_packet.RewardList);
				}
				else
					MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEC_Clear_Failed, 2.0f);

				// The callback runs for both cleared and failed entries, but only when the
				// response has no error.
				if (mRecvCallback != null)
					mRecvCallback.Invoke(this);
			}
		});
	}
}
