/*
 * Shows the end-of-battle result screen for a campaign or special-campaign run and sends the
 * player on to the next screen. ShowResult fills the win or lose panel, the reward slots, gold and
 * per-card experience, then starts WinProcess or LoseProcess. Those coroutines release the UI lock
 * taken in Open and, during auto-play, go on to open all boxes or restart. Each reward slot
 * reports an opened box through Click_OneOpen, which counts down boxingCount and plays buff or
 * special-adventure effects, while Click_AllOpen opens the rest at once. The button handlers set
 * TempValue.FirstOpenType and FirstOpenType_Extra before changing scene, or send a give-up or
 * retry packet and act only on a success reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdventureResultUI : UIBase
{
    [SerializeField] private GameObject goWin;              // 승리시 나타나는 결과정보
    [SerializeField] private GameObject goLose;             // 패배시 나타나는 결과정보

    [SerializeField] private UILabel lbTotalGold;           // 획득한 골드
    [SerializeField] private GameObject goGold_x2;          // 서버이벤 골드 2배
    [SerializeField] private UILabel lbTotalExp;            // 전투 후 얻은 경험치

    [SerializeField] private UIGrid gridGet;                // 이벤트(보물, 보상, 알, 레벨업 등) 정보 그리드
    [SerializeField] private UIGrid gridExpRoot;            // 경험치 획득 정보 그리드

    [SerializeField] private GameObject goNormalButtonRoot; // 일반캠페인 버튼
    [SerializeField] private GameObject goSpecialAdvButtonRoot; // 스페셜 캠페인 버튼
    [SerializeField] private GameObject goAllOpenBtn;       // 모두열기 버튼
    [SerializeField] private GameObject goNextBtn;          // 다음스테이지 버튼
    [SerializeField] private GameObject goSpecialAdvBtn;    // 스페셜모험 입장 버튼
    [SerializeField] private UISprite spRetryCost;          // 계속하기 비용
    [SerializeField] private UISprite spRetryCost_Duplicate;// 계속하기 비용 (UI 연출)
    [SerializeField] private UILabel lbRetryCost;           // 계속하기 비용 숫자
    [SerializeField] private UILabel lbRetryCost_Duplicate; // 계속하기 비용 숫자(UI 연출)

    [SerializeField] private GameObject goAllOpenEvent;     // 이벤트 모두열기할때 나타나는 것

    [SerializeField] private AdventureResult_BuffEvent scBuffEvent;           // 버프이벤트
    [SerializeField] private AdventureResult_SpecialEvent scSpecialEvent;     // 스페셜모험이벤트

    /// <summary>
    /// Filled once in Create and reused by index: slot i shows event i of the adventure manager's
    /// event list.
    /// </summary>
    private AdventureResult_Get[] getList = null;           // 보상 리스트
    private AdventureResult_Exp[] expList = null;           // 경험치 리스트

    private bool mIsAllOpen = false;                        // 이벤트 모두열기 했나
    /// <summary>
    /// Filled by CreateGetItem. A buff opened one at a time is removed here, so the all-open path
    /// shows only the buffs still listed.
    /// </summary>
    private List<int> mBuffEvnetList = new List<int>();     // 버프이벤트 리스트 (여러개 처리해야됨)
    /// <summary>
    /// Set when a normal-campaign event is a black market. Check_Tutorial reads it to start the
    /// hidden-shop tutorial.
    /// </summary>
    private bool mIsGetHiddenShop = false;                  // 히든상점 입장 이벤트 
    /// <summary>
    /// Keeps the isWin value from ShowResult. Click_Stop and Click_Restart use it to decide whether
    /// a give-up packet must be sent before leaving.
    /// </summary>
    private bool isClear = false;                           // 클리어 했는지
    /// <summary>
    /// Number of slots whose SetItem returned true. Click_OneOpen lowers it by one per opened box
    /// and hides the all-open button when it reaches zero.
    /// </summary>
    private int boxingCount = 0;                            // 상자가 몇개인지
    /// <summary>
    /// Set once the special-adventure effect has played from a single open, so AllOpen_Event does
    /// not play it a second time.
    /// </summary>
    private bool mIsOpenSpecial = false;                    // 스페셜모험이벤트(획득) 했나
    /// <summary>
    /// Zero means no special-adventure event was collected. AllOpen_Event shows the effect only
    /// when this is above zero, and Click_SpecialAdv checks its timer by this value.
    /// </summary>
    private int mGetSpecialAdv = 0;                         // 스페셜모험이벤트(획득) 값

    /// <summary>
    /// World-space position of the special-adventure entry button, read from its transform each
    /// time it is asked for.
    /// </summary>
    public Vector3 GetSpecialAdvBtnPos { get { return goSpecialAdvBtn.transform.position; } }        // 스페셜 모험 이벤트 위치 반환

    /// <summary> 생성될때 </summary>
    public override void Create()
    {
        base.Create();

        // Passing true includes inactive children, so slots hidden by an earlier result are still
        // found. Array order follows the hierarchy, and that is the order in which slots are
        // filled.
        getList = gridGet.GetComponentsInChildren<AdventureResult_Get>(true);
        expList = gridExpRoot.GetComponentsInChildren<AdventureResult_Exp>(true);
    }

    /// <summary> UI가 열릴때 </summary>
    public override void Open()
    {
        base.Open();
        // The "AdventureResult" lock is released by WinProcess after 2 seconds or by LoseProcess
        // after 0.7 seconds.
        MonoSingleton<UIManager>.Instance.Lock("AdventureResult", false, 1f);
    }

    /// <summary> ESC가 눌렸을때 </summary>
    public override void Event_ESC()
    {
        // ESC does the same as the stop button, including the give-up packet after a loss.
        Click_Stop();
    }

    /// <summary>
    /// 모험(온라인, 스페셜모험) 의 결과를 나오게하는 함수
    /// </summary>
    public void ShowResult(bool isWin, bool[] isCardLevelUp, int get_mil, int today_free_mil, int today_free_max_mil)
    {
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardDetailUI, true);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayStateUI, false);
        // Stored before anything else, because later button handlers branch on it rather than on
        // the parameter.
        isClear = isWin;

        //승패 여부 상관없이 나오는 것 //==========================================================================================================
        NGUITools.SetActive(goWin, isWin);
        NGUITools.SetActive(goLose, !isWin);

        // 캠페인에 따라 달라지는 버튼세팅
        if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
        {
            // A special campaign hides the normal button root as a whole. The next and
            // special-entry buttons are set only in the normal branch.
            NGUITools.SetActive(goNormalButtonRoot, false);
            NGUITools.SetActive(goSpecialAdvButtonRoot, true);
        }
        else
        {
            NGUITools.SetActive(goNormalButtonRoot, true);
            NGUITools.SetActive(goSpecialAdvButtonRoot, false);
            // Next stage is offered only after a win. The special-adventure entry button starts
            // hidden and is shown later by Show_SpecialAdv.
            NGUITools.SetActive(goNextBtn, isWin);
            NGUITools.SetActive(goSpecialAdvBtn, false);
        }

        // 획득한 이벤트 세팅
        Set_GetEvent(isWin);

        // 경험치 여부
        NGUITools.SetActive(gridExpRoot.gameObject, isWin);
        // The experience grid is hidden on a loss, so per-card experience is set up only on a win.
        if (isWin)
        {
            // 경험치 세팅
            Set_Exp(isCardLevelUp, MonoSingleton<AdventureManager>.Instance.TotalExp);
        }
        // 획득 골드 세팅
        lbTotalGold.text = Utility.InsertComma(MonoSingleton<AdventureManager>.Instance.TotalGold);
        // The double-gold flag is used once: its marker is shown for this result, then the flag is
        // cleared so the next result does not show it.
        NGUITools.SetActive(goGold_x2, TempValue.IsGold_x2);
        TempValue.IsGold_x2 = false;

        // 획득 경험치 세팅
        lbTotalExp.text = Utility.InsertComma(MonoSingleton<AdventureManager>.Instance.TotalExp);

        // 승패에 따라 추가 작업
        if (isWin)
        {
            // Set_GetEvent has already run above, so boxingCount and mBuffEvnetList are ready when
            // the coroutine reads them.
            StartCoroutine(WinProcess());
        }
        else
        {
            StartCoroutine(LoseProcess());
        }

        // 설정이 켜있으면 진동
        if (!TempValue.IsAutoPlay && OptionConfig.IsOptionActive(SaveDataType.VIBRATE_CAMPAGIN_END))
        {
            // Vibration only for manual play, and only when the campaign-end vibration option is
            // on.
            Handheld.Vibrate();
        }

        // 마일리지 획득 알림
        if (get_mil > 0)
        {
            // The notice appears only when some mileage was gained. The message takes the amount
            // gained plus today's free count and its maximum.
            string message = MessageManager.GetMessage(MessageID.eEvent_Get_Mileage, get_mil, today_free_mil, today_free_max_mil);
            MonoSingleton<UIManager>.Instance.ShowNotice(message, 2f);
        }
    }

    /// <summary> 승리했을때 처리 </summary>
    private IEnumerator WinProcess()
    {
        MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_battle_win);

        if (TempValue.IsAutoPlay)
        {
            // Auto-play keeps a running win count; LoseProcess raises the matching loss count.
            MonoSingleton<AutoPlayManager>.Instance.WinCount++;
        }

        // A win moves the reward grid 14 units up, while a loss moves it 8 units down, because the
        // two layouts differ.
        gridGet.transform.localPosition = Vector3.up * 14f;

        // True when at least one reward slot is an unopened box. The value decides whether the
        // all-open button is shown and which auto-play step follows.
        bool isOpen = boxingCount > 0;
        NGUITools.SetActive(goAllOpenBtn, isOpen);
        NGUITools.SetActive(goAllOpenEvent, false);

        // Input stays locked for the first 2 seconds of the win screen.
        yield return new WaitForSeconds(2f);
        MonoSingleton<UIManager>.Instance.UnLock("AdventureResult");

        // A special campaign that collected buffs plays them all at once, and then skips the
        // auto-play and tutorial branches.
        if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN && mBuffEvnetList.Count > 0)
        {
            NGUITools.SetActive(scBuffEvent.gameObject, true);
            yield return StartCoroutine(scBuffEvent.ShowBuffEvent_All(mBuffEvnetList));
        }
        else if (TempValue.IsAutoPlay)
        {
            // Auto-play waits half a second, then opens all boxes if any exist, otherwise restarts
            // right away. AllOpen_Event restarts on its own after opening.
            yield return new WaitForSeconds(0.5f);
            if (isOpen)
            {
                Click_AllOpen();
            }
            else
            {
                Click_Restart();
            }
        }
        else
        {
            // The tutorial check runs as its own coroutine and is not awaited.
            StartCoroutine(Check_Tutorial(isOpen));
        }
    }

    /// <summary> 패배했을때 처리 </summary>
    private IEnumerator LoseProcess()
    {
        MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_battle_lose);

        if (TempValue.IsAutoPlay)
        {
            // Loss count for auto-play statistics.
            MonoSingleton<AutoPlayManager>.Instance.LoseCount++;
        }

        gridGet.transform.localPosition = Vector3.down * 8f;

        // 계속하기 설정
        ItemInfo continueItemInfo = ItemTable.GetItemInfo(TempValue.CurrBattleType == BattleType.CAMPAIGN ? MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.continue_item : MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.continue_item_index);
        int continueItemCount = TempValue.CurrBattleType == BattleType.CAMPAIGN ? MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.continue_value : MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.continue_item_count;
        // If the item is not found in the table, the cost sprite and label keep whatever they
        // showed before.
        if (continueItemInfo != null)
        {
            spRetryCost.spriteName = continueItemInfo.icon_name;
            lbRetryCost.text = "-" + continueItemCount;
            // The duplicate sprite and label copy the shown cost. Click_Retry animates the
            // duplicate flying away while the original stays in place.
            spRetryCost_Duplicate.spriteName = spRetryCost.spriteName;
            lbRetryCost_Duplicate.text = lbRetryCost.text;
        }

        // The lose screen locks input for only 0.7 seconds, shorter than the win screen's 2
        // seconds.
        yield return new WaitForSeconds(0.7f);
        MonoSingleton<UIManager>.Instance.UnLock("AdventureResult");

        if (TempValue.IsAutoPlay)
        {
            yield return new WaitForSeconds(0.5f);
            // After a loss, auto-play restarts the stage after another half second.
            Click_Restart();
        }
        else
        {
            // Manual play after a loss offers the mission-fail tutorial.
            MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.MissionFail, true);
        }
    }

    /// <summary> 그리드 option 조절 여하에 따라서 gridGet의 cellWidth를 조절함 </summary>
    private void SetGridOption(bool isClear)
    {
        // Counts one more cell on a clear. Example: 4 events on a win gives 5, so cellWidth
        // becomes 120. A count of 8 or more matches no branch and leaves the width as it was.
        int getCount = MonoSingleton<AdventureManager>.Instance.GetEventList.Count;
        if (isClear)
        {
            getCount += 1;
        }

        if (getCount <= 3)
        {
            gridGet.cellWidth = 150;
        }
        else if (getCount <= 5)
        {
            gridGet.cellWidth = 120;
        }
        else if (getCount <= 7)
        {
            gridGet.cellWidth = 105;
        }
    }

    /// <summary> 이벤트 리스트를 보고 아이템을 생성해줌 </summary>
    private void CreateGetItem()
    {
        // idx moves in step with i. After both loops it marks the first unused slot.
        int idx = 0;

        // 일반 캠페인에서 얻은 이벤트 보상 세팅
        if (TempValue.CurrBattleType == BattleType.CAMPAIGN)
        {
            for (int i = 0; i < MonoSingleton<AdventureManager>.Instance.GetEventList.Count; i++)
            {
                EventData eventData = MonoSingleton<AdventureManager>.Instance.GetEventList[i];
                // Slots are indexed by event position, so the event list must not be longer than
                // getList.
                AdventureResult_Get getItem = getList[idx];
                NGUITools.SetActive(getList[idx].gameObject, true);

                // SetItem gets Click_OneOpen as its callback. A true return counts the slot as a
                // box to open.
                if (getItem.SetItem(eventData, new System.Action<Adventure_EventType, int>(Click_OneOpen)))
                {
                    boxingCount++;
                }
                // Normal campaigns record buff values, the special-adventure value and the
                // hidden-shop flag. If several special-adventure events occur, the last value is
                // kept.
                if (eventData.eventType == Adventure_EventType.eBuff)
                {
                    mBuffEvnetList.Add(eventData.eventValue);
                }
                else if (eventData.eventType == Adventure_EventType.eSpecialAdv)
                {
                    mGetSpecialAdv = eventData.eventValue;
                }
                else if (eventData.eventType == Adventure_EventType.eBlackMarket)
                {
                    mIsGetHiddenShop = true;
                }
                idx++;
            }
        }
        // 스페셜 캠페인에서 얻은 이벤트 보상 세팅
        else
        {
            for (int i = 0; i < MonoSingleton<AdventureManager>.Instance.GetEventList.Count; i++)
            {
                EventData eventData = MonoSingleton<AdventureManager>.Instance.GetEventList[i];
                AdventureResult_Get getItem = getList[idx];
                NGUITools.SetActive(getList[idx].gameObject, true);

                if (getItem.SetItem(eventData, new System.Action<Adventure_EventType, int>(Click_OneOpen)))
                {
                    boxingCount++;
                }
                // Special campaigns record only special buffs. Their special-adventure and
                // black-market values are not read here.
                if (eventData.eventType == Adventure_EventType.eSpecial_Buff)
                {
                    mBuffEvnetList.Add(eventData.eventValue);
                }
                idx++;
            }
        }

        // 비활성화 
        for (; idx < getList.Length; idx++)
        {
            NGUITools.SetActive(getList[idx].gameObject, false);
        }
    }

    /// <summary> 획득한 이벤트 입력 </summary>
    private void Set_GetEvent(bool isClear)
    {
        // 그리드 옵션 조절
        SetGridOption(isClear);
        // 아이템 생성
        CreateGetItem();

        // Runs after the cell width is set and the slots are toggled, so the layout uses both.
        gridGet.Reposition();
    }

    /// <summary> 획득한 경험치 입력 </summary>
    private void Set_Exp(bool[] isCardLevelUp, int addExp)
    {
        // Deck position i matches expList[i] and isCardLevelUp[i]. A card id of 0 marks an empty
        // position, whose entry is hidden.
        List<long> deckList = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
        for (int i = 0; i < deckList.Count; i++)
        {
            //카드가 없는경우
            if (deckList[i] == 0)
            {
                NGUITools.SetActive(expList[i].gameObject, false);
                continue;
            }

            UserCardInfo cardInfo = MonoSingleton<UserInfo>.Instance.GetCard(deckList[i], false);
            // Each card gets the same total experience; only its level-up flag differs.
            expList[i].SetExp(cardInfo, isCardLevelUp[i], addExp);
            NGUITools.SetActive(expList[i].gameObject, true);
            // The bars animate at the same time, since each animation runs in its own coroutine
            // and none is awaited.
            StartCoroutine(expList[i].Play_ExpAnim(1f));
        }
        // Reposition after the empty positions are hidden, so the remaining entries close up.
        gridExpRoot.Reposition();
    }

    /// <summary> 튜토리얼 확인 </summary>
    private IEnumerator Check_Tutorial(bool isOpen)
    {
        // 모두열기 튜토리얼
        if (isOpen && MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.AllOpen))
        {
            // Waits one frame at a time until the all-open tutorial ends, then goes on to the
            // checks below.
            MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.AllOpen, true);
            while (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.AllOpen))
            {
                yield return null;
            }
        }

        // 카드 레벨업
        if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero_Start, TutorialType.EmployHero_Start, TutorialType.MountingEquip_Start))
        {
            // If one of the three hero or equipment start tutorials is in progress, the tutorial
            // UI is reopened and moved to its next step. The hidden-shop tutorial is then skipped.
            MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TutorialUI, UI_ID.None);
            MonoSingleton<TutorialManager>.Instance.NextTutorial();
        }

        // 히든상점 입장 이벤트
        else if (mIsGetHiddenShop && MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.HiddenShop_Start))
        {
            // The hidden-shop tutorial is offered only when a black-market event was collected and
            // its conditions hold.
            MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.HiddenShop_Start, true);
        }
    }

    /// <summary> 한개의 아이템만 일단 보기 </summary>
    private void Click_OneOpen(Adventure_EventType type, int eventValue)
    {
        // Opening one box lowers the count. When the last box is opened by hand, the all-open
        // button is hidden.
        boxingCount--;
        if (boxingCount == 0)
        {
            NGUITools.SetActive(goAllOpenBtn, false);
        }

        // During all-open, per-box effects are skipped, and AllOpen_Event shows the buffs and
        // special adventure together afterwards.
        if (!mIsAllOpen)
        {
            // 획득하기 이벤트가 버프였을때
            if (type == Adventure_EventType.eBuff || type == Adventure_EventType.eSpecial_Buff)
            {
                NGUITools.SetActive(scBuffEvent.gameObject, true);
                StartCoroutine(scBuffEvent.ShowBuffEvent_One(eventValue));
                // List.Remove drops only the first entry with this value, so a buff value
                // collected twice stays listed once for all-open.
                mBuffEvnetList.Remove(eventValue);
            }
            // 획득하기 이벤트가 스페셜모험 입장이었을때
            else if (type == Adventure_EventType.eSpecialAdv)
            {
                MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_spcdungeon_open);
                NGUITools.SetActive(scSpecialEvent.gameObject, true);
                StartCoroutine(scSpecialEvent.ShowSpecialAdventure(this, eventValue));
                // Marks the special effect as already shown, so AllOpen_Event does not replay it.
                mIsOpenSpecial = true;
            }
        }
    }

    /// <summary> 모두열기 </summary>
    public void Click_AllOpen()
    {
        // Set before the coroutine starts, so any Click_OneOpen call from here on skips its own
        // effects.
        mIsAllOpen = true;

        // 구매방법을 모르던 유저가 상자를 구매하는 순간 튜토리얼창을 닫음
        if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.AllOpen))
        {
            // Closes the all-open tutorial window at the moment the user uses all-open.
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI, false);
        }

        StartCoroutine(AllOpen_Event());
    }

    /// <summary> 모두열기 처리 </summary>
    private IEnumerator AllOpen_Event()
    {
        MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_result_open_all);

        NGUITools.SetActive(goAllOpenBtn, false);
        NGUITools.SetActive(goAllOpenEvent, true);

        // The "AllOpen" lock covers the 2-second wait and both effect coroutines, and is released
        // only after they finish.
        MonoSingleton<UIManager>.Instance.Lock("AllOpen", false, 1f);
        yield return new WaitForSeconds(2f);

        for (int i = 0; i < MonoSingleton<AdventureManager>.Instance.GetEventList.Count; i++)
        {
            // Every slot that holds an event is opened, including ones already opened by hand.
            getList[i].OpenItem();
        }

        // Shows only buffs not already removed by single opens.
        if (mBuffEvnetList.Count > 0)
        {
            NGUITools.SetActive(scBuffEvent.gameObject, true);
            yield return StartCoroutine(scBuffEvent.ShowBuffEvent_All(mBuffEvnetList));
        }
        // Shows the special adventure only if one was collected and it was not already shown from
        // a single open.
        if (mGetSpecialAdv > 0 && !mIsOpenSpecial)
        {
            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_spcdungeon_open);
            NGUITools.SetActive(scSpecialEvent.gameObject, true);
            yield return StartCoroutine(scSpecialEvent.ShowSpecialAdventure(this, mGetSpecialAdv));
        }
        MonoSingleton<UIManager>.Instance.UnLock("AllOpen");

        if (TempValue.IsAutoPlay)
        {
            // Auto-play waits 1.5 seconds after opening, then restarts the stage.
            yield return new WaitForSeconds(1.5f);
            Click_Restart();
        }
        else if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.AllOpen))
        {
            // A short half-second lock before the tutorial UI reopens and moves to its next step.
            MonoSingleton<UIManager>.Instance.Lock("Tutorial", false, 1f);
            yield return new WaitForSeconds(0.5f);
            MonoSingleton<UIManager>.Instance.UnLock("Tutorial");

            MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TutorialUI, UI_ID.None);
            MonoSingleton<TutorialManager>.Instance.NextTutorial();
        }
    }

    /// <summary> 그만두기 (홈이나 모험 목록 창으로 이동) </summary>
    public void Click_Stop()
    {
        // Each exit path (stop, next, restart, special adventure) turns off the delay on the
        // player's own broadcasts before leaving.
        MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;

        // While any tutorial plays, stopping returns to the home screen and moves the tutorial on.
        if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying)
        {
            TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
            TempValue.FirstOpenType_Extra = 0;

            MonoSingleton<TutorialManager>.Instance.NextTutorial();
        }
        else
        {
            if (TempValue.CurrBattleType == BattleType.CAMPAIGN)
            {
                // The target screen is the enum value EP_01 shifted by the episode number, and the
                // chapter goes into the extra value. Example: episode 2, chapter 3 gives EP_01 + 2
                // with extra 3.
                TempValue.FirstOpenType = TempValue.OpenUIType.EP_01 + MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.episode_num;
                TempValue.FirstOpenType_Extra = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.chapter_num;
            }
            else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
            {
                // 타이머 가져와서 지워졌으면 모험리스트 / 없으면 이벤트리스트
                if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SPECIAL_CAMPAIGN, MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.index) == false)
                {
                    // The special campaign's timer is gone, so return to its episode list. The
                    // chapter is kept only when the last campaign info has the same difficulty and
                    // episode; otherwise the extra value is 0.
                    TempValue.FirstOpenType = TempValue.OpenUIType.EP_01 + MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.episode_num;

                    if (TempValue.LastCampaignInfo == null)
                    {
                        TempValue.FirstOpenType_Extra = 0;
                    }
                    else
                    {
                        bool isActiveWeek = (TempValue.LastCampaignInfo.difficulty == MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.difficulty) && (TempValue.LastCampaignInfo.episode_num == MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.episode_num);
                        TempValue.FirstOpenType_Extra = isActiveWeek ? TempValue.LastCampaignInfo.chapter_num : 0;
                    }
                }
                else
                {
                    // The timer still exists, so return to the weekly special list for this
                    // episode.
                    TempValue.FirstOpenType = TempValue.OpenUIType.EPS_01_WEEK + MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.episode_num;
                }
            }
        }

        // A cleared stage changes scene at once. A lost stage first sends a give-up packet and
        // changes scene only on SUCCESS; on any other code the screen stays.
        if (isClear)
        {
            AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
            MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
        }
        else
        {
            if (TempValue.CurrBattleType == BattleType.CAMPAIGN)
            {
                GiveUpCampaignPacket sendPacket = new GiveUpCampaignPacket();
                MonoSingleton<NetworkManager>.Instance.Send(sendPacket, delegate (Packet packet)
                {
                    GiveUpCampaignPacket data = new GiveUpCampaignPacket(packet);
                    if (data.ErrorCode == (int)ErrorCode.SUCCESS)
                    {
                        AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
                    }
                });
            }
            else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
            {
                GiveUpSpecialCampaignPacket sendPacket = new GiveUpSpecialCampaignPacket();
                MonoSingleton<NetworkManager>.Instance.Send(sendPacket, delegate (Packet packet)
                {
                    GiveUpSpecialCampaignPacket data = new GiveUpSpecialCampaignPacket(packet);
                    if (data.ErrorCode == (int)ErrorCode.SUCCESS)
                    {
                        AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
                    }
                });
            }
        }
    }

    /// <summary> 다음 스테이지로 이동 (모험 목록 창으로 이동) </summary>
    public void Click_Next()
    {
        MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;

        // 지금 깬 캠페인 입장, 그 다음걸로 이동
        TempValue.FirstOpenType = TempValue.OpenUIType.EP_01 + MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.episode_num;
        // Aims at the chapter after the one just cleared. The checks below roll it over into the
        // next episode or difficulty when it runs past the end.
        TempValue.FirstOpenType_Extra = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.chapter_num + 1;

        // curEpisode is the integer value of the target screen enum. It is used as the episode for
        // the chapter list and compared with the episode count.
        int curEpisode = (int)TempValue.FirstOpenType;
        List<CampaignInfo> chapterList = CampaignTable.GetChapterList((DifficultyType)MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.difficulty, curEpisode);
        // Past the last chapter. Example: chapter 5 of 5 gives extra 6, which is greater than 5.
        if (TempValue.FirstOpenType_Extra > chapterList.Count)
        {
            // 마지막 에피소드? 
            List<CampaignInfo> infoList = CampaignTable.GetEpisodeList((DifficultyType)MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.difficulty);
            // Past the last episode of this difficulty: either every difficulty is cleared, or
            // play moves to the next one.
            if (curEpisode + 1 > infoList.Count)
            {
                int diff = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.difficulty + 1;
                // 노말, 하드 다 깸
                if (diff > GameInfoTable.MAX_DIFFICULTY_ADV)
                {
                    // No higher difficulty is left, so an all-clear dialog is shown and the player
                    // goes home.
                    MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eStage_AllClear, null, false);
                    TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
                    TempValue.FirstOpenType_Extra = 0;
                }
                // 다음 난이도 1-1페이지로
                else
                {
                    // Moves to the next difficulty, saves it as the chosen campaign difficulty,
                    // and opens EP_02 at chapter 1.
                    TempValue.FirstOpenType = TempValue.OpenUIType.EP_02;
                    TempValue.FirstOpenType_Extra = 1;
                    MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.DIFFICULTY_CAMPAIGN, diff);
                }
            }
            else
            {
                // 다음 에피소드가 아직 오픈 전이면
                if (MonoSingleton<UserInfo>.Instance.IsActiveEpisode((DifficultyType)MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.difficulty, curEpisode + 1) == false)
                {
                    // The next episode is not open yet, so the player stays on this episode's last
                    // chapter.
                    TempValue.FirstOpenType_Extra = chapterList.Count;
                }
                // 다음 에피소드로 가기
                else
                {
                    // The next episode is open, so move to it and start at chapter 1.
                    TempValue.FirstOpenType = TempValue.FirstOpenType + 1;
                    TempValue.FirstOpenType_Extra = 1;
                }
            }
        }

        AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
    }

    /// <summary> 다시 도전 (모험 입장창으로 이동) </summary>
    public void Click_Restart()
    {
        MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;

        // 오토가 유효한지 검증
        if (IsEndAutoPlay())
        {
            // 오토를 끄고 오토 상태창 표시
            TempValue.IsAutoPlay = false;
            // When auto-play ends, the auto-play state window opens and the auto-play settings
            // window closes; the stage does not restart.
            MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AutoPlayStateUI, UI_ID.None);
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI, true);
        }
        // 체력이 부족하면 오류문구 출력
        else if (IsLackEnergy())
        {
            // In manual play, too little energy shows a notice and the screen stays.
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Energy, 2f);
        }
        else
        {
            // Restart targets the same episode and chapter from the normal campaign info.
            TempValue.FirstOpenType = TempValue.OpenUIType.EP_01 + MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.episode_num;
            TempValue.FirstOpenType_Extra = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.chapter_num;

            if (isClear)
            {
                AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                // A cleared stage reloads through TempScene without a loading screen. A lost stage
                // first sends a give-up packet and reloads only on SUCCESS.
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.TempScene, false, LoadingType.NONE);
            }
            else
            {
                GiveUpCampaignPacket sendPacket = new GiveUpCampaignPacket();
                MonoSingleton<NetworkManager>.Instance.Send(sendPacket, delegate (Packet packet)
                {
                    GiveUpCampaignPacket data = new GiveUpCampaignPacket(packet);
                    if (data.ErrorCode == (int)ErrorCode.SUCCESS)
                    {
                        AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.TempScene, false, LoadingType.NONE);
                    }
                });
            }
        }
    }

    /// <summary> 다시 도전시 오토가 유효한지 검증 : 오토 조건을 충족하지 못했다면 오토가 종료되는 메시지 창을 띄움 </summary>
    private bool IsEndAutoPlay()
    {
        // 오토가 켜진 상태라면, 횟수 또는 표식이 부족하면 
        if (TempValue.IsAutoPlay)
        {
            // An auto-play count of zero or less ends auto-play with a dialog.
            if (TempValue.AutoPlayCount <= 0)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eEnd_Auto_Play, null, false);
                return true;
            }
            else if (IsLackEnergy())
            {
                // Not enough energy for another run also ends auto-play, with its own dialog.
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eEnd_Auto_Play_By_NotEnough_Energy, null, false);
                return true;
            }
        }
        // False when auto-play is off or both checks pass. The dialogs above are side effects of a
        // true result.
        return false;
    }
    
    /// <summary> 다시 도전시 검증 : 체력 부족 체크 </summary>
    private bool IsLackEnergy()
    {
        // Entry cost comes from the normal campaign info.
        int energyPoint = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.enter_point;
        // Strictly less than: energy equal to the cost is enough. Example: energy 5 and cost 5
        // gives false.
        return (MonoSingleton<UserInfo>.Instance.Energy < energyPoint);
    }

    /// <summary> 계속 도전 </summary>
    public void Click_Retry()
    {
        int itemIndex = TempValue.CurrBattleType == BattleType.CAMPAIGN ? MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.continue_item : MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.continue_item_index;
        int itemCount = TempValue.CurrBattleType == BattleType.CAMPAIGN ? MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.continue_value : MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.continue_item_count;

        // 보유 중인지 파악
        if (MonoSingleton<UserInfo>.Instance.CheckItemCount(itemIndex, itemCount))
        {
            // Looked up only after CheckItemCount passes; the name fills the confirm message.
            ItemInfo itemInfo = ItemTable.GetItemInfo(itemIndex);

            string strDesc = MessageManager.GetMessage(MessageID.eIsContinue, itemInfo.GetItemName, itemCount);
            MonoSingleton<UIManager>.Instance.ShowDialog(strDesc, delegate (bool ok)
            {
                // Cancelling the dialog leaves everything unchanged; no lock or animation is
                // started.
                if (ok == false)
                    return;

                // The "Retry" lock is released in End_RetryAnim once the cost animation finishes.
                MonoSingleton<UIManager>.Instance.Lock("Retry", false, 1f);

                // 연출용 오브젝트 설정
                NGUITools.SetActive(spRetryCost_Duplicate.gameObject, true);
                // Reset to the origin so each retry animation starts from the same spot.
                spRetryCost_Duplicate.transform.localPosition = Vector3.zero;

                // Moves the duplicate cost 40 units up over 0.7 seconds, ignoring time scale so it
                // still runs if the game is paused.
                TweenPosition TP = TweenPosition.Begin(spRetryCost_Duplicate.gameObject, 0.7f, Vector3.up * 40f);
                TP.method = UITweener.Method.EaseInOut;
                TP.ignoreTimeScale = true;

                // Fades from fully opaque to clear after a 0.15-second delay. When it finishes,
                // End_RetryAnim is called, which sends the retry packet.
                TweenAlpha TA = TweenAlpha.Begin(spRetryCost_Duplicate.gameObject, 0.7f, 0f);
                TA.method = UITweener.Method.EaseInOut;
                TA.delay = 0.15f;
                TA.from = 1f;
                TA.SetOnFinished(new EventDelegate.Callback(End_RetryAnim));
                TA.ignoreTimeScale = true;
            }, true);
        }
        else
        {
            // The player does not hold enough of the continue item, so the retry is refused.
            MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Continue_Goods, null, false);
        }
    }

    /// <summary> 연출 끝나고 패킷보냄 </summary>
    private void End_RetryAnim()
    {
        // Releases the lock from Click_Retry and hides the duplicate before the request goes out.
        MonoSingleton<UIManager>.Instance.UnLock("Retry");
        NGUITools.SetActive(spRetryCost_Duplicate.gameObject, false);

        if (TempValue.CurrBattleType == BattleType.CAMPAIGN)
        {
            RetryCampaignPacket sendPacket = new RetryCampaignPacket();
            MonoSingleton<NetworkManager>.Instance.Send(sendPacket, delegate (Packet packet)
            {
                RetryCampaignPacket data = new RetryCampaignPacket(packet);
                if (data.ErrorCode == (int)ErrorCode.SUCCESS)
                {
                    List<long> deckList = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
                    // Restores every occupied deck position to full HP. Max HP is looked up by
                    // card id, while current HP is stored by position.
                    for (int i = 0; i < (int)CardPosition.CARD_MAX; i++)
                    {
                        // 덱 업으면 넘김
                        if (deckList[i] == 0)
                            continue;

                        int deckMaxHP = MonoSingleton<AdventureManager>.Instance.CardMaxHpList[deckList[i]];
                        MonoSingleton<AdventureManager>.Instance.CardHPList[i] = deckMaxHP;
                    }
                    // Battle restarts only after the server reports SUCCESS, and the result UI
                    // closes.
                    MonoSingleton<BattleManager>.Instance.BattleRetry();
                    MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AdventureResultUI, true);
                }
            });
        }
        else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
        {
            RetrySpecialCampaignPacket sendPacket = new RetrySpecialCampaignPacket();
            MonoSingleton<NetworkManager>.Instance.Send(sendPacket, delegate (Packet packet)
            {
                RetrySpecialCampaignPacket data = new RetrySpecialCampaignPacket(packet);
                if (data.ErrorCode == (int)ErrorCode.SUCCESS)
                {
                    List<long> deckList = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
                    // Same HP restore for the special campaign after its own retry packet
                    // succeeds.
                    for (int i = 0; i < (int)CardPosition.CARD_MAX; i++)
                    {
                        // 덱 업으면 넘김
                        if (deckList[i] == 0)
                            continue;

                        int deckMaxHP = MonoSingleton<AdventureManager>.Instance.CardMaxHpList[deckList[i]];
                        MonoSingleton<AdventureManager>.Instance.CardHPList[i] = deckMaxHP;
                    }
                    MonoSingleton<BattleManager>.Instance.BattleRetry();
                    MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AdventureResultUI, true);
                }
            });
        }
    }

    /// <summary> 스페셜 모험 입장 버튼 표시 </summary>
    public void Show_SpecialAdv()
    {
        // Reveals the special-adventure entry button that ShowResult hides in the normal campaign
        // branch.
        NGUITools.SetActive(goSpecialAdvBtn, true);
    }

    /// <summary> 스페셜 모험 입장 </summary>
    public void Click_SpecialAdv()
    {
        MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
        // No running timer for the collected special adventure means it cannot be entered, so the
        // button is hidden and an error notice is shown.
        if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SPECIAL_CAMPAIGN, mGetSpecialAdv) == false)
        {
            // 혹시 몰라서 버튼 숨김
            NGUITools.SetActive(goSpecialAdvBtn, false);
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eError_NotFound_SpecialInfo), 2f);
            return;
        }

        // Opens the weekly special list for the episode, taken from the normal campaign info.
        TempValue.FirstOpenType = TempValue.OpenUIType.EPS_01_WEEK + MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.episode_num;
        AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
    }
}
