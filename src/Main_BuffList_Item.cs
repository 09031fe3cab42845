/*
 * One grid cell for a campaign buff category. SetBuffItem records the default table entry.
 * EnableBuff swaps in the active entry's icon and registers a TimeManager countdown callback.
 * DisableBuff restores the default entry and icon, greys the cell and renames it by category.
 */
using UnityEngine;
using System;

public class Main_BuffList_Item : MonoBehaviour 
{
	#region SerializeField
	
	[SerializeField] UISprite spIcon;
	[SerializeField] UILabel lbTime;
	
	[SerializeField] Color colorEnableLabel;
	[SerializeField] Color colorDisable;

	#endregion

	CampaignBuffInfo buffInfo;
	/// <summary>
	/// DisableBuff falls back to this entry, so one of the SetBuffItem overloads must run first.
	/// Otherwise DisableBuff reads a null entry.
	/// </summary>
	CampaignBuffInfo defaultBuffInfo;

	public void SetBuffItem(CampaignBuffInfo info)
	{
		buffInfo = info;
		defaultBuffInfo = info;
		spIcon.spriteName = buffInfo.iconName;
		DisableBuff();
	}

	public void SetBuffItem(CampaignBuffInfo info, CampaignBuffInfo defaultInfo)
	{
		buffInfo = info;
		spIcon.spriteName = buffInfo.iconName;
		defaultBuffInfo = defaultInfo;
		DisableBuff();
	}

	public void EnableBuff(CampaignBuffInfo info)
	{
		buffInfo = info;
		spIcon.spriteName = buffInfo.iconName;		
		spIcon.color = Color.white;
		lbTime.color = colorEnableLabel;

		MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.CAMPAIGN_BUFF, info.index, Callback_UpdateBuff);
	}

	public void DisableBuff()
	{
		spIcon.color = colorDisable;
		lbTime.color = colorDisable;
		buffInfo = defaultBuffInfo;
		spIcon.spriteName = buffInfo.iconName;
		lbTime.text = "--:--:--";
		// The category is written as two digits, e.g. category 5 gives 2_05. The 2_ prefix orders
		// inactive cells after the 1_ names Main_BuffList gives active ones.
		this.name = string.Format("2_{0:00}", (int)buffInfo.category);
	}

	private void Callback_UpdateBuff(int remainingTime)
	{
		TimeSpan ts = TimeSpan.FromSeconds(remainingTime);
		// Only hours, minutes and seconds are shown, so whole days are folded into the hours.
		lbTime.text = string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
	}

	public void Click_Icon(Transform tf)
	{
		if (buffInfo == null)
			return;

		UITooltip.ShowCampaignBuffText(buffInfo.category, tf);
	}
}
