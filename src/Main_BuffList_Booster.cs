/*
 * Shows the single EXP booster slot. SetBuffItem stores the table entry and greys the slot with a
 * dashed time. EnableBuff colours it and registers a TimeManager callback for the buff's index
 * that rewrites the countdown. mHasBuff decides whether the icon click shows the active or the
 * inactive tip.
 */
using UnityEngine;
using System;

public class Main_BuffList_Booster : MonoBehaviour 
{
	#region SerializeField

	[SerializeField] UISprite spIcon;
	[SerializeField] UILabel lbTime;
	[SerializeField] Color colorEnableLabel;
	[SerializeField] Color colorDisable;

	#endregion

	CampaignBuffInfo mBuffInfo;
	bool mHasBuff = false;

	public void SetBuffItem(CampaignBuffInfo buffInfo)
	{
		mBuffInfo = buffInfo;
		DisableBuff();
	}

	public void EnableBuff(CampaignBuffInfo info)
	{
		mHasBuff = true;
		mBuffInfo = info;
		spIcon.color = Color.white;
		lbTime.color = colorEnableLabel;

		MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.CAMPAIGN_BUFF, mBuffInfo.index, Callback_UpdateBuff);
	}

	public void DisableBuff()
	{
		mHasBuff = false;
		spIcon.color = colorDisable;
		lbTime.color = colorDisable;
		lbTime.text = "--:--:--";
	}

	private void Callback_UpdateBuff(int remainingTime)
	{
		TimeSpan ts = TimeSpan.FromSeconds(remainingTime);
		int totalHour = ts.Days * 24 + ts.Hours;
		// From 100 hours up, the two-digit hour field no longer fits, so a message text is used.
		// E.g. 360000 seconds is 4 days 4 hours, 100 hours in total.
		if (totalHour >= 100)
			lbTime.text = MessageManager.GetMessage(MessageID.eFriend_Hour, totalHour);
		else
			lbTime.text = string.Format("{0:00}:{1:00}:{2:00}", totalHour, ts.Minutes, ts.Seconds);
	}

	public void Click_Icon(Transform tf)
	{
		if (mBuffInfo == null)
			return;

		UITooltip.ShowSimpleText((mHasBuff) ? mBuffInfo.GetTip : mBuffInfo.GetInactiveTip, tf);
	}
}
