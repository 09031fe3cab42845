/*
 * Builds one row of hero filter checkboxes for a single filter type, plus an "All" checkbox, and
 * keeps them in step with the shared sort-filter data. SetFilter stores the type and data, then
 * spawns one HeroFilter_Item per option into the grid: six for GRADE, four for ARMY_TYPE, and one
 * per CardOriginalTable entry for ORIGINAL. Each item writes its own state to the data and reports
 * back through OnCallback_Check, which updates All. OnCheck_All pushes All down to every item and
 * to the data, and UpdateFilter re-reads item states after the data changes elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

// 단일 Filter Item을 관리
public class HeroFilter : MonoBehaviour
{
    [SerializeField] UIGrid grid = default;
    [SerializeField] GameObject prefItem = default;
    [SerializeField] HeroFilter_Item scAll = default;

    HeroFilterType mFilterType;
    SortFilter.HeroSortFilterData mSortFilterData;
    /// <summary>
    /// Items in creation order; UpdateFilter, OnCheck_All and OnCallback_Check all walk this list.
    /// </summary>
    List<HeroFilter_Item> mFilterItemList = new List<HeroFilter_Item>();

    public void SetFilter(HeroFilterType type, SortFilter.HeroSortFilterData data)
    {
        mFilterType = type;
        mSortFilterData = data;
        // The All checkbox only gets a title; its checked state is set after the items exist.
        scAll.SetTitle_All();

        switch (type)
        {
            case HeroFilterType.GRADE: CreateFilter_Grade(); break;
            case HeroFilterType.ARMY_TYPE: CreateFilter_ArmyType(); break;
            case HeroFilterType.ORIGINAL: CreateFilter_Original(); break;
        }
    }

    void CreateFilter_Grade()
    {
        // Starts true and drops to false at the first unchecked item, so All ends checked only
        // when every created item is; with zero items it stays true.
        bool isAll = true;

        for (int i = 0; i < 6; ++i)
        {
            var go = UIInvert.AddChild(grid.gameObject, prefItem);
            var sc = go.GetComponent<HeroFilter_Item>();
            // The loop counter is the filter index, so i = 0 is the first grade and i = 5 the
            // last.
            sc.SetFilter(HeroFilterType.GRADE, i, mSortFilterData);
            sc.OnCheckedEvent = OnCallback_Check;
            mFilterItemList.Add(sc);

            if (sc.IsChecked == false)
                isAll = false;
        }

        scAll.IsChecked = isAll;
        // Called once after all children are added so the grid lays them out in one pass.
        grid.Reposition();
    }

    void CreateFilter_ArmyType()
    {
        bool isAll = true;

        for (int i = 0; i < 4; ++i)
        {
            var go = UIInvert.AddChild(grid.gameObject, prefItem);
            var sc = go.GetComponent<HeroFilter_Item>();
            sc.SetFilter(HeroFilterType.ARMY_TYPE, i, mSortFilterData);
            sc.OnCheckedEvent = OnCallback_Check;
            mFilterItemList.Add(sc);

            if (sc.IsChecked == false)
                isAll = false;
        }

        scAll.IsChecked = isAll;
        grid.Reposition();
    }

    void CreateFilter_Original()
    {
        bool isAll = true;

        foreach(var item in CardOriginalTable.GetDictionary(RegionType.NONE))
        {
            var data = item.Value;

            var go = UIInvert.AddChild(grid.gameObject, prefItem);
            var sc = go.GetComponent<HeroFilter_Item>();
            // Here the stored index is the table entry's filter value, not a loop counter, and
            // UpdateFilter later looks items up by that value.
            sc.SetFilter(HeroFilterType.ORIGINAL, data.filter, mSortFilterData);
            sc.OnCheckedEvent = OnCallback_Check;
            mFilterItemList.Add(sc);

            if (sc.IsChecked == false)
                isAll = false;
        }

        scAll.IsChecked = isAll;
        grid.Reposition();
    }

    /// <summary>
    /// Re-reads checked states after external changes such as a reset to defaults. Each item is
    /// looked up by the filter index it was created with.
    /// </summary>
    public void UpdateFilter()
    {
        bool isAll = true;

        for (int i = 0; i < mFilterItemList.Count; ++i)
        {
            var sc = mFilterItemList[i];
            sc.IsChecked = mSortFilterData.IsFilterChecked(mFilterType, sc.Index);

            if (sc.IsChecked == false)
                isAll = false;
        }

        scAll.IsChecked = isAll;
    }

    public void OnCheck_All()
    {
        for (int i = 0; i < mFilterItemList.Count; ++i)
        {
            var sc = mFilterItemList[i];
            sc.IsChecked = scAll.IsChecked;
        }

        // The whole stored value for this type is replaced: long.MaxValue when All is checked, 0
        // when it is not.
        if (scAll.IsChecked)
            mSortFilterData.FilterList[mFilterType] = long.MaxValue;
        else
            mSortFilterData.FilterList[mFilterType] = 0;
    }

    public void OnCallback_Check(bool isChecked)
    {
        // With All on, only an uncheck can matter, and it must clear All. With All off, a full
        // scan decides whether the last unchecked item was just checked: with items A, B, C where
        // only C is unchecked, checking C finds none unchecked and sets All.
        if (scAll.IsChecked == true)
        {
            if (isChecked == false)
                scAll.IsChecked = false;
        }
        else
        {
            bool isAll = true;

            for (int i = 0; i < mFilterItemList.Count; ++i)
            {
                var sc = mFilterItemList[i];

                if (sc.IsChecked == false)
                {
                    isAll = false;
                    break;
                }
            }

            if (isAll == true)
                scAll.IsChecked = true;
        }
    }
}
