/*
 * Runs the adventure route bar. Opening widens the background, fills each event icon from
 * AdventureManager.EventList, spins every roulette and waits for all of them. It then offers the
 * start button. Each NextProcess skips empty cells and fills the bar to the next event. The step
 * is then reported to the server, and the item plays its event; when it ends, Callback_EventEnd
 * plays sounds, records rewards and advances nStep. Update drives two frame animations through
 * isBodyUpdate and isProgressBarUpdate, and coroutines poll those flags until they clear. Init_UI
 * must run first, since it fetches the UIs and the item array. Changing the road pays its cost
 * through the server, then closes and reopens the bar with the new event list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Adventure_Navigation : MonoBehaviour {
	/// <summary>
	/// 프로세스 진행바(항해바)
	/// </summary>
	[SerializeField]
	UITexture texNavi;
	/// <summary>
	/// 프로세스 도착지 이미지(보물상자)
	/// </summary>
	[SerializeField]
	GameObject goEndIcon;
	/// <summary>
	/// 프로세스 바탕
	/// </summary>
	[SerializeField]
	UITexture texBody;
	/// <summary>
	/// 경로 변경 버튼
	/// </summary>
	[SerializeField]
	UIButton btnChangeRoad;
	/// <summary>
	/// 이벤트 아이템 부모 오브젝트
	/// </summary>
	[SerializeField]
	GameObject goItemParent;
	/// <summary>
	/// 보스이벤트 좌표
	/// </summary>
	[SerializeField]
	Transform tfBezierCenter;
	/// <summary>
	/// World position is read on every access, so it follows the transform if that moves.
	/// </summary>
	public Vector3 v3BezierCenter { 
		get {
			return tfBezierCenter.position;
		}
	}
	[SerializeField]
	Transform tfBezierCenter_Down;
	public Vector3 v3BezierCenter_Down {
		get {
			return tfBezierCenter_Down.position;
		}
	}

	AdventureUI uiAdventure;
	TopUI uiTop;

	/// <summary>
	/// 프로세스 상세 아이템
	/// </summary>
	Adventure_Navigation_Item[] itemList;

	/// <summary>
	/// 프로세스 바 열림 관련
	/// </summary>
	bool isOpen;
	/// <summary>
	/// 프로세스 바 애니매이션
	/// </summary>
	bool isBodyUpdate;
	/// <summary>
	/// Set once the body overshoots BODY_MAX_WIDTH by 50 pixels; it switches UpdateBody to its
	/// settling direction.
	/// </summary>
	bool isSpring;
	/// <summary>
	/// 프로세스 바 가로길이
	/// </summary>
	float accBodyWidth;
	/// <summary>
	/// 프로세스 바 아이템 룰렛 제어
	/// </summary>
	int nRouletteCount;

	/// <summary>
	/// Pixel widths of texBody when fully closed and fully open.
	/// </summary>
	readonly int BODY_MIN_WIDTH = 27;
	readonly int BODY_MAX_WIDTH = 608;

	/// <summary>
	/// 전투 단계 체크
	/// </summary>
	int nStep;
	/// <summary>
	/// Number of route cells; when nStep reaches this value, the boss node has been reached.
	/// </summary>
	readonly int MAX_STEP = 6;
	/// <summary>
	/// 전투 프로세스 진행률 표시 애니매이션
	/// </summary>
	bool isProgressBarUpdate;
	/// <summary>
	/// 다음 진행률 보간
	/// </summary>
	float nextProgressValue;
	/// <summary>
	/// 체크 진행값
	/// </summary>
	float checkProgressValue;
	/// <summary>
	/// 진행값 도달시 이벤트
	/// </summary>
	bool isEventOn;

	/// <summary>
	/// Step number sent to the server. It starts at 1 and grows only on a successful reply,
	/// independently of nStep.
	/// </summary>
	int mRealStep = 1;

	/// <summary>
	/// UI 최초 셋팅(인스턴스 초기화 역할도 겸함)
	/// </summary>
	public void Init_UI() {
		uiAdventure = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AdventureUI, false) as AdventureUI;
		uiTop = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;

		NGUITools.SetActive(goEndIcon, false);
		texBody.width = BODY_MIN_WIDTH;
		texNavi.fillAmount = 0f;

		// Includes inactive children. Item i is paired with EventList[i], so the hierarchy order
		// must match the event order.
		itemList = goItemParent.GetComponentsInChildren<Adventure_Navigation_Item>(true);
		for (int i = 0 ; i < itemList.Length ; i++) {
			itemList[i].DisableIcon();
		}

		btnChangeRoad.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// 닫을 때 초기화
	/// </summary>
	public void Close_UI() {
		for (int i = 0 ; i < itemList.Length ; i++) {
			itemList[i].CloseAllEffect();
		}
	}

	#region 프로세스 바
	/// <summary>
	/// 네비게이션 UI 시작
	/// </summary>
	public void Play_UI() {
		StartCoroutine(Play_UI_CR());
	}
	IEnumerator Play_UI_CR() {
		btnChangeRoad.isEnabled = true;
		NGUITools.SetActive(goEndIcon, false);
		yield return StartCoroutine(Open_Navigation());
	}

	/// <summary>
	/// 네비게이션 열기
	/// </summary>
	IEnumerator Open_Navigation() {
		// isOpen selects the opening branch of UpdateBody, and nStep restarts at the first cell.
		isOpen = true;
		nStep = 0;

		texNavi.fillAmount = 0f;

		// 배경 열리는 연출을 위해 대기
		isBodyUpdate = true;
		accBodyWidth = BODY_MIN_WIDTH;
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_down);
		// Waits for UpdateBody to finish the widening and clear isBodyUpdate.
		while (isBodyUpdate) {
			yield return null;
		}

		// 아이템 룰렛 시작
		int eventIndex = 0;
		// EventList must hold at least as many entries as there are items.
		for (int i = 0 ; i < itemList.Length ; i++) {
			Adventure_EventType eventType = (Adventure_EventType)MonoSingleton<AdventureManager>.Instance.EventList[i];
			itemList[i].EnableIcon(eventType);

			// 이벤트 타입에 따라 이벤트 상세정보 꺼내서 물음표 변경
			if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
				if (eventType != Adventure_EventType.eEmpty) {
					// eventIndex advances only for non-empty events, so GetEventList is expected
					// to hold one entry per non-empty cell, in route order.
					itemList[i].SetEventValue = MonoSingleton<AdventureManager>.Instance.GetEventList[eventIndex++].eventValue;
				}
			}

			yield return new WaitForSeconds(0.1f);
		}

		NGUITools.SetActive(goEndIcon, true);
		goEndIcon.transform.localScale = Vector3.one * 2.5f;
		TweenScale.Begin(goEndIcon, 0.2f, Vector3.one).method = UITweener.Method.BounceIn;

		yield return new WaitForSeconds(0.2f);

		nRouletteCount = 0;
		for (int i = 0 ; i < itemList.Length ; i++) {
			// The counter rises before each roulette starts and falls in its completion callback.
			// The loop below waits until every callback has fired.
			nRouletteCount++;
			itemList[i].StartRoulette(i, () => {
				nRouletteCount--;
			});
		}
		while (nRouletteCount > 0) {
			yield return null;
		}

		if (TempValue.CurrBattleType == BattleType.CAMPAIGN) {
			// 스페셜 이벤트 체크
			bool bSpecialEvent = false;
			for (int i = 0 ; i < itemList.Length ; i++) {
				CampaignEventGradeInfo eventInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo((Adventure_EventType)MonoSingleton<AdventureManager>.Instance.EventList[i]);
				// The first event whose grade is not NORMAL triggers the finish effect on all
				// items, then waits 2 seconds. The loop stops there, so later special events add
				// nothing.
				if (eventInfo != null && eventInfo.showType != CampaignEventGradeInfo.ShowType.NORMAL) {
					bSpecialEvent = true;

					// 역풍 같은경우는 곧바로 효과 처리를 시작해 버려서, 강제 딜레이를 추가
					yield return new WaitForSeconds(0.5f);

					for (int j = 0 ; j < itemList.Length ; j++) {
						StartCoroutine(itemList[j].Event_RouletteFinish());
					}

					yield return new WaitForSeconds(2f);
					break;
				}
			}

			yield return new WaitForSeconds(0.3f);

			// The special-event tutorial is offered only when such an event was found and auto
			// play is off.
			if (bSpecialEvent && !TempValue.IsAutoPlay && MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.SpecialEvent)) {
				MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.SpecialEvent, true);
			}
		} else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
			// 스페셜 이벤트 체크
			for (int i = 0 ; i < itemList.Length ; i++) {
				CampaignEventGradeInfo eventInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo((Adventure_EventType)MonoSingleton<AdventureManager>.Instance.EventList[i]);
				// Only the SPECIAL_EVENT show type counts here, and there is no extra wait or
				// tutorial afterwards.
				if (eventInfo != null && eventInfo.showType == CampaignEventGradeInfo.ShowType.SPECIAL_EVENT) {
					// 역풍 같은경우는 곧바로 효과 처리를 시작해 버려서, 강제 딜레이를 추가
					yield return new WaitForSeconds(0.5f);

					for (int j = 0 ; j < itemList.Length ; j++) {
						StartCoroutine(itemList[j].Event_RouletteFinish());
					}

					break;
				}
			}
		}

		// 룰렛 돌리기 완료
		for (int i = 0 ; i < itemList.Length ; i++) {
			// Marks every item's roulette as finished.
			itemList[i].IsAnimationEnd = true;
		}

		// Slides the change-road button 92 units left. AdventureStart and Close_Navigation slide
		// it back to zero.
		TweenPosition.Begin(btnChangeRoad.gameObject, 0.5f, UIInvert.VectorLeft * 92f).method = UITweener.Method.EaseInOut;

		// 출발 버튼 연출
		uiAdventure.GetInfo.Open_StartBtn();

		if (TempValue.IsAutoPlay) {
			// Auto play skips waiting for the player to press start.
			AdventureStart();
		}
	}
	/// <summary>
	/// Hides and disables the change-road button and opens the battle info UI. After a 0.5 second
	/// delay, Start_Delay either presses Process automatically or enables it for the player.
	/// </summary>
	public void AdventureStart() {
		// 잠시 비활성화
		uiAdventure.GetInfo.SetEnableProcessBtn = false;

		TweenPosition.Begin(btnChangeRoad.gameObject, 0.5f, Vector3.zero).method = UITweener.Method.EaseInOut;
		btnChangeRoad.isEnabled = false;

		// 전투 UI 시작
		uiAdventure.GetInfo.Open_UI();

		StartCoroutine(Start_Delay());
	}

	IEnumerator Start_Delay() {
		yield return new WaitForSeconds(0.5f);
		if (OptionConfig.IsADAuto) {
			uiAdventure.GetInfo.SetEnableProcessBtn = false;
			uiAdventure.GetInfo.Click_Process();
		} else {
			uiAdventure.GetInfo.SetEnableProcessBtn = true;
		}
	}

	/// <summary>
	/// 네비게이션 닫기
	/// </summary>
	IEnumerator Close_Navigation() {
		uiAdventure.GetInfo.Close_StartBtn();

		isOpen = false;

		for (int i = 0 ; i < itemList.Length ; i++) {
			itemList[i].DestroyEffect();
		}

		NGUITools.SetActive(goEndIcon, false);
		texNavi.fillAmount = 0f;

		yield return new WaitForSeconds(0.3f);
		TweenPosition.Begin(btnChangeRoad.gameObject, 0.5f, Vector3.zero).method = UITweener.Method.EaseInOut;

		// 배경 닫히는 연출을 위해 대기
		isBodyUpdate = true;
		accBodyWidth = BODY_MAX_WIDTH;
		while (isBodyUpdate) {
			yield return null;
		}
	}
	/// <summary>
	/// 진행경로 변경
	/// </summary>
	IEnumerator ChangeRoad_CR() {
		// Each stage waits for the previous one, so the new events appear only after the old bar
		// has fully closed.
		yield return StartCoroutine(Close_Navigation());
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(Open_Navigation());
	}

	/// <summary>
	/// 다음 진행시
	/// </summary>
	public void NextProcess() {
		// moveStep counts the cells to travel, including the target. The loop skips empty cells
		// from nStep onward, stopping at the first non-empty cell or at MAX_STEP.
		int moveStep = 1;
		Adventure_Navigation_Item item = null;

		uiAdventure.GetInfo.SetEnableProcessBtn = false;

		// If every remaining cell is empty, nStep ends at MAX_STEP without indexing past the
		// array, and the fill then triggers the boss event.
		for (int i = nStep ; i < MAX_STEP ; i++) {
			item = itemList[nStep];
			if (item.GetEventType != Adventure_EventType.eEmpty) {
				break;
			}

			moveStep++;
			nStep++;
			nextProgressValue += 0.14f;
		}

		// 다음 이벤트 위치를 체크
		checkProgressValue = nStep == 0 ? 0.094f : moveStep * 0.14f;
		nextProgressValue = texNavi.fillAmount + checkProgressValue;

		isProgressBarUpdate = true;
		isEventOn = true;
	}
	/// <summary>
	/// 다음 이벤트 Step 진행
	/// </summary>
	public void Req_Update_Campaign_Progress() {
		// After giving up, no progress is sent, so the event never plays.
		if (MonoSingleton<AdventureManager>.Instance.IsGiveUp) {
			return;
		}

		// The manager learns which event is being entered before the request goes out.
		MonoSingleton<AdventureManager>.Instance.GetCurrEventType = itemList[nStep].GetEventType;

		if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
			UpdateSpecialCampaignProgressPacket packet = new UpdateSpecialCampaignProgressPacket(mRealStep);
			MonoSingleton<NetworkManager>.Instance.Send(packet, (packet_special) => {
				UpdateSpecialCampaignProgressPacket packet_Real = new UpdateSpecialCampaignProgressPacket(packet_special);
				// On a nonzero error code, nothing more happens here, and the process button stays
				// as NextProcess left it.
				if (packet_Real.ErrorCode == 0) {
					MonoSingleton<AdventureManager>.Instance.Step = mRealStep;
					mRealStep++;

					// 룰렛 선점 막음
					Adventure_Navigation_Item curNaviItem = itemList[nStep];

					curNaviItem.ProcessEventStep(Callback_EventEnd);
				}
			});
		} else {
			CampaignUpdatePacket packet = new CampaignUpdatePacket(mRealStep);
			MonoSingleton<NetworkManager>.Instance.Send(packet, (packet_update) => {
				CampaignUpdatePacket packet_Real = new CampaignUpdatePacket(packet_update);
				if (packet_Real.ErrorCode == 0) {
					MonoSingleton<AdventureManager>.Instance.Step = mRealStep;
					mRealStep++;

					// Only the normal campaign reply carries the account and card level-up flags.
					uiAdventure.GetInfo.Levelup_Event(packet_Real.IsLevelUp, packet_Real.IsCardLevelUp);

					// 룰렛 선점 막음
					Adventure_Navigation_Item curNaviItem = itemList[nStep];

					curNaviItem.ProcessEventStep(Callback_EventEnd);
				}
			});
		}
	}
	/// <summary>
	/// 캠페인 전투 끝난 후
	/// </summary>
	public IEnumerator CampaignBattleEnd() {
		// Effects play on the current cell and every cell after it, then the current item ends its
		// battle one second later.
		for (int i = nStep ; i < itemList.Length ; i++) {
			itemList[i].PlaySpecialEffect();
		}
		yield return new WaitForSeconds(1f);

		Adventure_Navigation_Item item = itemList[nStep];
		item.CampaignBattle_End();
	}
	/// <summary>
	/// 서버통신 완료 후 - 진행된 이벤트에 대한 재화 처리
	/// </summary>
	void Callback_EventEnd() {
		// The server reply has arrived, so the player may press Process again.
		uiAdventure.GetInfo.SetEnableProcessBtn = true;

		Adventure_Navigation_Item curNavi = itemList[nStep];

		if (TempValue.CurrBattleType == BattleType.CAMPAIGN) {
			switch (curNavi.GetEventType) {
			case Adventure_EventType.eGold:			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_gold);			break;
			case Adventure_EventType.eEnergy:		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_energy);		break;
			case Adventure_EventType.eKey:			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_key);		break;
			case Adventure_EventType.eBuff:			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_buff);		break;
			case Adventure_EventType.eExp:			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_exp);		break;
			case Adventure_EventType.eEquip:		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_equipmentbox_1);	break;
			case Adventure_EventType.eBlackMarket:	MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_hiddenshop);		break;
			case Adventure_EventType.ePbBattle:		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_soulstone);	break;
			case Adventure_EventType.eSpecialAdv:	MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_buff);		break;
			}

			// Gold only refreshes the top bar. Experience and normal battles record nothing, and
			// every other event type is logged with the manager's last item index and count.
			if (curNavi.GetEventType == Adventure_EventType.eGold) {
				uiTop.ValueChange(ItemIndexType.GOLD, MonoSingleton<AdventureManager>.Instance.GetGold);
			} else if (curNavi.GetEventType != Adventure_EventType.eExp && curNavi.GetEventType != Adventure_EventType.eNormalBattle) {
				// 아이템 or 에너지 이면 표시
				EventData evetData = new EventData();
				evetData.eventType = curNavi.GetEventType;
				evetData.eventValue = MonoSingleton<AdventureManager>.Instance.GetItemIndex;
				evetData.getCount = MonoSingleton<AdventureManager>.Instance.GetItemCount;

				uiAdventure.GetInfo.Add_GetItem(evetData.eventType, evetData.eventValue);

				if (!TempValue.IsAutoPlay && MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.FindEvent)) {
					MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.FindEvent, true);
				}

				MonoSingleton<AdventureManager>.Instance.GetEventList.Add(evetData);
			}
		} else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
			// Each reward kind covers four consecutive enum values, starting from its Start
			// member.
			if (curNavi.GetEventType >= Adventure_EventType.eSpecial_Sell_Start && curNavi.GetEventType <= Adventure_EventType.eSpecial_Sell_Start + 3) {
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_gold);
			}
			else if (curNavi.GetEventType >= Adventure_EventType.eSpecial_Stamina_Start && curNavi.GetEventType <= Adventure_EventType.eSpecial_Stamina_Start + 3) {
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_exp);
			}
			else if (curNavi.GetEventType >= Adventure_EventType.eSpecial_EXP_Start && curNavi.GetEventType <= Adventure_EventType.eSpecial_EXP_Start + 3) {
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_soulstone);
			}
			else if (curNavi.GetEventType == Adventure_EventType.eSpecial_Buff) {
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_buff);
			}
			else if (curNavi.GetEventType == Adventure_EventType.eSpecial_Equip) {
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_equipmentbox_1);
			}

			// 이벤트 타입에 따라 마지막 이벤트 상세정보 꺼내서 물음표 변경
			int eventCount = mRealStep - 2;
			EventData evetData = MonoSingleton<AdventureManager>.Instance.GetEventList[eventCount];
			uiAdventure.GetInfo.Add_GetItem(evetData.eventType, evetData.eventValue);
		}

		// Moves to the cell after the finished event, where the next NextProcess starts searching.
		nStep++;

		if (OptionConfig.IsADAuto) {
			uiAdventure.GetInfo.Click_Process();
		}
	}
	#endregion
	#region 프로세스 바 애니매이션
	/// <summary>
	/// 프로세스바 배경 애니매이션
	/// </summary>
	void UpdateBody() {
		if (isOpen) {
			if (isSpring) {
				// While settling, the body shrinks at half the width span per second, about 290
				// pixels. At 608 or less it snaps to the open width and ends the animation.
				accBodyWidth -= (BODY_MAX_WIDTH - BODY_MIN_WIDTH) * Time.deltaTime * 0.5f;
				texBody.width = (int)accBodyWidth;

				if (texBody.width <= BODY_MAX_WIDTH) {
					isSpring = false;
					isBodyUpdate = false;
					texBody.width = BODY_MAX_WIDTH;
				}
			} else {
				// The opening phase grows at four times the span, 2324 pixels per second, so 27 to
				// 658 takes about 0.27 seconds.
				accBodyWidth += (BODY_MAX_WIDTH - BODY_MIN_WIDTH) * Time.deltaTime * 4f;
				texBody.width = (int)accBodyWidth;

				if (texBody.width >= BODY_MAX_WIDTH + 50) {
					isSpring = true;
				}
			}
		} else {
			// When closing, the body first grows slowly past the open width by 50, then shrinks
			// fast until it snaps to BODY_MIN_WIDTH.
			if (isSpring) {
				accBodyWidth -= (BODY_MAX_WIDTH - BODY_MIN_WIDTH) * Time.deltaTime * 4f;
				texBody.width = (int)accBodyWidth;

				if (texBody.width <= BODY_MIN_WIDTH) {
					isSpring = false;
					isBodyUpdate = false;
					texBody.width = BODY_MIN_WIDTH;
				}
			} else {
				accBodyWidth += (BODY_MAX_WIDTH - BODY_MIN_WIDTH) * Time.deltaTime * 0.5f;
				texBody.width = (int)accBodyWidth;

				if (texBody.width >= BODY_MAX_WIDTH + 50) {
					isSpring = true;
				}
			}
		}
	}
	/// <summary>
	/// 프로세스바 아이콘 애니매이션
	/// </summary>
	void UpdateProgressBar() {
		// Speed is proportional to the segment length, so each segment takes about two seconds
		// whatever its size.
		texNavi.fillAmount += checkProgressValue * Time.deltaTime * 0.5f;
		// Fires the cell's event once per NextProcess, 0.05 before the fill arrives, so its effect
		// starts while the bar is still moving.
		if (isEventOn && texNavi.fillAmount >= nextProgressValue - 0.05f && nStep < MAX_STEP) {
			Adventure_Navigation_Item item = itemList[nStep];
			item.Start_EventOn();
			isEventOn = false;
		}
		// Clamps to the target so overshoot from a large frame time does not carry into the next
		// segment.
		if (texNavi.fillAmount >= nextProgressValue) {
			isProgressBarUpdate = false;
			texNavi.fillAmount = nextProgressValue;

			// 보스이벤트
			if (nStep == MAX_STEP) {
				// 보스노드에 캐릭터가 도착했음을 알림
				MonoSingleton<AdventureManager>.Instance.CharacterMoveEnd();

				var ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AdventureBossEventUI, UI_ID.None) as AdventureEventUI;
				ui.Start_BossEvent();
			}
		}
	}

	#endregion
	void Update() {
		if (isBodyUpdate) {
			UpdateBody();
		}
		if (isProgressBarUpdate) {
			UpdateProgressBar();
		}
	}

	/// <summary>
	/// 경로 변경 클릭
	/// </summary>
	public void Click_ChangeRoad() {
		if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
			// A special campaign charges an item whose index and count come from the special
			// campaign info. A missing item definition quietly cancels the change.
			CampaignSpcAdvInfo spcAdvInfo = MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo;

			ItemInfo itemInfo = ItemTable.GetItemInfo(spcAdvInfo.change_item_index);
			if (itemInfo == null) {
				return;
			}

			if (!MonoSingleton<UserInfo>.Instance.CheckItemCount(spcAdvInfo.change_item_index, spcAdvInfo.change_item_count)) {
				string msg1 = MessageManager.GetMessage(MessageID.eNotEnough_Goods_Index, itemInfo.GetItemName);
				MonoSingleton<UIManager>.Instance.ShowNotice(msg1, 2f);
				return;
			}

			string msg2 = string.Format(MessageManager.GetMessage(MessageID.eBattle_Change_Path_Spc), itemInfo.GetItemName, spcAdvInfo.change_item_count);

			MonoSingleton<UIManager>.Instance.ShowDialog(msg2, (result) => {
				if (result) {
					// The true flag marks this start request as a route change. A successful reply
					// replaces the event list and replays the close-and-open sequence.
					StartSpecialCampaignPacket packet = new StartSpecialCampaignPacket(spcAdvInfo.index, MonoSingleton<UserInfo>.Instance.BaseDeck, true);
					MonoSingleton<NetworkManager>.Instance.Send(packet, (packet_change) => {
						StartSpecialCampaignPacket packet_Real = new StartSpecialCampaignPacket(packet_change, true);
						if (packet_Real.ErrorCode == 0) {
							MonoSingleton<AdventureManager>.Instance.Update_EventList(packet_Real.EventList);
							StartCoroutine(ChangeRoad_CR());

							// 재접속 팝업 노출
							MonoSingleton<NetworkManager>.Instance.CheckUserEvent(S_EventListInfo.EventType.GOLD_DOUBLE, TempValue.IsGold_x2, null);
						}
					});
				}
			}, true);
		} else {
			// Route changes are refused while a tutorial is running.
			if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying) {
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_NotActive_Tutorial_Playing, 2f);
				return;
			}

			// Costs one energy less than entering: an enter_point of 6 requires 5 energy.
			int energyValue = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.enter_point - 1;
			if (MonoSingleton<UserInfo>.Instance.Energy < energyValue) {
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Energy, 2f);
				return;
			}

			string msg = string.Format(MessageManager.GetMessage(MessageID.eBattle_Change_Path), energyValue);

			MonoSingleton<UIManager>.Instance.ShowDialog(msg, (result) => {
				if (result) {
					StartCampaignPacket packet = new StartCampaignPacket(MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.index, MonoSingleton<UserInfo>.Instance.BaseDeck, true);
					MonoSingleton<NetworkManager>.Instance.Send(packet, (packet_change) => {
						StartCampaignPacket packet_Real = new StartCampaignPacket(packet_change, MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.index, true);
						if (packet_Real.ErrorCode == 0) {
							MonoSingleton<AdventureManager>.Instance.Update_EventList(packet_Real.EventList);
							StartCoroutine(ChangeRoad_CR());

							// 재접속 팝업 노출
							MonoSingleton<NetworkManager>.Instance.CheckUserEvent(S_EventListInfo.EventType.GOLD_DOUBLE, TempValue.IsGold_x2, null);
						}
					});
				}
			}, true);
		}
	}
}
