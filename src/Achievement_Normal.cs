using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 업적 일반 : 링크도 없고 개별적인 업적이 존재하는 업적.
/// </summary>

public class Achievement_Normal : MonoBehaviour
{
    #region SerializeField Var
    [SerializeField] private UIScrollView svDaily;
	[SerializeField] private UIGrid gridDaily;
	[SerializeField] private GameObject prefDaily;
    #endregion

    // 실제 업적 리스트
    private List<Achievement_Item> mAchievementList = new List<Achievement_Item>();
	
	public void Show_UI(AchManager.AchievementType type, bool isReset)
	{
		NGUITools.SetActive(gameObject, true);
		
		List<AchievementInfo> achList = null;
		
		if (type == AchManager.AchievementType.eDaily)
		{
			// achList stays null for any other type, so only daily and story may be passed here.
			achList = AchievementDailyTable.GetList;
		}
		else if (type == AchManager.AchievementType.eScenario)
		{
			achList = AchievementScenarioTable.GetList;
		}
		
		for (int i = 0; i < achList.Count; i++)
		{
			AchievementInfo info = achList[i];
			
			Achievement_Item achItem = null;
			
			// Rows are pooled: created only when the table grows, and hidden rather than destroyed
			// when it shrinks.
			if (i >= mAchievementList.Count) 			// 기존 리스트 크기보다 크면 새로 만들어준다 ...
			{
				GameObject item = UIInvert.AddChild(gridDaily.gameObject, prefDaily);
				achItem = item.GetComponent<Achievement_Item>();
				mAchievementList.Add(achItem);
			}
			else 										// 기존 리스트에서 가져옴
			{
				achItem = mAchievementList[i];
			}
			
			NGUITools.SetActive(achItem.gameObject, true);			// 켜던지
			achItem.SetUI(info); 									// 세팅하든지 ...
		}
		
		// 자투리 아이템이 존재하면 얘네도 잠을 재우자
		for (int i = achList.Count; i < mAchievementList.Count; i++)
		{
			NGUITools.SetActive(mAchievementList[i].gameObject, false);
		}
		
		// Sorting reads the row names set in Achievement_Item.SetUI, so it must follow the loop
		// above.
		gridDaily.sorting = UIGrid.Sorting.Numeric_LowHigh;
		// 스크롤 업 ~
		gridDaily.Reposition();
		
		if (isReset)
		{
			svDaily.ResetPosition();
		}
		else 
		{
			svDaily.UpdatePosition();
		}
	}
}
