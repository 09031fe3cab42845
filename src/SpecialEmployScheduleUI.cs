/*
 * Popup that lists the event schedule in five rows. Create instantiates five row prefabs under
 * goRoot, collects them and lets each row gather its hero slots. Open fills row i with schedule
 * entry i. Close clears the per-row SE_SCHEDULE callbacks that those rows registered.
 */
using UnityEngine;


public class SpecialEmployScheduleUI : UIBase
{
    [SerializeField]
    private GameObject goRoot = null;
    [SerializeField]
    private GameObject prefItem = null;

    private SpecialEmploySchedule_Item[] mScheduleList = null;

    public override void Create()
    {
        base.Create();

        for (int i = 0; i < 5; i++)
        {
            UIInvert.AddChild(goRoot, prefItem);
        }

        // Collected after instantiation, so any rows already placed under goRoot are included
        // alongside the five new ones.
        mScheduleList = goRoot.GetComponentsInChildren<SpecialEmploySchedule_Item>(true);

        for (int i = 0; i < mScheduleList.Length; i++)
        {
            mScheduleList[i].Create();
        }
    }

    public override void Open()
    {
        base.Open();
        SetItems();
    }

    public override void Close()
    {
        base.Close();

        for (int i = 0;i < mScheduleList.Length;i++)
        {
            // Clears only the entries keyed by this popup's row indices; the event panel's
            // registration at index -1 is left alone.
            MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SE_SCHEDULE, i, null);
        }
    }

    public void SetItems()
    {
        for (int i = 0; i < mScheduleList.Length; i++)
        {
            mScheduleList[i].SetEventHero(i);
        }
    }
}
