/*
 * Shows a time-limited special stage entry: an icon that pulses while selected, a countdown bar
 * and label driven by TimeManager, and a fade-out when the stage ends. SetSpecialStage must run
 * before any timer tick, because the tick handler reads mSpecialInfo.
 */
using UnityEngine;
using System;

public class Campaign_Chapter_Special : MonoBehaviour
{
	#region Inspector

	[SerializeField] UIWidget widget;
	[SerializeField] UISprite spIcon;
	[SerializeField] EffectProperty epEffect;
	[SerializeField] UIProgressBar barTime;
	[SerializeField] UILabel lbTime;

	[SerializeField] TweenScale tsSelectIcon;

	#endregion Inspector

	S_SpecialAdventure mSpecialInfo;
	bool mIsOn = false;
	bool mIsClosing = false;
	
	Action mSelectCallback;

	public void SetSpecialStage(S_SpecialAdventure sSpecialInfo, Action callback)
	{
		mSpecialInfo = sSpecialInfo;
		mSelectCallback = callback;


		// Undoes any earlier fade and selection pulse, because the same object is reused when a
		// new special stage appears.
		mIsClosing = false;
		widget.alpha = 1f;
		tsSelectIcon.enabled = false;
		spIcon.transform.localScale = Vector3.one;

		spIcon.spriteName = sSpecialInfo.GetSpecialInfo.GetDisplayIconName;
		SetOn(false);
		// Registers for remaining-time ticks, keyed by this stage's index.
		TimeManager.Instance.SetUpdateCallback(TimerType.SPECIAL_CAMPAIGN, mSpecialInfo.Index, Update_Callback);
	}

	public void SetOn(bool isOn)
	{
		// A repeated call with the same state does nothing.
		if(isOn == mIsOn)
			return;

		mIsOn = isOn;

		if(isOn == true)
		{
			tsSelectIcon.enabled = true;
		}
		else
		{
			tsSelectIcon.enabled = false;
			spIcon.transform.localScale = Vector3.one;
		}
	}

	public void Close()
	{
		epEffect.Hide(0f);
		mIsClosing = true;
	}
	
	void Update()
	{
		if(mIsClosing == true)
		{
			// Alpha drops by the frame time, so a fade from 1 takes about one second before the
			// object is deactivated.
			widget.alpha -= Time.deltaTime;
			
			if(widget.alpha <= 0f)
			{
				mIsClosing = false;
				NGUITools.SetActive(gameObject, false);
			}
		}
	}

	void Update_Callback(int remain)
	{
		TimeSpan ts = TimeSpan.FromSeconds(remain);
		int total = mSpecialInfo.GetSpecialInfo.limit_enter_time;
		// Fraction of the entry time left: 90 of 180 seconds gives 0.5 and the label 01:30. Hours
		// are not shown.
		float per = (float)remain / (float)total;
		
		barTime.value = per;
		lbTime.text = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
	}

	public void OnClick_Stage()
	{
		// A tap on the stage that is already selected does nothing. The icon is turned on before
		// the owner's callback runs.
		if(mIsOn == true)
			return;

		if(mSelectCallback != null)
		{
			SetOn(true);
			mSelectCallback();
		}
	}
}
