/*
 * Shows campaign buff rewards with the UI locked. Each event value is looked up in the campaign
 * buff table to fill the icon, name and minutes:seconds duration before an animation and sound
 * play. A single event gets one longer animation; several events cycle through a short animation
 * each, then a closing one.
 */
using UnityEngine;
using System.Collections;

public class AdventureResult_BuffEvent : MonoBehaviour
{
	[SerializeField] private UISprite spBuffIcon;
	[SerializeField] private UILabel lbBuffName;
	[SerializeField] private UILabel lbBuffTime;
	[SerializeField] private SwitchAnimation animBuffEvent;
	
	public IEnumerator ShowBuffEvent_All(System.Collections.Generic.List<int> eventList)
	{
		// Exactly one event goes to ShowBuffEvent_One, which takes its own lock. An empty list
		// takes the else branch, where the loop runs zero times and only the end animation plays.
		if (eventList.Count == 1)
		{
			yield return StartCoroutine(ShowBuffEvent_One(eventList[0]));
		}
		else
		{
			// Block UI until closing is complete.
			UIManager.Instance.Lock("BuffEvnet");
			
			for (int i = 0 ; i < eventList.Count ; ++i)
			{
				int eventValue = eventList[i];
				SetUI(eventValue);
				
				SoundManager.Instance.PlaySound(SoundID.eff_adv_get_buff);
				animBuffEvent.Play("buff_event_all", 0.0f);
				yield return new WaitForSeconds(1.567f);
			}
			
			// 一定時間が経過したらアニメーションを終了し、UIをアクティブにします。
			animBuffEvent.Play("buff_event_end", 0.0f);
			yield return new WaitForSeconds(1.0f);
			
			UIManager.Instance.UnLock("BuffEvnet");
		}
	}
	
	public IEnumerator ShowBuffEvent_One(int eventValue)
	{
		// Block UI until closing is complete.
		UIManager.Instance.Lock("BuffEvnet");
		
		SetUI(eventValue);
		
		animBuffEvent.Play("buff_event", 0.0f);
		SoundManager.Instance.PlaySound(SoundID.eff_adv_get_buff);
		yield return new WaitForSeconds(3.0f);
		
		UIManager.Instance.UnLock("BuffEvnet");
	}
	
	private void SetUI(int eventValue)
	{
		CampaignBuffInfo buffInfo = CampaignBuffTable.GetCampaignBuffInfo(eventValue);
		// An unknown event value leaves the previous labels and icon in place.
		if (buffInfo == null) return;
		
		lbBuffName.text		= buffInfo.GetEventTip;
		// duration_time is split as seconds into minutes and seconds, so 125 gives "02:05".
		lbBuffTime.text		= string.Format("{0:00}:{1:00}", buffInfo.duration_time / 60, buffInfo.duration_time % 60);
		spBuffIcon.spriteName = buffInfo.iconName;
	}
}
