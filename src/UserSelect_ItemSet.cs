/*
 * Represents one row of user cells. Create instantiates count copies into the grid and sets that
 * many per line; Clear hides them all; AddItem shows and fills a single column.
 */
using UnityEngine;

public class UserSelect_ItemSet : MonoBehaviour
{
    [SerializeField] private UIGrid gridRoot;
    [SerializeField] private GameObject prefItem;

    private UserSelect_Item[] mUIItem;


    public void Create(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            UIInvert.AddChild(gridRoot.gameObject, prefItem);
        }

        // Collects every item under the grid, including any already there, so the array can be
        // longer than count.
        mUIItem = gridRoot.GetComponentsInChildren<UserSelect_Item>(true);
        gridRoot.maxPerLine = count;
        gridRoot.Reposition();
    }

    public void Clear()
    {
        for (int i = 0; i < mUIItem.Length; ++i)
        {
            NGUITools.SetActive(mUIItem[i].gameObject, false);
        }
    }

    public void AddItem(int num, S_FriendInfo friendInfo)
    {
        // Out-of-range columns are ignored silently.
        if (num < 0 || num >= mUIItem.Length)
            return;

        NGUITools.SetActive(mUIItem[num].gameObject, true);
        mUIItem[num].SetItem(friendInfo);
    }
} // public class UserSelect_ItemSet : MonoBehaviour
