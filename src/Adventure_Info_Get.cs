/*
 * One obtained-item slot in the adventure info panel. SetItem stores the event type and sets the
 * icon from the grade table's sprite for that type and value. It shows the rare effect only when
 * the type's grade info exists and its show type is not NORMAL.
 */
using UnityEngine;

public class Adventure_Info_Get : MonoBehaviour
{
	[SerializeField] private UISprite spIcon; 		// 遷移ボタン(アイテム/カード)
	[SerializeField] private GameObject goEffect; 	// レアエフェクト
	
	private Adventure_EventType mEventType;
	/// <summary>
	/// 獲得したアイテムに紐づくEVENT_TYPEを取得
	/// </summary>
	/// <returns>EVENT_TYPE</returns>
	public Adventure_EventType GetEventType {get{ return this.mEventType; }}

	public void SetItem (Adventure_EventType type, int eventValue)
	{
		mEventType = type;
		spIcon.spriteName = CampaignEventGradeTable.GetCampaignEventSpriteName_GetList(type, eventValue);

		CampaignEventGradeInfo gradeInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo(type);
		if (gradeInfo != null && gradeInfo.showType != CampaignEventGradeInfo.ShowType.NORMAL) {
			NGUITools.SetActive(goEffect, true);
		}
		else {
			NGUITools.SetActive(goEffect, false);
		}
	}
}
