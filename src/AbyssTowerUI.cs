/*
 * Shows the tower overview. Two AT_Tower views inside goTowerRoot show consecutive steps from 0 to
 * 9, each step covering ten floors. A scroll moves the root by one view height per step and then
 * swaps the views, so scTowerUI[0] stays the current one. mCurrStep is the shared state: Open sets
 * it from TempValue, Start lays out the views once the first tower has started, and
 * Scroll_Tower_CR animates to the step holding the next uncleared floor. The class also handles
 * the difficulty toggle, the season countdown and the closed-season timer, and it destroys the
 * reward and ready screens along with itself.
 */
using UnityEngine;
using System.Collections;

public class AbyssTowerUI : UIBase
{
    [SerializeField]
    private UILabel lbDiff;
    [SerializeField]
    private UILabel lbResetTime;

    [SerializeField]
    private GameObject goNaverCafe;
    [SerializeField]
    private BattleSimpleChat scBattleChat;
    
    [SerializeField]
    private EffectProperty epEnvironment;
    [SerializeField]
    private GameObject goTowerRoot;
    [SerializeField]
    private UIWidget widgetCloudRoot;
    [SerializeField]
    private UITexture texChangeBG;
    [SerializeField]
    private UITexture texChangeBGFoward;
    [SerializeField]
    private AT_Tower[] scTowerUI;

    [SerializeField]
    private GameObject goClose;
    [SerializeField]
    private UILabel lbRemainNextStart;

    private DifficultyType mDiff = DifficultyType.eNormal;
    /// <summary>
    /// A step index from 0 to 9; a floor maps to step (floor - 1) / 10.
    /// </summary>
    private int mCurrStep = 0;
    /// <summary>
    /// Set once the first tower view has started, then passed on to every Update_UI call.
    /// </summary>
    private bool mIsStarted = false;
    /// <summary>
    /// Set by the scroll tween's finish callback; Scroll_Tower_CR waits on it between steps.
    /// </summary>
    private bool mIsScrollEnd = false;
    /// <summary>
    /// Handle to the pending season-close call, so a new schedule can stop the old one.
    /// </summary>
    private Coroutine DelayRun_SeasonClose = null;

    public BattleSimpleChat GetBattleChat { get { return scBattleChat; } }

    public override void Create()
    {
        base.Create();

        for (int i = 0; i < scTowerUI.Length; i++)
        {
            scTowerUI[i].Create();
        }

        NGUITools.SetActive(goNaverCafe, false);
    }

    IEnumerator Start()
    {
        // Unity runs Start as a coroutine, so this waits frame by frame for the first tower view.
        while (!scTowerUI[0].IsStarted)
        {
            yield return null;
        }

        mIsStarted = true;

        scTowerUI[0].SetPosition(mDiff, mCurrStep);

        // The second view sits one step above, or one below when the current step is the top step
        // 9.
        int nextStep = (mCurrStep < 9) ? (mCurrStep + 1) : (mCurrStep - 1);
        scTowerUI[1].SetPosition(mDiff, nextStep);

        float yValue = mCurrStep * scTowerUI[0].GetHeight;
        // Moves the root down by step times height so the current view is on screen. For example,
        // step 3 with height 800 gives y = -2400.
        goTowerRoot.transform.localPosition = Vector3.down * yValue;

        // Waits one frame after the layout before scrolling.
        yield return null;

        StartCoroutine(Scroll_Tower_CR());
    }

    public override void Open()
    {
        base.Open();        
        // Restores the step that Scroll_Tower_CR last stored as its target.
        UpdateUI(TempValue.FirstEnterAbyssTowerStep);        
    }

    public override void Close()
    {
        base.Close();
        // Stops the next-season timer that Update_SeasonTime may have started.
        MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.ABYSSTOWER_NEXT);
    }

    public override void Destroy()
    {
        base.Destroy();

        if (SingletonList.IsExist<UIManager>())
        {
            MonoSingleton<UIManager>.Instance.DestroyUI(UI_ID.AbyssTowerRewardUI);
            MonoSingleton<UIManager>.Instance.DestroyUI(UI_ID.AbyssTowerReadyUI);
        }

        MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.ABYSSTOWER_NEXT);
    }

    public void UpdateUI(int currStep = 0)
    {
        mCurrStep = currStep;
        Update_OtherUI();
        Update_Diff();
        Update_SeasonTime();
        Update_Tower();
    }

    private void Update_OtherUI()
    {
        QuickMenuUI quickUI = (QuickMenuUI)MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.AbyssTowerUI);
        quickUI.Init_UI(true, true);

        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI, UI_ID.None).SendMessage("SetTopUI", UI_ID.AbyssTowerUI, SendMessageOptions.DontRequireReceiver);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.SimpleChatUI, false);
        scBattleChat.SetInit();
    }

    private void Update_Diff()
    {
        // Defaults to hard when no difficulty is saved.
        mDiff = (DifficultyType)MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.ABYSS_TOWER_DIFF, (int)DifficultyType.eHard);
        lbDiff.text = MessageManager.GetMessage(MessageID.eDifficulty_Normal + (int)mDiff - 1);

        if (mDiff == DifficultyType.eHard)
            epEnvironment.Play();
        else
            epEnvironment.Hide();

        NGUITools.SetActive(texChangeBG.gameObject, false);
    }

    private void Update_SeasonTime()
    {
        // Remaining seconds of the season, read with TimeSpan.FromSeconds. Only the largest unit
        // is shown: 90000 s is 1 day and 1 hour, so the days message shows 1.
        long remainTime = MonoSingleton<UserInfo>.Instance.ATInfo.CurrSeasonEndDate - MonoSingleton<TimeManager>.Instance.ServerTime;

        if (remainTime > 0)
        {
            System.TimeSpan rt = System.TimeSpan.FromSeconds(remainTime);

            if (rt.Days > 0)
                lbResetTime.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Day, rt.Days);
            else if (rt.Hours > 0)
                lbResetTime.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Hour, rt.Hours);
            else
                lbResetTime.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Min, rt.Minutes);

            NGUITools.SetActive(goClose, false);

            // Stops any earlier schedule so only one season close stays pending.
            if (DelayRun_SeasonClose != null)
            {
                StopCoroutine(DelayRun_SeasonClose);
            }

            DelayRun_SeasonClose = StartCoroutine(Utility.DelayRun(remainTime, SeasonClose));
        }
        else
        {
            lbResetTime.text = "-";

            NGUITools.SetActive(goClose, true);

            long remainNextStart = MonoSingleton<UserInfo>.Instance.ATInfo.NextSeasonStartDate - MonoSingleton<TimeManager>.Instance.ServerTime;
            // Once the season is over, a timer counts down to the next start and reports through
            // Callback_RemainNextStartTime.
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.ABYSSTOWER_NEXT, 0, remainNextStart, Callback_RemainNextStartTime);
        }
    }

    void Callback_RemainNextStartTime(int remainTime)
    {
        // For example, 90061 seconds shows as "25:01:01".
        System.TimeSpan rt = System.TimeSpan.FromSeconds(remainTime);
        // Whole days are folded into the hours.
        lbRemainNextStart.text = string.Format("{0}:{1:00}:{2:00}", (int)rt.TotalHours, rt.Minutes, rt.Seconds);
    }

    private void Update_Tower()
    {
        for (int i = 0; i < scTowerUI.Length; i++)
        {
            // Matches Start: the second view shows the next step, or the previous one from step 9
            // upward.
            int floor_step = mCurrStep + i;
            if (mCurrStep >= 9)
                floor_step = mCurrStep - i;

            scTowerUI[i].Update_UI(mDiff, floor_step, mIsStarted);
            scTowerUI[i].SetMoveableBG(true, null);
        }

        widgetCloudRoot.alpha = GetCloudAlpha(mDiff);
    }

    private float GetCloudAlpha(DifficultyType diff)
    {
        switch(diff)
        {
            case DifficultyType.eNormal:    return 0.7f;
            case DifficultyType.eHard:      return 0.4f;
            default:                        return 0f;
        }
    }

    IEnumerator Scroll_Tower_CR()
    {
        int step = 0;        
        // Clear progress is stored per difficulty at index diff - 1.
        int clearIndex = MonoSingleton<UserInfo>.Instance.ATInfo.ClearIndex[(int)mDiff - 1];
        if(0 < clearIndex)
        {
            // The floor after the last cleared one sets the target step, so a next floor of 35
            // gives step 3. If that floor is missing the target is the top step 9, and if nothing
            // is cleared it is step 0.
            ++clearIndex;
            AbyssTowerInfo info = AbyssTowerTable.GetAbyssTowerInfo(clearIndex);
            if(info != null)
            {
                step = (info.floor - 1) / 10;
            }
            else
            {
                step = 9;
            }
        }
        
        if (step != mCurrStep)
        {
            // Stores the target so the next Open starts there.
            TempValue.FirstEnterAbyssTowerStep = step;

            int moveCount = Mathf.Abs(step - mCurrStep);
            // About one second of scrolling in total, split across the steps, so 4 steps take 0.25
            // s each.
            float delay = 1.0f / moveCount;            
            bool isUp = (step > mCurrStep);

            for (int i = 0; i < moveCount; i++)
            {
                // A refused step at either end returns false and is not waited on.
                bool isMove = Scroll_Tower(isUp, delay);
                if (isMove)
                {
                    while(!mIsScrollEnd)
                    {
                        yield return null;
                    }
                }
            }
        }
    }

    private bool Scroll_Tower(bool isUp, float scrollTime)
    {
        // Reset before the bounds checks; a refused step returns false, so callers do not wait on
        // the flag.
        mIsScrollEnd = false;

        if (isUp && mCurrStep == 9)
            return false;

        if (!isUp && mCurrStep == 0)
            return false;

        MonoSingleton<UIManager>.Instance.Lock("AbyssTower", false, 1.0f);

        bool isMoveableBG = false;
        // The background moves only when crossing between steps 0 and 1.
        if(isUp && mCurrStep == 0)
        {
            isMoveableBG = true;
        }
        else if(!isUp && mCurrStep == 1)
        {
            isMoveableBG = true;
        }

        for (int i = 0; i < scTowerUI.Length; i++)
        {
            scTowerUI[i].SetMoveableBG(isMoveableBG, transform);
        }

        mCurrStep = isUp ? mCurrStep + 1 : mCurrStep - 1;
        // The off-screen view is redrawn for the new step before the tween brings it in.
        scTowerUI[1].Update_UI(mDiff, mCurrStep, mIsStarted);

        float yValue = mCurrStep * scTowerUI[0].GetHeight;
        TweenPosition tp = TweenPosition.Begin(goTowerRoot, scrollTime, Vector3.down * yValue);        
        tp.method = UITweener.Method.Linear;
        // After the tween the views swap, so scTowerUI[0] is again the one on screen. Then the
        // flag is set and the lock released.
        tp.SetOnFinished(delegate() {
            AT_Tower tempUI = scTowerUI[0];
            scTowerUI[0] = scTowerUI[1];
            scTowerUI[1] = tempUI;

            mIsScrollEnd = true;

            MonoSingleton<UIManager>.Instance.UnLock("AbyssTower");
        });

        return true;
    }
    
    private void OnDragEvent(bool isUp)
    {
        // A drag scrolls one step in a fixed 0.5 s.
        Scroll_Tower(isUp, 0.5f);
    }

    public void OnClick_Diff()
    {
        StartCoroutine(ChangeDiff_CR());
    }

    IEnumerator ChangeDiff_CR()
    {
        MonoSingleton<UIManager>.Instance.Lock("AT_CHANGE_DIFF", false, 1.0f);

        texChangeBG.alpha = 1.0f;

        // The old difficulty's backgrounds are loaded onto the overlay before mDiff flips, then
        // faded out to give a cross-fade.
        ImageManager.LoadImage(texChangeBG, ImageManager.ImageType.Environment, GetBGName(mDiff, mCurrStep));
        ImageManager.LoadImage(texChangeBGFoward, ImageManager.ImageType.Environment, GetBGFowardName(mDiff));

        NGUITools.SetActive(texChangeBG.gameObject, true);
        // The foreground layer shows only at step 0, matching GetBGName's step-0 image.
        NGUITools.SetActive(texChangeBGFoward.gameObject, (mCurrStep == 0));

        // Toggles between normal and hard; any other value is left unchanged.
        if (mDiff == DifficultyType.eNormal)
            mDiff = DifficultyType.eHard;
        else if (mDiff == DifficultyType.eHard)
            mDiff = DifficultyType.eNormal;

        bool isHard = (mDiff == DifficultyType.eHard);

        MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.ABYSS_TOWER_DIFF, (int)mDiff);
        lbDiff.text = MessageManager.GetMessage(MessageID.eDifficulty_Normal + (int)mDiff - 1);

        float animTime = 0.5f;

        // Change BG
        TweenAlpha taBG = TweenAlpha.Begin(texChangeBG.gameObject, animTime, 0.0f);
        taBG.from = 1.0f;

        // Change Tower        
        scTowerUI[0].SetTower(mDiff, mCurrStep);
        for (int i = 0; i < scTowerUI.Length; i++)
        {
            scTowerUI[i].ChangeDiff(mDiff, mCurrStep);
        }

        // Change Enviroment
        if (isHard)
            epEnvironment.Play();
        else
            epEnvironment.Hide();

        // Change Cloud
        float cloudAlpha = GetCloudAlpha(mDiff);
        float currAlpha = widgetCloudRoot.alpha;
        TweenAlpha taCloud = TweenAlpha.Begin(widgetCloudRoot.gameObject, animTime, cloudAlpha);
        taCloud.from = currAlpha;        
        taCloud.method = UITweener.Method.EaseInOut;

        // Change Scroll
        StartCoroutine(Scroll_Tower_CR());

        // After the fade the overlay is hidden and the lock released.
        yield return new WaitForSeconds(animTime);

        NGUITools.SetActive(texChangeBG.gameObject, false);
        MonoSingleton<UIManager>.Instance.UnLock("AT_CHANGE_DIFF");
    }

    public static string GetBGName(DifficultyType diff, int step)
    {
        switch (diff)
        {
            case DifficultyType.eNormal:
                // Step 0 uses the back image; higher steps use the sky image. An unknown
                // difficulty gets an empty name.
                return (step == 0) ? "img_normal_back_02" : "img_tower_normal_sky";

            case DifficultyType.eHard:
                return (step == 0) ? "img_difficulty_back_02" : "img_tower_difficulty_sky";

            default:
                return string.Empty;
        }
    }

    public static string GetBGFowardName(DifficultyType diff)
    {
        switch (diff)
        {
            case DifficultyType.eNormal:
                return "img_normal_back_01";

            case DifficultyType.eHard:
                return "img_difficulty_back_01";

            default:
                return string.Empty;
        }
    }

    public void OnClick_Cafe()
    {
    }

    public void OnClick_RewardInfo()
    {
        AbyssTowerRewardUI rewardUI = (AbyssTowerRewardUI)MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AbyssTowerRewardUI, UI_ID.None);
        rewardUI.SetUI(mDiff);
    }

    public void SeasonClose()
    {
        // Closes the ready screen, then re-evaluates the season; once the end time has passed this
        // takes the closed-season branch.
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AbyssTowerReadyUI, false);
        Update_SeasonTime();
    }
}
