/*
 * Lists Empire Conquest entries that have rewards to receive, with one pooled row per entry.
 * ShowUI takes the caller's list, restores the saved sort type and direction, and calls
 * UpdateList. UpdateList drops entries that no longer have a running timer, fills the rows and
 * names each one with a zero-padded sort key so the grid's alphabetic sort puts them in order. The
 * sort buttons, the refresh request and a row's receive callback all change mECList and then
 * rebuild or reposition the grid. ShowRecord opens or closes the battle-detail panel for one row
 * and tracks that row in mRecordItem.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EmpireConquestRecvUI : UIBase
{
    [SerializeField]
    private ECInfo_BattleDetail scBattleDetail;

    [SerializeField]
    private UILabel lbSortText;
    [SerializeField]
    private UISprite spSortUpDown;

    [SerializeField]
    private UIScrollView svList;
    [SerializeField]
    private UIGrid gridList;
    [SerializeField]
    private GameObject prefRecvItem;


    // Data
    List<ECRecv_Item> mRecvList = new List<ECRecv_Item>();

    /// <summary>
    /// Holds the caller's list by reference. RemoveAll in UpdateList and Remove in Callback_Recv
    /// change that same list, until Refresh_CR replaces it with the server's list.
    /// </summary>
    List<S_EmpireConquestInfo> mECList;
    /// <summary>
    /// Cast to and from int for save data, so the default of 0 read in ShowUI means REMAIN_TIME.
    /// </summary>
    enum BattleSortType { REMAIN_TIME, STAGE };
    BattleSortType mSortType;
    bool mIsSortUp = true;

    /// <summary>
    /// Row whose battle record is shown, or null when the detail panel is closed. ShowRecord uses
    /// it to choose between the OPEN and SIBLING animations.
    /// </summary>
    ECRecv_Item mRecordItem;

    public void ShowUI(List<S_EmpireConquestInfo> list)
    {
        mECList = list;

        for (int i = 0; i < mRecvList.Count; ++i)
            NGUITools.SetActive(mRecvList[i].gameObject, false);

        mSortType = (BattleSortType)MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.EMPIRE_SORT_TYPE, 0);
        mIsSortUp = MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.EMPIRE_SORT_UP, true);

        // Setting from to 1 makes the grid fully opaque at once, undoing an alpha of 0 left by
        // Refresh_CR.
        var ta = TweenAlpha.Begin(gridList.gameObject, 0.3f, 1f);
        ta.from = 1f;


        Update_SortUI();
        UpdateList();
    }

    void Update_SortUI()
    {
        spSortUpDown.flip = mIsSortUp ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
        if (mSortType == BattleSortType.REMAIN_TIME)
        {
            lbSortText.text = MessageManager.GetMessage(MessageID.eEC_RemainTime);
        }
        else if (mSortType == BattleSortType.STAGE)
        {
            lbSortText.text = MessageManager.GetMessage(MessageID.eEC_Difficulty);
        }
    }

    public void UpdateList()
    {
        var ta = TweenAlpha.Begin(gridList.gameObject, 0.1f, 1f);

        // Drops every entry whose EMPIRECONQUEST timer is gone, before rows are filled, so expired
        // entries get no row.
        mECList.RemoveAll(x => !MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.EMPIRECONQUEST, x.duid));

        int i = 0;
        for (; i < mECList.Count; ++i)
        {
            var info = mECList[i];
            ECRecv_Item item = null;
            // The row pool only grows. Rows past the entry count are hidden by the loop below and
            // reused on a later call.
            if (i >= mRecvList.Count)
            {
                GameObject obj = UIInvert.AddChild(gridList.gameObject, prefRecvItem);
                item = obj.GetComponent<ECRecv_Item>();
                // The callback is attached only when a row is created, because rows are kept and
                // reused.
                item.SetRecvCallback = Callback_Recv;
                mRecvList.Add(item);
            }
            else
            {
                item = mRecvList[i];
            }

            NGUITools.SetActive(item.gameObject, true);
            item.SetRecvList(info);
            // The grid orders rows by object name, so this name acts as the sort key.
            item.gameObject.name = GetSortValue(info);
        }

        for (; i < mRecvList.Count; ++i)
            NGUITools.SetActive(mRecvList[i].gameObject, false);

        // Ascending maps to Alphabetic and descending to AlphabeticDescending. Both compare the
        // names built in GetSortValue.
        gridList.sorting = mIsSortUp ? UIGrid.Sorting.Alphabetic :  UIGrid.Sorting.AlphabeticDescending;
        gridList.Reposition();
        svList.ResetPosition();
    }

    string GetSortValue(S_EmpireConquestInfo info)
    {
        if (mSortType == BattleSortType.REMAIN_TIME)
        {
            // Example: remain_expire 3600 and stage 5 give "003600_05". Text order matches numeric
            // order while remain_expire fits in six digits and stage fits in two. Stage breaks
            // ties.
            return string.Format("{0:000000}_{1:00}", info.remain_expire, info.stage); // 시간별
        }
        else
        {
            // Example: stage 5 and remain_expire 3600 give "05_003600", so rows are grouped by
            // stage first and then ordered by time.
            return string.Format("{0:00}_{1:000000}", info.stage, info.remain_expire); // 난이도별
        }
    }

    /// <summary>
    /// Runs when a row reports that its reward was received. The row is hidden and its entry
    /// removed. Once no entries are left, the user's HasReward flag is cleared, and so is the
    /// new-reward marker on EmpireConquestUI when GetUI returns that screen.
    /// </summary>
    void Callback_Recv(ECRecv_Item item)
    {
        NGUITools.SetActive(item.gameObject, false);
        gridList.Reposition();
        svList.UpdatePosition();
        mECList.Remove(item.GetECInfo);

        if (mECList.Count == 0)
        {
            MonoSingleton<UserInfo>.Instance.ECInfo.HasReward = false;
            EmpireConquestUI eui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestUI, false) as EmpireConquestUI;
            if (eui != null)
                eui.ShowNewReward = false;
        }
    }

    public void ShowRecord(bool isOn, ECRecv_Item item)
    {
        if (isOn)
        {
            if (mRecordItem != null)
                mRecordItem.SetRecord = false;

            GetSpecificECBattlePacket sendData = new GetSpecificECBattlePacket(item.GetECInfo);
            MonoSingleton<NetworkManager>.Instance.Send(sendData, (packet) =>
            {
                GetSpecificECBattlePacket res = new GetSpecificECBattlePacket(packet);
                if (res.ErrorCode == 0)
                {
                    // Must be chosen before mRecordItem is overwritten on the next line. It opens
                    // the panel if none was open, and otherwise swaps to a sibling.
                    ECInfo_BattleDetail.AnimationType siblingSibling = mRecordItem == null ? ECInfo_BattleDetail.AnimationType.OPEN : ECInfo_BattleDetail.AnimationType.SIBLING;
                    mRecordItem = item;
                    scBattleDetail.SetECInfo = mRecordItem.GetECInfo;
                    scBattleDetail.SetTotalHP = mRecordItem.GetECTotalHP;
                    scBattleDetail.SetUsreInfoListt = res.UserList;
                    scBattleDetail.ShowUI(siblingSibling);
                }
            });
        }
        else
        {
            // Closing does nothing unless a row is open. Otherwise it clears the row's toggle and
            // the panel data, then plays the close animation.
            if (mRecordItem != null)
            {
                mRecordItem.SetRecord = false;
                mRecordItem = null;
                scBattleDetail.SetECInfo = null;
                scBattleDetail.SetUsreInfoListt = null;
                scBattleDetail.ShowUI(ECInfo_BattleDetail.AnimationType.CLOSE);
            }
        }
    }

    public void OnClick_Refresh()
    {
        StartCoroutine(Refresh_CR());
    }

    IEnumerator Refresh_CR()
    {
        // Fades the grid to transparent over 0.1 s and waits the same time before sending the
        // request. UpdateList fades the grid back in once the reply arrives.
        var ta = TweenAlpha.Begin(gridList.gameObject, 0.1f, 0f);
        ta.from = 1f;

        yield return new WaitForSeconds(0.1f);

        GetAllECProgressPacket sendData = new GetAllECProgressPacket(false, 0);
        MonoSingleton<NetworkManager>.Instance.Send(sendData, (packet) =>{
            GetAllECProgressPacket recvData = new GetAllECProgressPacket(packet, false);
            if (recvData.ErrorCode == 0)
            {
                // Replaces the list with the server's list. UpdateList then filters it by timer
                // and rebuilds the rows.
                mECList = recvData.ECList;
                UpdateList();
            }
        });

    }

    /// <summary>
    /// Flips between the two sort types and saves the choice as an int. The list is rebuilt because
    /// row names depend on the sort type.
    /// </summary>
    public void OnClick_Sort()
    {
       
        if (mSortType == BattleSortType.REMAIN_TIME)
        {
            mSortType = BattleSortType.STAGE;
        }
        else if (mSortType == BattleSortType.STAGE)
        {
            mSortType = BattleSortType.REMAIN_TIME;
        }

        MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.EMPIRE_SORT_TYPE, (int)mSortType);
        UpdateList();
        
        Update_SortUI();
    }

    public void OnClick_SortUpDown()
    {
        mIsSortUp = !mIsSortUp;

        // Saved as 1 or 0, while ShowUI reads this key with a bool default of true.
        MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.EMPIRE_SORT_UP, mIsSortUp ? 1 : 0);
        UpdateList();

        Update_SortUI();
    }
}
