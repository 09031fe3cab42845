/*
 * One filter checkbox bound to a filter type and index inside the shared sort-filter data.
 * SetFilter must run before OnCheck, since it supplies the data, type and index that OnCheck
 * writes back; the checkbox's initial state is read from that data. OnCheck records the new state
 * and then notifies the owning row through OnCheckedEvent.
 */
using UnityEngine;

public class HeroFilter_Item : MonoBehaviour
{
    [SerializeField] UICheckBox checkBox = default;
    [SerializeField] UILabel lbText = default;

    HeroFilterType mFilterType;
    SortFilter.HeroSortFilterData mSortFilterData;
    int mIndex;

    public delegate void onCheckedEvent(bool isChecked);
    public onCheckedEvent OnCheckedEvent;

    public bool IsChecked
    {
        get { return checkBox.value; }
        set { checkBox.value = value; }
    }

    /// <summary>
    /// HeroFilter.UpdateFilter uses this to look the item's state up again.
    /// </summary>
    public int Index { get { return mIndex; } }

    public void SetFilter(HeroFilterType filterType, int index, SortFilter.HeroSortFilterData data)
    {
        mFilterType = filterType;
        mSortFilterData = data;
        mIndex = index;
        checkBox.value = mSortFilterData.IsFilterChecked(filterType, index);

        SetTitle();
    }

    void SetTitle()
    {
        switch (mFilterType)
        {
            case HeroFilterType.GRADE:
                // Grade labels are one-based: index 0 passes 1 to the star message.
                lbText.text = MessageManager.GetMessage(MessageID.eHero_Star, mIndex + 1);
                break;
            case HeroFilterType.ARMY_TYPE:
                // The message id is a fixed base plus the index, so index 2 uses base + 2 and the
                // army-type messages must be consecutive.
                lbText.text = MessageManager.GetMessage((MessageID)(106051 + mIndex));
                break;
            case HeroFilterType.ORIGINAL:
                lbText.text = CardOriginalTable.GetFilterName(mIndex);
                break;
        }
    }

    public void SetTitle_All()
    {
        lbText.text = MessageManager.GetMessage(MessageID.eSortFilter_All);
    }

    public void OnCheck()
    {
        // The data is written before listeners run, so the owning row reacts to a state already
        // stored.
        mSortFilterData.SetFilter(mFilterType, mIndex, checkBox.value);

        if (OnCheckedEvent != null)
            OnCheckedEvent(checkBox.value);
    }
}
