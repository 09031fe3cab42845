/*
 * Loads, caches, opens, closes and destroys the NGUI panels named by UI_ID, and keeps the state
 * behind Escape navigation and input locks. GetUI is the hub: it reuses a registered panel, adopts
 * a same-named child under goParent, or instantiates the prefab through CreateUI. OpenUI,
 * ReturnUI, CloseUI, DestroyUI and IsOpen all resolve panels through it. _uiStack holds open
 * Escape-receiving panels and is sorted by Depth before each Escape, while _uiReturnStatck holds
 * caller IDs inserted at the front and popped by ReturnUI. Lock and UnLock keep LockUI open while
 * any named lock remains.
 */
global using UI_ID = UIManager.UI_ID;
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoSingleton<UIManager>
{
    /// <summary>
    /// Every panel the game opens; the name is also the prefab's name under ui/. None is zero, the
    /// unset value.
    /// </summary>
    public enum UI_ID
    {
        None = 0,
        AbyssTowerReadyUI,
        AbyssTowerRewardUI,
        AbyssTowerUI,
        AchievementRewardUI,
        AchievementUI,
        AdventureBeastEventUI,
        AdventureBossEventUI,
        AdventureResultUI,
        AdventureUI,
        AttachLetterUI,
        AttendUI,
        AutoPlayStateUI,
        AutoPlayUI,
        AutoSettingUI,
        BattleHudUI,
        BattleReadyUI,
        BattleResultUI,
        BattleSelectUI,
        BattleStopUI,
        BattleUI,
        BlackMarketUI,
        BossBattleUI,
        CampaignUI,
        CardDetailUI,
        CardSlotDialogUI,
        ChatUI,
        ColosseumBattleUI,
        ColosseumNotifyUI,
        ConversationUI,
        CouponUI,
        DailyDungeonSelectUI,
        DeckSettingUI,
        DevLoginUI,
        DialogUI,
        DungeonSelectUI,
        DungeonUI,
        EmpireConquestFriendResetUI,
        EmpireConquestGetUI,
        EmpireConquestInfoUI,
        EmpireConquestReadyUI,
        EmpireConquestRecvUI,
        EmpireConquestResultUI,
        EmpireConquestRewardUI,
        EmpireConquestSpecialUI,
        EmpireConquestStatusUI,
        EmpireConquestStoryUI,
        EmpireConquestUI,
        EquipDungeonSelectUI,
        EquipUpgradeUI,
        EventUI,
        FadeUI,
        FriendUI,
        HeroArchiveUI,
        HeroBookDetailUI,
        HeroBookReviewUI,
        HeroBookReviewWriteUI,
        HeroBookUI,
        HeroChallengeUI,
        HeroSortFilterUI,
        HeroTowerInfoDialogUI,
        HeroTowerReadyUI,
        HeroTowerUI,
        HeroUI,
        ImmediatelyCompleteUI,
        InterlockUI,
        IntroUI,
        LetterConfirmUI,
        LetterUI,
        LoadingUI,
        LockUI,
        LoginUI,
        MailAllRecvUI,
        MailBoxUI,
        MainUI,
        NicknameUI,
        NoticeUI,
        OptionUI,
        OptionalDialogUI,
        OriginalUI,
        OtherUserUI,
        PackageUI,
        PermissionUI,
        PrologueUI,
        QuickMenuUI,
        RandomBoxOpenUI,
        SelectLanguageUI,
        SellUI,
        ShopGachaEquipmentUI,
        ShopGachaUI,
        ShopTenGachaEquipmentUI,
        ShopTenGachaUI,
        ShopUI,
        SimpleChatUI,
        SpecialEmployEventUI,
        SpecialEmployScheduleUI,
        StoneDungeonSelectUI,
        StuffUI,
        TermsUI,
        TopUI,
        TutorialUI,
        UserLevelUpUI,
        UserProfileUI,
        UserSelectUI,
        VipDailyGiftUI,
        VipUI,
        WebViewUI,
        WorldBattleReadyUI,
        WorldBattleResultUI,
        WorldBattleUI,
        WorldRankUI,
        WorldRecordUI,
        WorldUI,
    }

    /// <summary>
    /// CreateUI appends the enum name to this prefix, so MainUI loads from "ui/MainUI".
    /// </summary>
    public readonly string UI_PREFAB_PATH = "ui/";
    public bool IsInvert = false;
    public GameObject goParent;
    public Camera uiCamera;
    public TouchEventUI touchUI;
    public GameObject goTooltipRoot;
    public GameObject prefTooltipUI;

    /// <summary>
    /// One named lock request. UpdateLockUI merges all requests: the wait image shows if any
    /// request asks for it, and the alpha is the highest requested, never below 1.
    /// </summary>
    [System.Serializable]
    private class LockInfo
    {
        public bool IsShowWait = false;
        public float Alpha = 1;

        public LockInfo(bool showWait, float alpha)
        {
            IsShowWait = showWait;
            Alpha = alpha;
        }
    }

    // 캐쉬된 UI
    private Dictionary<UI_ID, UIBase> _uiList = new Dictionary<UI_ID, UIBase>();
    // UI Prefs 캐쉬
    private Dictionary<UI_ID, GameObject> _uiCache = new Dictionary<UI_ID, GameObject>();
    // UI Back 캐쉬
    private List<UIBase> _uiStack = new List<UIBase>();
    // UI Return 캐쉬
    private List<UI_ID> _uiReturnStatck = new List<UI_ID>();

    /// <summary>
    /// Keyed by a caller-chosen lock name. Locking the same name again overwrites its settings
    /// instead of adding a second entry, so a single UnLock releases it.
    /// </summary>
    [SerializeField]
    private Dictionary<string, LockInfo> mLockInfoList = new Dictionary<string, LockInfo>();

    /// <summary>
    /// UI를 생성한다.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private UIBase CreateUI(UI_ID id)
    {
        // Loaded prefabs stay in _uiCache, so a panel that is destroyed and requested again is
        // instantiated without a second Resources.Load.
        GameObject prefab = null;

        // 캐쉬에 등록된 프리팹이 없다면
        if (_uiCache.TryGetValue(id, out prefab) == false)
        {
            try
            {
                // 프리팹을 로딩한다.
                prefab = Resources.Load(UI_PREFAB_PATH + id.ToString()) as GameObject;

                // Resources.Load gives null when no asset exists at the path. Nothing is cached in
                // that case, so the next request tries the load again.
                if (prefab == null)
                {
                    LogManager.Log(LogType.Error, "not found prefab : " + id);
                    return null;
                }

                // 캐쉬에 등록
                _uiCache.Add(id, prefab);
            }
            catch (System.Exception ex)
            {
                LogManager.Log(LogType.Error, "prefab Load error : " + ex.Message);
                return null;
            }
        }

        // UI 생성
		GameObject go = NGUITools.AddChild(goParent, prefab);
        // NGUITools.AddChild parents the instance under goParent. A prefab without a UIBase
        // component yields null to the caller.
        UIBase ui = go.GetComponent<UIBase>();
        if (ui == null)
        {
            LogManager.Log(LogType.Error, "can not get UIBase component");
            return null;
        }

		// Naming the instance after the ID lets GetUI find it again by child name under goParent.
		ui.name = id.ToString();
		ui.ID = id;
        // Create runs before GetUI registers the panel in _uiList and before it deactivates it, so
        // Create sees an unregistered, still-active object.
        ui.Create();
        
        return ui;
    }

    /// <summary>
    /// UI 얻기 (생성된 객체가 없다면 생성한다.)
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
	public UIBase GetUI(UI_ID id, bool isCreate = true)
    {
       	UIBase ui = null;

		// UI캐쉬에 있다면 리턴
		if (_uiList.TryGetValue(id, out ui) == true) 
		{
			// A Unity object destroyed outside this manager compares equal to null. Its stale
			// entry is dropped and the lookup continues as if it were never registered.
			if (ui != null) return ui;
			else _uiList.Remove(id); // 삭제된 상태면 캐쉬에서 제거
		}

		Transform child = Utility.GetChild(goParent.transform, id.ToString(), false);
		if (child != null)
		{
			ui = child.GetComponent<UIBase>();

			// A child placed under goParent ahead of time gets its name, ID and Create call here,
			// the first time it is requested with isCreate.
			if (isCreate == true && ui.IsCreate == false)
			{
				ui.name = id.ToString();
				ui.ID = id;
				ui.Create();
			}
		}

        // 생성하기로 했다면 생성해준다.
		if (isCreate == true && ui == null)
        {
            ui = CreateUI(id);
        }

        // UI캐쉬에 등록
		if (ui != null && isCreate == true) 
		{
			// This only runs for panels not yet in _uiList, because registered ones returned
			// above. Each newly registered panel therefore starts inactive and becomes visible
			// only through Open.
			NGUITools.SetActive(ui.gameObject, false);
			// A panel's Create may already have registered it by asking for itself (AdventureUI's
			// Adventure_Info does), so the entry is set rather than added.
			_uiList[id] = ui;
		}

        return ui;
    }

    
    /// <summary>
    /// 해당 UI를 오픈한다.
    /// </summary>
    /// <param name="id"></param>
    public UIBase OpenUI(UI_ID id, UI_ID callId = UI_ID.None)
    {
        UIBase ui = GetUI(id);

        if (ui != null)
        {
            // callId is recorded even when the panel is already open. For Escape-receiving panels
            // it goes to the front of the return list. Example: A opens B with callId A, then B
            // opens C with callId B, so the list is [B, A]. Escape on C reopens B, and Escape on B
            // then reopens A.
            if (callId != UI_ID.None)
            {
                ui.CallUI = callId;

                if (ui.IsRecvEscEvent == true)
                {
                    _uiReturnStatck.Insert(0, callId);
                }
            }

            // An already open panel returns here. It is not reopened, its place in _uiStack is
            // kept and the tooltip is not hidden.
            if (ui.IsOpen == true)
            {
                return ui;
            }

            ui.Open();

            // The Contains check keeps each panel in the Escape stack once. Its position there is
            // decided later by SortUIStack, not by when it was opened.
            if (ui.IsRecvEscEvent == true && _uiStack.Contains(ui) == false)
            {
                _uiStack.Add(ui);
            }

            UITooltip.Hide();
        }

        return ui;
    }

    /// <summary>
    /// 해당 UI 복귀하기 (CallUI가 설정되어 있으면 CallUI의 UI를 복구함)
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public UIBase ReturnUI(UI_ID id)
    {
        // The id argument is overwritten. The panel reopened is the front of _uiReturnStatck, or
        // MainUI when that list is empty.
        if (_uiReturnStatck.Count == 0)
        {
            id = UI_ID.MainUI;
        }
        else
        {
            id = _uiReturnStatck[0];
            _uiReturnStatck.RemoveAt(0);
        }

        UIBase ui = GetUI(id);

        if (ui != null)
        {
            if (ui.IsOpen == true)
            {
                return ui;
            }

            ui.Open();
            // Return runs after Open, so an override works on an already active panel.
            // UIBase.Return does nothing.
            ui.Return();

            if (ui.IsRecvEscEvent == true && _uiStack.Contains(ui) == false)
            {
                _uiStack.Add(ui);
            }

            UITooltip.Hide();
        }

        return ui;
    }

    /// <summary>
    /// 해당 UI를 닫는다
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isDestroy"></param>
    public void CloseUI(UI_ID id, bool isDestroy = false)
    {
        UIBase ui = GetUI(id, false);
        if (ui != null)
        {
            // A panel that exists but is already closed is only destroyed when asked. _uiStack is
            // not touched in this case.
            if (ui.IsOpen == false)
            {
                if (isDestroy == true)
                {
                    DestroyUI(id);
                }
                return;
            }

            ui.Close();

			// Panels that do not receive Escape were never added to _uiStack, so removal is
			// skipped for them.
			if (ui.IsRecvEscEvent == true)
			{
            	_uiStack.Remove(ui);
			}

            if (isDestroy == true)
            {
                DestroyUI(id);
            }
        }
    }

    /// <summary>
    /// 해당 UI 객체 파괴
    /// </summary>
    /// <param name="id"></param>
    public void DestroyUI(UI_ID id)
    {
        UIBase ui = GetUI(id, false);
        if (ui != null)
        {
            if (ui.IsOpen == true)
            {
                ui.Close();

				if (ui.IsRecvEscEvent == true)
				{
                	_uiStack.Remove(ui);
				}
            }

			// List.Remove drops only the first occurrence of this ID from the return list.
			if (ui.IsRecvEscEvent == true)
			{
	            _uiReturnStatck.Remove(ui.ID);
			}

            // Destroy is called and the registration removed before the GameObject itself is
            // destroyed, so GetUI stops returning this panel.
            ui.Destroy();
            _uiList.Remove(id);
			NGUITools.Destroy(ui.gameObject);

        }
    }

    /// <summary>
    /// Uses the lookup-only GetUI, so asking never instantiates a panel. A panel that does not
    /// exist counts as closed.
    /// </summary>
    public bool IsOpen(UI_ID id)
    {
        UIBase ui = GetUI(id, false);
        if (ui != null)
        {
            return ui.IsOpen;
        }

        return false;
    }

    /// <summary>
    /// Checks registration only. A child under goParent that GetUI has never registered counts as
    /// not created.
    /// </summary>
    public bool IsCreate(UI_ID id)
    {
        return _uiList.ContainsKey(id);
    }

    /// <summary>
    /// 돈 딜리트가 아닌 모든 UI를 Destroy 한다.
    /// </summary>
    public void GoHome()
    {
        // UIList를 돌면서 캐시된 UI의 ID들을 추출한다.
        List<UI_ID> ids = new List<UI_ID>();
        // IDs are collected first and destroyed in a second pass, because removing from _uiList
        // while enumerating its keys would invalidate the enumerator.
        Dictionary<UI_ID, UIBase>.KeyCollection.Enumerator it = _uiList.Keys.GetEnumerator();
        while (it.MoveNext())
        {
            if (IsDonDestroyUI(it.Current) == true)
            {
                continue;
            }

            // MainUI is kept alive here so the OpenUI at the end reuses the existing instance.
            if (it.Current == UI_ID.MainUI)
            {
                continue;
            }

            ids.Add(it.Current);
        }

        // ids 의 수만큼 for문을 돌면서 id에 해당하는 UI를 Destroy
        for (int i = 0; i < ids.Count; i++)
        {
            UIBase ui = GetUI(ids[i], false);
            if (ui != null)
            {
                ui.Destroy();
                _uiList.Remove(ids[i]);
                // DestroyImmediate removes each object within this call rather than at the end of
                // the frame.
                DestroyImmediate(ui.gameObject);
            }
        }

        // Only the return list is cleared. _uiStack entries for the destroyed panels now compare
        // equal to null, and SortUIStack drops them on the next Escape.
        _uiReturnStatck.Clear();

        OpenUI(UI_ID.MainUI);
    }

    /// <summary>
    /// 돈 딜리트가 아닌 모든 UI를 Destroy 한다.
    /// </summary>
    public void DeleteAllUI()
    {
        // Same two-pass teardown as GoHome, except that MainUI is destroyed too and nothing is
        // reopened afterwards.
        List<UI_ID> ids = new List<UI_ID>();
        Dictionary<UI_ID, UIBase>.KeyCollection.Enumerator it = _uiList.Keys.GetEnumerator();
        while (it.MoveNext())
        {
            if (IsDonDestroyUI(it.Current) == true)
            {
                continue;
            }

            ids.Add(it.Current);
        }

        for (int i = 0; i < ids.Count; i++)
        {
            UIBase ui = GetUI(ids[i], false);
            if (ui != null)
            {
                ui.Destroy();
                _uiList.Remove(ids[i]);
                DestroyImmediate(ui.gameObject);
            }
        }

        _uiReturnStatck.Clear();
    }

    /// <summary>
    /// Lists the IDs that GoHome and DeleteAllUI skip. Every other registered ID is destroyed by
    /// them.
    /// </summary>
    private bool IsDonDestroyUI(UI_ID id)
    {
        if (id == UI_ID.ChatUI)
        {
            return true;
        }

        if (id == UI_ID.DialogUI)
        {
            return true;
        }

        if (id == UI_ID.LockUI)
        {
            return true;
        }

        if (id == UI_ID.SimpleChatUI)
        {
            return true;
        }

        if (id == UI_ID.TopUI)
        {
            return true;
        }

        if (id == UI_ID.FadeUI)
        {
            return true;
        }

        if (id == UI_ID.AutoPlayUI)
        {
            return true;
        }

        if (id == UI_ID.TutorialUI)
        {
            return true;
        }

        if (id == UI_ID.QuickMenuUI)
        {
            return true;
        }

        if (id == UI_ID.LoadingUI)
        {
            return true;
        }

        return false;
    }

    void Update()
    {
        // Unity reports the Android back button as KeyCode.Escape, so this covers both inputs.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BackSpaceEvent();
        }
    }

    // BackSpace 키가 입력 되었을 때 처리
    public void BackSpaceEvent()
    {
        SortUIStack();

        if (_uiStack.Count == 0)
        {
            return;
        }

        // After sorting by ascending Depth, the last entry is the panel drawn on top, and only
        // that one gets Event_ESC. Example: depths 10, 30 and 20 sort to 10, 20, 30, and the
        // depth-30 panel handles Escape.
        int idx = _uiStack.Count - 1;
        UIBase ui = _uiStack[idx];
        ui.Event_ESC();
    }

    private void SortUIStack()
    {
        // 리스트에 NULL 된 놈들은 일단 뺴고
        List<UIBase> nulls = _uiStack.FindAll(x => x == null);
        for (int i = 0; i < nulls.Count; i++)
        {
            _uiStack.Remove(nulls[i]);
        }

        // UIStack을 Depth가 작은 순으로 정렬한다.
        _uiStack.Sort(
          delegate(UIBase x, UIBase y)
         {
             // List.Sort is not stable, so panels that share a Depth keep no guaranteed relative
             // order.
             return x.Depth.CompareTo(y.Depth);
         }
        );
    }

    // UI Lock
    public void Lock(string id, bool showWait = false, float alpha = 1)
    {
        LockInfo info = null;
        if (mLockInfoList.TryGetValue(id, out info))
        {
            info.IsShowWait = showWait;
            info.Alpha = alpha;
        }
        else
        {
            mLockInfoList.Add(id, new LockInfo(showWait, alpha));
        }

        // Each Lock goes through OpenUI. If LockUI is already open, OpenUI returns it as is, and
        // only the wait image and alpha are refreshed.
        UpdateLockUI();            
    }

    public void UnLock(string id)
    {
        // Unknown names are ignored. When the last lock is removed, LockUI is closed but not
        // destroyed.
        if (mLockInfoList.ContainsKey(id) == true)
        {
            mLockInfoList.Remove(id);

            if (mLockInfoList.Count > 0)
            {
                UpdateLockUI();
            }
            else
            {
                CloseUI(UI_ID.LockUI);
            }
        }
    }

    private void UpdateLockUI()
    {
        bool isShow = false;
        float alpha = 1;

        // Example: locks {wait false, alpha 0.5} and {wait true, alpha 0.8} give isShow true and
        // alpha 1. The alpha starts at 1 and only rises.
        Dictionary<string, LockInfo>.ValueCollection.Enumerator it = mLockInfoList.Values.GetEnumerator();
        while (it.MoveNext())
        {
            LockInfo lockInfo = it.Current;

            if (lockInfo.IsShowWait == true)
            {
                isShow = true;
            }

            if (alpha < lockInfo.Alpha)
            {
                alpha = lockInfo.Alpha;
            }
        }

        LockUI lockUI = OpenUI(UI_ID.LockUI) as LockUI;
        lockUI.ShowWaitImg = isShow;
        lockUI.SetAlpha = alpha;
    }
    
    /// <summary>
    /// 메세지 표시 (큰 다이얼로그)
    /// </summary>
    /// <param name="text"></param>
    /// <param name="callback"></param>
	public void ShowDialog(MessageID id, System.Action<bool> callback = null, bool isTwoBtn = false)
	{
        // In the Expire app state no dialog opens and the callback is never invoked.
        if (GameManager.AppState == GameManager.AppStateType.Expire) return;
        
        DialogData data = new DialogData();
		data.callback = callback;
		data.isTwoBtn = isTwoBtn;
		data.note = MessageManager.GetMessage(id);

        // DialogUI is a single shared instance. A second ShowDialog while it is open hands new
        // data to the same panel without reopening it.
        DialogUI ui = OpenUI(UI_ID.DialogUI) as DialogUI;
        if (ui != null)
        {
			ui.ShowDialog(data);
        }
	}

	public void ShowDialog(string text, System.Action<bool> callback = null, bool isTwoBtn = false)
	{
        if (GameManager.AppState == GameManager.AppStateType.Expire) return;
        
        DialogData data = new DialogData();
		data.callback = callback;
		data.isTwoBtn = isTwoBtn;
		data.note = text;

        DialogUI ui = OpenUI(UI_ID.DialogUI) as DialogUI;
        if(ui != null)
		{
			ui.ShowDialog(data);
        }
    }

    /// <summary>
    /// 메세지 표시 (작은 다이얼로그)
    /// </summary>
    /// <param name="id"></param>
    public void ShowNotice(MessageID id, float showtime = 2f)
    {
        // Unlike ShowDialog, notices are shown whatever the app state is.
        NoticeUI ui = OpenUI(UI_ID.NoticeUI) as NoticeUI;
        if (ui != null)
        {
            string text = MessageManager.GetMessage(id);
            ui.ShowNotice(text, showtime);
        }
    }

    public void ShowNotice(string text, float showtime = 2f)
    {
        NoticeUI ui = OpenUI(UI_ID.NoticeUI) as NoticeUI;
        if (ui != null)
        {
            ui.ShowNotice(text, showtime);
        }
    }

    /// <summary>
    /// NGUI에서는 카메라의 처음 위치가 0 시작이 아니다. (NGUI의 모든 Object가 포함 됨)
    /// 일반적인 툴팁 위치 세팅이 잘 처리되지 않는 경우가 있어 툴팁 Object를 따로 만들어 관리한다.
    /// UI공통 스크립트 쪽에 일어나는 이벤트를 통해 툴팁 Object를 Invert하기 위함
    /// </summary>
    public void InitTooltip()
    {
        // The tooltip is built under its own root through UIInvert.AddChild, not under goParent,
        // so it is not managed as a panel.
        UIInvert.AddChild(goTooltipRoot, prefTooltipUI);
    }

    private UIInput mKeyboardInput;
    public UIInput KeyboardInput
    {
        set { mKeyboardInput = value; }
    }

    /// <summary>
    /// Forwards the text to the UIInput last given to the KeyboardInput setter. If none was set,
    /// the text is dropped.
    /// </summary>
    public void submitByKeyboard(string s)
    {
        if(mKeyboardInput != null)
            mKeyboardInput.submitByKeyboard(s);
    }
}
