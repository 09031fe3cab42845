/*
 * Shows one upcoming or running event in the schedule popup. SetEventHero(num) reads entry num of
 * SEInfo.DetailList. When that entry does not exist, the row shows the off panel and locks every
 * slot. Otherwise it fills up to fifteen hero slots and registers Remain_CallBack on SE_SCHEDULE
 * under index num. Create must run first to collect the slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SpecialEmploySchedule_Item : MonoBehaviour
{
    private const int EVENT_HERO_COUNT = 15;

    [SerializeField]
    private UILabel lbRemain = null;
    [SerializeField]
    private GameObject slotRoot = null;
    [SerializeField]
    private GameObject goEventOff = null;

    /// <summary>
    /// Create replaces this array with the slots found under slotRoot. SetEventHero indexes up to
    /// 14, so slotRoot needs at least fifteen of them.
    /// </summary>
    private SpecialEmployEvent_Hero[] mHeroList = new SpecialEmployEvent_Hero[EVENT_HERO_COUNT];

    public void Create()
    {
        mHeroList = slotRoot.GetComponentsInChildren<SpecialEmployEvent_Hero>(true);
    }
    
    public void SetEventHero(int num)
    {
        List<S_SpecialEmploymentInfo.DetailInfo> detailList = MonoSingleton<UserInfo>.Instance.SEInfo.DetailList;

        // Example: if DetailList has 3 entries, rows 0 to 2 show events and rows 3 and 4 show the
        // off panel.
        bool isEventStarted = num < detailList.Count;

        ListToggle(isEventStarted);

        if (isEventStarted == false)
        {
            return;
        }

        List<int> heroIndexList = detailList[num].HeroList;

        int idxCount = heroIndexList.Count;

        for (int i = 0; i < EVENT_HERO_COUNT; i++)
        {
            if (i < idxCount)
            {
                mHeroList[i].SetHero(heroIndexList[i]);
            }
            else
            {
                mHeroList[i].Clear();
            }
        }

        // Keyed by the row number, which lets the popup's Close clear each row by that same index.
        MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SE_SCHEDULE, num, Remain_CallBack);
    }

    private void ListToggle(bool isOn)
    {
        NGUITools.SetActive(lbRemain.gameObject, isOn);
        NGUITools.SetActive(goEventOff, isOn == false);

        if (isOn == false)
        {
            // Uses the collected array's length, so every found slot is locked, even past fifteen.
            for (int i = 0; i < mHeroList.Length; i++)
            {
                mHeroList[i].Clear();
            }
        }
    }

    private void Remain_CallBack(int remain)
    {
        TimeSpan ts = TimeSpan.FromSeconds(remain);
        // Casting TotalHours keeps whole days inside the hour field: 93600 seconds shows 26 hours,
        // 0 minutes, 0 seconds.
        lbRemain.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Hour_Min_Second, (int)ts.TotalHours, ts.Minutes, ts.Seconds);
    }
}
