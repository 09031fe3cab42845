/*
 * Drives one counter in the top bar: a value label, an optional countdown label and a floating
 * delta label. TopUI calls Init to hide it, then SetPosNVisible to show and place it.
 * Update_TimerValue rewrites the value from UserInfo and, for stamina-type items with a running
 * timer, hooks a TimeManager callback that refreshes the count and the countdown. ValueChange
 * shows a coloured +/- delta with an animation, then refreshes.
 */
using System;
using UnityEngine;

public class Top_Item : MonoBehaviour 
{
	[SerializeField] ItemIndexType type;
	[SerializeField] UILabel lbValue;
	[SerializeField] UILabel lbValue_Time;
	[SerializeField] UILabel lbAdd;
	[SerializeField] Animator animValueChange;

	readonly Color ADD_COLOR = new Color(0f,0.81960785f,0f);
	readonly Color MINUS_COLOR = new Color(0.81960785f,0,0);

	public ItemIndexType Type	{ get { return type; } }

	public void Init()
	{
		// Hides the item and resets the delta label to transparent, at its origin and unit scale,
		// together with the value label's scale, so an animation that was cut short leaves nothing
		// behind.
		NGUITools.SetActive(this.gameObject, false);

		lbAdd.alpha = 0f;
		lbAdd.transform.localPosition = Vector3.zero;
		lbAdd.transform.localScale = Vector3.one;
		
		lbValue.transform.localScale = Vector3.one;
	}

	public void SetPosNVisible(float posX)
	{
		NGUITools.SetActive(this.gameObject, true);

		// posX is mirrored when IsInvert is set: posX -222 puts the item at x=-222, or at x=+222
		// when inverted.
		transform.localPosition = (MonoSingleton<UIManager>.Instance.IsInvert? Vector3.left : Vector3.right) * posX;

		Update_TimerValue();
	}

	public void Update_TimerValue()
	{
		Update_Value();

		UpdateCallback();
	}

	void UpdateCallback() 
	{
		// Outside play mode, the singleton lookups below are skipped.
		if(!Application.isPlaying)	return;

		// Only types that UserInfo reports as stamina get a timer hook. Other types keep the label
		// set by Update_Value.
		if(!MonoSingleton<UserInfo>.Instance.IsStamina((int)type))	return;

		// With no running STAMINA timer for this type, the time label shows the max message
		// instead of a countdown.
		if(MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.STAMINA, (int)type))
		{
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.STAMINA, (int)type, Callback_Update);

		}else
		{
			lbValue_Time.text = MessageManager.GetMessage(MessageID.eMain_Max);
		}
	}
	void Callback_Update(int time)
	{
		int typenum = (int)type;

		int value = MonoSingleton<UserInfo>.Instance.GetItemCount(typenum);
		int maxValue = MonoSingleton<UserInfo>.Instance.GetMaxCount(typenum);

		// Counts above 999 show as 999 in green NGUI markup. The countdown shows only while below
		// max. time is in seconds: 125 gives minute 2 and sec 5, shown as 02:05.
		if(value > 999)	lbValue.text = string.Format("[c][00FF00]{0}[-][/c]/{1}", 999, maxValue);
		else			lbValue.text = string.Format("{0}/{1}", value, maxValue);

		if(value < maxValue)
		{
			int minute = (int)(time/60f);
			int sec = (int)(time%60f);

			lbValue_Time.text = string.Format("{0:00}:{1:00}", minute, sec);

		}else
		{
			lbValue_Time.text = MessageManager.GetMessage(MessageID.eMain_Max);
		}
	}

	void Update_Value()
	{
		switch(type)
		{
		case ItemIndexType.ENERGY:
			if(MonoSingleton<UserInfo>.Instance.Energy > 999)	lbValue.text = string.Format("[c][00FF00]{0}[-][/c]/{1}", 999, MonoSingleton<UserInfo>.Instance.MaxEnergy);
			else												lbValue.text = string.Format("{0}/{1}", MonoSingleton<UserInfo>.Instance.Energy, MonoSingleton<UserInfo>.Instance.MaxEnergy);
			break;

		case ItemIndexType.KEY:
			if(MonoSingleton<UserInfo>.Instance.Key > 999)	lbValue.text = string.Format("[c][00FF00]{0}[-][/c]/{1}", 999, MonoSingleton<UserInfo>.Instance.MaxKey);
			else											lbValue.text = string.Format("{0}/{1}", MonoSingleton<UserInfo>.Instance.Key, MonoSingleton<UserInfo>.Instance.MaxKey);
			break;
			
		case ItemIndexType.SWORD:
			if(MonoSingleton<UserInfo>.Instance.Sword > 999)	lbValue.text = string.Format("[c][00FF00]{0}[-][/c]/{1}", 999, GameInfoTable.MAX_SWORD);
			else												lbValue.text = string.Format("{0}/{1}", MonoSingleton<UserInfo>.Instance.Sword, GameInfoTable.MAX_SWORD);
			break;
			
		case ItemIndexType.GOLD:
			lbValue.text = Utility.InsertComma(MonoSingleton<UserInfo>.Instance.Gold);
			break;

		case ItemIndexType.DIAMOND:
			lbValue.text = Utility.InsertComma(MonoSingleton<UserInfo>.Instance.Cash);
			break;

		case ItemIndexType.FP:
			lbValue.text = Utility.InsertComma(MonoSingleton<UserInfo>.Instance.FP);
			break;

		case ItemIndexType.EC_TICKET:
			float totalTicketCount;
			// The ticket maximum comes from the VIP table as a float and is formatted as-is beside
			// the current count.
			totalTicketCount = VipTable.GetBenefit(MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel, VipInfo.BenefitType.eEmpireConquestTicket);
			lbValue.text = string.Format("{0}/{1}", MonoSingleton<UserInfo>.Instance.ECInfo.TicketCount, totalTicketCount);
			break;
		}
	}

	public void ValueChange(int value)
	{
		// Positive values get a leading plus, ADD_COLOR and the top_up state. Zero or negative
		// values use MINUS_COLOR and top_down. Play restarts the state at normalized time 0 on
		// layer 0, and then the labels refresh.
		lbAdd.text = value > 0? "+" + Utility.InsertComma(value) : Utility.InsertComma(value);
		lbAdd.color = value > 0? ADD_COLOR : MINUS_COLOR;

		string animKey = value > 0? "top_up" : "top_down";

        animValueChange.Play(animKey, 0, 0f);

		Update_TimerValue();
	}
}
