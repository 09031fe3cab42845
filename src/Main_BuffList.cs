/*
 * Builds and refreshes the campaign buff strip on the main screen. Init_UI must run before
 * Update_UI. It makes one grid item per shown table entry and sends the EXP booster entry to its
 * own widget. Update_UI lights only items already in mItemList. It disables everything, keeps the
 * highest grade of the user's active buffs per category, and enables the matching item or the
 * booster.
 */
using UnityEngine;
using System.Collections.Generic;

public class Main_BuffList : MonoBehaviour
{
	#region SerializeField
	
	[SerializeField] UIGrid gridBuff;	
	[SerializeField] GameObject prefItem;
	[SerializeField] Main_BuffList_Booster scXpBooster;
	#endregion 
	
	/// <summary>
	/// Keyed by category, so there is at most one grid item per category. Add throws if two shown
	/// table entries share a category.
	/// </summary>
	Dictionary<CampaignBuffType, Main_BuffList_Item> mItemList = new Dictionary<CampaignBuffType, Main_BuffList_Item>();

	public void Init_UI()
	{
		// Returning here keeps repeated calls from adding duplicate children to the grid.
		if (mItemList.Count > 0)
			return;

		var dic = CampaignBuffTable.GetDictionary.Values.GetEnumerator();
		while (dic.MoveNext())
		{
			CampaignBuffInfo info = dic.Current;
			if (info.isShow == false)
				continue;

			if (info.category == CampaignBuffType.EXP_BOOSTER)
			{
				scXpBooster.SetBuffItem(info);
				continue;
			}

			GameObject obj = UIInvert.AddChild(gridBuff.gameObject, prefItem);
			Main_BuffList_Item item = obj.GetComponent<Main_BuffList_Item>();
			item.SetBuffItem(info);
			mItemList.Add(dic.Current.category, item);            
		}

		gridBuff.Reposition();		
	}

	private void Clear_UI()
	{
		scXpBooster.DisableBuff();

		var iter = mItemList.Values.GetEnumerator();
		while (iter.MoveNext())
			iter.Current.DisableBuff();
	}

	public void Update_UI()
	{
		Clear_UI();

		Dictionary<CampaignBuffType, CampaignBuffInfo> info = new Dictionary<CampaignBuffType, CampaignBuffInfo>();

		var iter = MonoSingleton<UserInfo>.Instance.CampaignBuffList.GetEnumerator();
		while (iter.MoveNext())
		{
			S_CampaignBuff buff = iter.Current.Value;
			CampaignBuffInfo buffInfo = CampaignBuffTable.GetCampaignBuffInfo(buff.buff_index);
			if (buffInfo == null)
				continue;

			CampaignBuffInfo temp;
			// Example: active buffs of one category with grades 1 and 3 leave only the grade 3
			// entry.
			if (info.TryGetValue(buffInfo.category, out temp))
			{
				if (buffInfo.grade > temp.grade)
					info[buffInfo.category] = buffInfo;
			}
			else
			{
				info.Add(buffInfo.category, buffInfo);
			}
		}

		var iter2 = info.GetEnumerator();
		while (iter2.MoveNext())
		{
			CampaignBuffInfo now = iter2.Current.Value;
			Main_BuffList_Item item;
			if (mItemList.TryGetValue(iter2.Current.Key, out item))
			{
				int remainingTime = MonoSingleton<TimeManager>.Instance.GetRemainingTime(TimerType.CAMPAIGN_BUFF, now.index);
				// Enabled items are named with the remaining seconds padded to eight digits, e.g.
				// 3600 gives 1_00003600. Sorting by name then puts them before the 2_ names
				// DisableBuff gives, shorter timers first.
				item.name = string.Format("1_{0:00000000}", remainingTime);
				item.EnableBuff(now);
			}
			else if (iter2.Current.Key == CampaignBuffType.EXP_BOOSTER)
			{
				scXpBooster.EnableBuff(now);
			}
		}

		gridBuff.Reposition();		
	}
}
