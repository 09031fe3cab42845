/*
 * Popup that edits a hero sort and filter settings object: a dropdown picks the sort key, up and
 * down buttons show and toggle direction, and child HeroFilter rows edit the filters. Create
 * gathers the rows and builds the dropdown list once; SetUI then binds a data object and callback
 * and fills every control from it. Closing with ESC saves the data and then runs the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSortFilterUI : UIBase
{
    [SerializeField] GameObject goBaseButtonRoot = default;

    [SerializeField] GameObject goFilterRoot = default;
    [SerializeField] UIDropDown ddSort = default;
    [SerializeField] GameObject goUpBtn = default;
    [SerializeField] GameObject goDownBtn = default;

    /// <summary>
    /// Collected including inactive children; row i is bound to HeroFilterType i, so child order
    /// must follow the enum order.
    /// </summary>
    HeroFilter[] scFilter;
    SortFilter.HeroSortFilterData mSortFilterData;

    System.Action mCallback;
    Dictionary<System.Enum, string> mDropDownMenuList;

    bool IsAscending
    {
        // Direction is read from the END entry alone but written to every sort type, which keeps
        // them all in step.
        get { return mSortFilterData.IsAscending(HeroSortType.END); }
        set { mSortFilterData.SetAscendingAll(value); }
    }

    public override void Create()
    {
        base.Create();
        scFilter = goFilterRoot.GetComponentsInChildren<HeroFilter>(true);

        ddSort.OnChange = (e) =>
        {
            mSortFilterData.SelectType = (HeroSortType)e;
        };

        mDropDownMenuList = new Dictionary<System.Enum, string>();

        // Adds each sort type from GRADE up to integer value 8, keyed by the enum so the
        // dropdown's change value casts straight back to HeroSortType.
        for (var hstype = HeroSortType.GRADE; (int)hstype < 9; hstype++)
        {
            string valuestr = SortFilter.GetHeroSortTypeName(hstype);

            mDropDownMenuList.Add(hstype, valuestr);
        }
    }

    public override void Event_ESC()
    {
        // Saved before the callback runs, so the caller acts on settings that are already stored.
        mSortFilterData.SaveHeroSortFilterData();

        if (mCallback != null)
            mCallback();

        base.Event_ESC();
    }

    public void SetUI(SortFilter.HeroSortFilterData data, System.Action callback)
    {
        mSortFilterData = data;
        mCallback = callback;

        InitSort();
        InitFilter();
    }

    void InitSort()
    {
        ddSort.Init(mDropDownMenuList, mSortFilterData.SelectType);
        UpdateSort();
    }

    void InitFilter()
    {
        for (int i = 0; i < scFilter.Length; ++i)
        {
            var sc = scFilter[i];
            sc.SetFilter((HeroFilterType)i, mSortFilterData);
        }
    }

    void UpdateSort()
    {
        // Re-syncs the dropdown when SelectType was changed outside it, such as by a reset.
        ddSort.Curr = mSortFilterData.SelectType;

        bool isAscending = IsAscending;
        // Exactly one of the two buttons is visible, matching the current direction.
        NGUITools.SetActive(goUpBtn, isAscending);
        NGUITools.SetActive(goDownBtn, !isAscending);
    }

    void UpdateFilter()
    {
        for (int i = 0; i < scFilter.Length; ++i)
        {
            var sc = scFilter[i];
            sc.UpdateFilter();
        }
    }

    public void OnClick_BaseSort()
    {
        // Resetting touches only the data; UpdateSort and UpdateFilter then redraw the controls
        // from it.
        mSortFilterData.SetDefaultSort();
        mSortFilterData.SetDefaultFilter();

        UpdateSort();
        UpdateFilter();
    }

    public void onClick_Ascending()
    {
        IsAscending = !IsAscending;
        UpdateSort();
    }
}
