/*
 * Builds the special hiring event panel, which has a reward track driven by the player's
 * employment count, a grid of hero slots, a countdown and the costs for one and ten hires. Create
 * must run before SetUI, because it collects the reward items under goRoot and instantiates the
 * fifteen hero slots that later calls index. SetUI stores the shop item, fills the reward track
 * from SpecialGiftTable and then lays out the event from SEInfo.Status. While the event is not
 * off, Update_Callback is registered on the SE_SCHEDULE timer. Close removes that timer and
 * destroys the schedule popup.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpecialEmployEventUI : UIBase
{
    /// <summary>
    /// Number of hero slots created in Create and walked by SetCurrList and Blank; heroes past this
    /// count in the event list are not shown.
    /// </summary>
    private const int EVENT_HERO_COUNT = 15;
    /// <summary>
    /// Employment count that fills the progress bar. It is a float so the division in SetBonus is
    /// not integer division: for example, 150 hires gives 150 / 300 = 0.5.
    /// </summary>
    private const float MAX_BONUS_COUNT = 300.0f;

    /// <summary>
    /// Compared with SEInfo.Status: ON fills the hero grid, SCHEDULE shows the upcoming-start
    /// countdown, and OFF hides the countdown and removes the timer.
    /// </summary>
    private const int STATUS_ON = 0;
    private const int STATUS_SCHEDULE = 1;
    private const int STATUS_OFF = 2;

    [SerializeField]
    private UIProgressBar barCount = null;
    [SerializeField]
    private UILabel lbCount = null;
    [SerializeField]
    private GameObject goRoot = null;
    [SerializeField]
    private UIGrid gridHeroRoot = null;
    [SerializeField]
    private GameObject prefEventHero = null;
    [SerializeField]
    private UILabel lbRemainTime = null;
    [SerializeField]
    private GameObject goEventOff = null;
    [SerializeField]
    private UILabel lbEventOff = null;
    [SerializeField]
    private UILabel lbCost = null;
    [SerializeField]
    private UILabel lbCost_10 = null;
    [SerializeField]
    private UILabel lbHireCount = null;
    [SerializeField]
    private UILabel lbHireCount_10 = null;

    /// <summary>
    /// Entries stay null until Create fills them, so no method that touches slots may run earlier.
    /// </summary>
    private SpecialEmployEvent_Hero[] mHeroList = new SpecialEmployEvent_Hero[EVENT_HERO_COUNT];
    private SpecialEmployEvent_Item[] mRewardList = null;

    private Shop_Item_Hero_Special mShopItem = null;

    public override void Create()
    {
        base.Create();

        // Passing true also collects inactive children, so a reward item disabled in the scene
        // still gets its gift row.
        mRewardList = goRoot.GetComponentsInChildren<SpecialEmployEvent_Item>(true);

        for (int idx = 0; idx < EVENT_HERO_COUNT; idx++)
        {
            GameObject go = UIInvert.AddChild(gridHeroRoot.gameObject, prefEventHero);
            mHeroList[idx] = go.GetComponent<SpecialEmployEvent_Hero>();
        }
    }
    
    public override void Close()
    {
        // Stops the SE_SCHEDULE timer so Update_Callback no longer writes to this panel's label
        // after it closes.
        MonoSingleton<UIManager>.Instance.DestroyUI(UI_ID.SpecialEmployScheduleUI);
        MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.SE_SCHEDULE);
        base.Close();
    }

    public void SetUI(Shop_Item si)
    {
        // The cast throws if SetUI is given any other kind of Shop_Item.
        mShopItem = (Shop_Item_Hero_Special)si;
        SetBonus();
        SetEvent();
    }

    private void SetBonus()
    {
        List<SpecialGiftInfo> giftList = SpecialGiftTable.GetList;

        // Bounded by both lengths, so extra gift rows or extra reward items are left out of this
        // pass.
        for (int i = 0; i < mRewardList.Length && i < giftList.Count; i++)
        {
            SpecialGiftInfo giftInfo = giftList[i];

            mRewardList[i].SetUI(giftInfo);
        }

        int employCnt = MonoSingleton<UserInfo>.Instance.SEInfo.EmploymentCount;
        lbCount.text = employCnt.ToString();
        barCount.value = employCnt / MAX_BONUS_COUNT;
    }

    /// <summary>
    /// Refreshes only the completion marks, count label and bar, for use after a hire; the reward
    /// icons and texts set by SetBonus are left as they are.
    /// </summary>
    public void Update_EmploymentCount()
    {
        for (int i = 0; i < mRewardList.Length; i++)
        {
            mRewardList[i].Update_Reward();
        }

        int employCnt = MonoSingleton<UserInfo>.Instance.SEInfo.EmploymentCount;
        lbCount.text = employCnt.ToString();
        barCount.value = employCnt / MAX_BONUS_COUNT;
    }

    private void SetEvent()
    {
        SetCurrList();

        // True for both ON and SCHEDULE, so the countdown shows both before and during the event.
        bool isRemainActive = MonoSingleton<UserInfo>.Instance.SEInfo.Status != STATUS_OFF;
        NGUITools.SetActive(lbRemainTime.gameObject, isRemainActive);

        if (isRemainActive)
        {
            // Index -1 keeps this registration separate from the schedule rows, which register on
            // the same timer type with their row numbers 0 and up.
            MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SE_SCHEDULE, -1, Update_Callback);
        }
        else
        {
            MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.SE_SCHEDULE);
        }

        lbCost.text = Utility.InsertComma(mShopItem.GetOneCost);
        lbCost_10.text = Utility.InsertComma(mShopItem.GetTenCost);

        lbHireCount.text = MessageManager.GetMessage(MessageID.eVip_Count, 1);
        lbHireCount_10.text = MessageManager.GetMessage(MessageID.eVip_Count, 10);
    }

    private void SetCurrList()
    {
        // SCHEDULE and OFF both land here, so no heroes are shown until the event is actually on.
        if (MonoSingleton<UserInfo>.Instance.SEInfo.Status != STATUS_ON)
        {
            Blank();
            return;
        }

        List<int> heroIndexList = MonoSingleton<UserInfo>.Instance.SEInfo.CurrEventInfo.HeroList;

        // Example: if the event lists 12 heroes, slots 0 to 11 show them and slots 12 to 14 show
        // the lock.
        for (int i = 0; i < EVENT_HERO_COUNT; i++)
        {
            if (i < heroIndexList.Count)
            {
                mHeroList[i].SetHero(heroIndexList[i]);
            }
            else
            {
                mHeroList[i].Clear();
            }
        }

        NGUITools.SetActive(goEventOff, false);
    }

    private void Blank()
    {
        for (int i = 0; i < EVENT_HERO_COUNT; i++)
        {
            mHeroList[i].Clear();
        }

        NGUITools.SetActive(goEventOff, true);
    }

    public void UpdateEvent()
    {
        SetEvent();

        // Passing false looks the popup up without opening it; its rows are refreshed only when it
        // already exists and is open.
        SpecialEmployScheduleUI schedileUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.SpecialEmployScheduleUI, false) as SpecialEmployScheduleUI;

        if (schedileUI != null && schedileUI.IsOpen)
        {
            schedileUI.SetItems();
        }
    }

    private void Update_Callback(int remain)
    {
        int stat = MonoSingleton<UserInfo>.Instance.SEInfo.Status;
        // While the event is scheduled, the label uses the On_Remain message. Any other status
        // that still has the timer registered uses Off_Remain.
        MessageID msgID = stat == STATUS_SCHEDULE
            ? MessageID.eSpecialEmploy_On_Remain
            : MessageID.eSpecialEmploy_Off_Remain;

        System.TimeSpan ts = System.TimeSpan.FromSeconds(remain);
        // Whole days are folded into the hours: 90000 seconds shows as 25:00:00.
        lbRemainTime.text = MessageManager.GetMessage(msgID, (int)ts.TotalHours, ts.Minutes, ts.Seconds);
    }

    public void OnClick_Buy()
    {
        // Ignores the click if SetUI has not supplied a shop item yet.
        if (mShopItem == null)
        {
            return;
        }

        mShopItem.Hire(false);
    }

    public void OnClick_Buy10()
    {
        if(mShopItem == null)
        {
            return;
        }

        mShopItem.Hire(true);
    }

    public void OnClick_Schedule()
    {
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SpecialEmployScheduleUI, UI_ID.None);
    }
}
