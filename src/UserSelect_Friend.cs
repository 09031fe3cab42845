/*
 * Lists the player's friends, highest friendliness first, in two-column rows on a recycling list.
 * Create builds the row objects once; Update_UI snapshots and sorts the friend list and sets the
 * row count; UpdateItem fills a recycled row on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserSelect_Friend : MonoBehaviour
{
    private const int COLUMN_COUNT = 2;

    [SerializeField] private UIRecycle recycle;

    private UserSelect_ItemSet[] mUISet = null;

    private List<S_FriendInfo> mFriendList;


    public void Create()
    {
        recycle.Create(UpdateItem);

        mUISet = recycle.GetComponentsInChildren<UserSelect_ItemSet>(true);
        for (int i = 0; i < mUISet.Length; ++i)
        {
            mUISet[i].Create(COLUMN_COUNT);
        }
    }

    public void Update_UI()
    {
        mFriendList = new List<S_FriendInfo>(MonoSingleton<UserInfo>.Instance.FriendList.Values);
        mFriendList.Sort((x, y) =>
        {
            return y.iFriendly.CompareTo(x.iFriendly);
        });

        int lineCount = 0;
        if (mFriendList.Count > 0)
        {
            // Rounds up to whole rows: 5 friends give (4/2)+1 = 3 rows, and no friends give 0.
            lineCount = ((mFriendList.Count - 1) / COLUMN_COUNT) + 1;
        }
        recycle.SetMaxCount = lineCount;

        recycle.ResetPosition();
    }


    private void UpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // This is the last row index rather than a count: 5 friends give 2. An empty list gives
        // (-1)/2 = 0 through integer truncation, and row 0 then adds nothing.
        int lineCount = (mFriendList.Count - 1) / COLUMN_COUNT;
        if (lineCount >= realIndex)
        {
            var item = mUISet[wrapIndex];
            item.Clear();

            int startIndex = realIndex * COLUMN_COUNT;
            int endIndex = startIndex + COLUMN_COUNT;
            // i is the column slot; for row 2 of 5 friends, startIndex is 4 and only column 0 is
            // filled.
            for (int i = 0; startIndex < endIndex && startIndex < mFriendList.Count; ++i)
            {
                item.AddItem(i, mFriendList[startIndex]);
                ++startIndex;
            }
        }
    }
} // public class UserSelect_Friend : MonoBehaviour
