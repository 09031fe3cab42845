/*
 * Represents one chapter slot: it holds the slot's campaign entry and toggles the selected,
 * locked, unlocked and cleared markers. The lock setter always shows exactly one of the lock and
 * unlock objects.
 */
using UnityEngine;

public class Campaign_Chapter_Item : MonoBehaviour
{
#region Inspector
	
	[SerializeField] UILabel lbStageNum;
	[SerializeField] UILabel lbStageNum_Shadow;
	
	[SerializeField] GameObject goOn;
	[SerializeField] GameObject goUnLock;
	[SerializeField] GameObject goLock;
	[SerializeField] GameObject goClear;

#endregion Inspector

	CampaignInfo currInfo;

	public CampaignInfo GetCampaignInfo {get{return currInfo;}}

	public bool SetOn {set{NGUITools.SetActive(goOn, value);}}
	public bool SetLock 
	{
		set
		{
			NGUITools.SetActive(goLock, value);
			NGUITools.SetActive(goUnLock, !value);
		}
	}
	public bool SetClear {set{NGUITools.SetActive(goClear, value);}}

	public void SetItem(CampaignInfo info, DifficultyType currDiff)
	{
		currInfo = info;

		// Two-digit number, so chapter 7 shows as 07. The following lines reset the slot to
		// unselected, locked and not cleared.
		lbStageNum.text = string.Format("{0:00}", info.chapter_num);
		lbStageNum_Shadow.text = lbStageNum.text;

		SetOn = false;
		SetLock = true;
		SetClear = false;
	}
}
