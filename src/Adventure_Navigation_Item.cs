using UnityEngine;
using System.Collections;

/// <summary>
/// One event slot on the route bar. The roulette settles on the slot's event; when the party
/// reaches the slot the step is reported, and the event then plays: a battle opens its event
/// screen and waits for the battle's end, any other event ends after its effect.
/// </summary>
public class Adventure_Navigation_Item : MonoBehaviour
{
	[SerializeField] private UISprite spIcon;
	[SerializeField] private GameObject goEffect;		// arrival and special event effect
	[SerializeField] private GameObject goRoulette;		// roulette effect

	private Adventure_EventType mEventType = Adventure_EventType.eNone;
	private int mEventValue = 0;
	private System.Action mEventEndCallback = null;

	readonly int ROULETTE_COUNT = 10;
	readonly float ROULETTE_DELAY = 0.05f;

	[System.NonSerialized] public bool IsAnimationEnd = false;

	public Adventure_EventType GetEventType { get { return mEventType; } }
	/// <summary>
	/// Special adventures know each slot's reward beforehand, and show it.
	/// </summary>
	public int SetEventValue { set { mEventValue = value; } }

	public void DisableIcon()
	{
		mEventType = Adventure_EventType.eNone;
		mEventValue = 0;
		IsAnimationEnd = false;
		NGUITools.SetActive(spIcon.gameObject, false);
		CloseAllEffect();
	}

	public void EnableIcon(Adventure_EventType type)
	{
		mEventType = type;
		mEventValue = 0;
		IsAnimationEnd = false;
		mEventEndCallback = null;
		NGUITools.SetActive(spIcon.gameObject, type != Adventure_EventType.eEmpty);
		spIcon.spriteName = "icon_event_empty";
	}

	public void CloseAllEffect()
	{
		StopAllCoroutines();
		NGUITools.SetActive(goEffect, false);
		NGUITools.SetActive(goRoulette, false);
	}

	public void DestroyEffect()
	{
		CloseAllEffect();
		NGUITools.SetActive(spIcon.gameObject, false);
	}

	#region Roulette
	/// <summary>
	/// Spins random event icons, later slots longer, and settles on the slot's own icon.
	/// </summary>
	public void StartRoulette(int index, System.Action callback)
	{
		StartCoroutine(Roulette_CR(index, callback));
	}

	IEnumerator Roulette_CR(int index, System.Action callback)
	{
		if (mEventType != Adventure_EventType.eEmpty)
		{
			NGUITools.SetActive(goRoulette, true);
			for (int i = 0; i < ROULETTE_COUNT + index * 2; i++)
			{
				spIcon.spriteName = CampaignEventGradeTable.GetCampaignEventSpriteName();
				yield return new WaitForSeconds(ROULETTE_DELAY);
			}
			NGUITools.SetActive(goRoulette, false);
			spIcon.spriteName = GetIconName(true);
		}

		if (callback != null)
			callback();
	}

	/// <summary>
	/// A special event found by the roulette lights every slot for a moment.
	/// </summary>
	public IEnumerator Event_RouletteFinish()
	{
		if (mEventType == Adventure_EventType.eEmpty)
			yield break;

		NGUITools.SetActive(goEffect, true);
		yield return new WaitForSeconds(1f);
		NGUITools.SetActive(goEffect, false);
	}
	#endregion

	#region Event
	/// <summary>
	/// The party is about to reach this slot: it lights up and the step goes to the server.
	/// </summary>
	public void Start_EventOn()
	{
		NGUITools.SetActive(goEffect, true);

		AdventureUI uiAdventure = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AdventureUI, false) as AdventureUI;
		uiAdventure.GetNavigation.Req_Update_Campaign_Progress();
	}

	/// <summary>
	/// The server took the step: the slot shows its event and plays it. callback runs when the
	/// event is over; for a battle that is after the battle (CampaignBattle_End).
	/// </summary>
	public void ProcessEventStep(System.Action callback)
	{
		mEventEndCallback = callback;
		NGUITools.SetActive(goEffect, false);
		spIcon.spriteName = GetIconName(false);

		CampaignEventGradeInfo eventInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo(mEventType);
		if (mEventType == Adventure_EventType.ePbBattle)
		{
			AdventureEventUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AdventureBeastEventUI) as AdventureEventUI;
			ui.Start_PhantomBeastEvent(eventInfo);
		}
		else if (mEventType == Adventure_EventType.eNormalBattle || (eventInfo != null && eventInfo.isEventBattle))
		{
			AdventureEventUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AdventureBossEventUI) as AdventureEventUI;
			ui.Start_Event(eventInfo);
		}
		else
		{
			StartCoroutine(EventEnd_CR());
		}
	}

	IEnumerator EventEnd_CR()
	{
		PlaySpecialEffect();
		yield return new WaitForSeconds(0.5f);
		CampaignBattle_End();
	}

	/// <summary>
	/// The battle of this slot is over (or its event played): the route goes on.
	/// </summary>
	public void CampaignBattle_End()
	{
		System.Action callback = mEventEndCallback;
		mEventEndCallback = null;
		if (callback != null)
			callback();
	}

	public void PlaySpecialEffect()
	{
		if (mEventType == Adventure_EventType.eEmpty)
			return;
		NGUITools.SetActive(goEffect, true);
		Invoke("HideEffect", 0.5f);
	}

	private void HideEffect()
	{
		NGUITools.SetActive(goEffect, false);
	}
	#endregion

	private string GetIconName(bool isHidden)
	{
		if (mEventValue > 0)
			return CampaignEventGradeTable.GetCampaignEventSpriteName_GetList(mEventType, mEventValue);
		return CampaignEventGradeTable.GetCampaignEventSpriteName(mEventType, isHidden);
	}
}
