/*
 * Lets the player pick friend cards that are still on wait time and pay to clear it. SetWaitFriend
 * sorts the given list and sizes a recycled scroll list, whose rows are filled by
 * Update_FriendHero and report taps through Callback_SelectFriend into mSelectedList. Each change
 * to the selection recomputes the FP and Cash cost. OnClick_Reset checks balances and asks for
 * confirmation before sending the reset packet. On success the selected cards are updated in place
 * and the ready screen's friend list is refreshed. Open raises the top bar above this window and
 * Close puts it back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 제국 전쟁 친구 대기시간 초기화
/// </summary>
public class EmpireConquestFriendResetUI : UIBase
{
    /// <summary>
    /// 초기화 비용 FP
    /// </summary>
    private readonly int FP_COST = 100;
    /// <summary>
    /// 초기화 비용 Cash
    /// </summary>
    private readonly int CASH_COST = 30;

    [SerializeField]
    private UIRecycle recycle;
    [SerializeField]
    private UILabel lbFPCost;
    [SerializeField]
    private UILabel lbCashCost;

    /// <summary>
    /// Holds only the row objects the recycler creates, and these rows are reused for different
    /// cards, indexed by wrapIndex.
    /// </summary>
    private ECReset_Item[] mFriendUI;

    private List<S_ECFriendCard> mFriendInfoList;
    private List<S_ECFriendCard> mSelectedList = new List<S_ECFriendCard>();

    private TopUI mTopUI;
    private UIPanel mTopUI_Panel;
    private int mTopUIDepth;

    private int mFPCost;
    private int mCashCost;

    public override void Create()
    {
        base.Create();

        recycle.Create(Update_FriendHero);
        // Collected once here so the wrapIndex passed to Update_FriendHero can index this array
        // directly.
        mFriendUI = recycle.GetComponentsInChildren<ECReset_Item>(true);
    }

    public override void Open()
    {
        base.Open();

        // 상단 UI 처리
        mTopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI, UI_ID.None) as TopUI;
        mTopUI.SetTopUI(UI_ID.EmpireConquestFriendResetUI);

        mTopUI_Panel = mTopUI.GetComponent<UIPanel>();
        // The top bar's current depth is saved before it is raised, so Close can restore it.
        mTopUIDepth = mTopUI.Depth;

        // Depth + 1 draws the top bar just above this window.
        mTopUI_Panel.depth = Depth + 1;
    }

    public override void Close()
    {
        base.Close();

        // On close the top bar is set back to the info window's mode.
        mTopUI.SetTopUI(UI_ID.EmpireConquestInfoUI);
        mTopUI_Panel.depth = mTopUIDepth;
    }

    /// <summary>
    /// 초기화할 친구 설정하기
    /// </summary>
    /// <param name="list"></param>
    public void SetWaitFriend(List<S_ECFriendCard> list)
    {
        mFriendInfoList = list;
        // The caller's list is sorted in place, not copied.
        mFriendInfoList.Sort(Sort_FriendHero);

        Update_UI();
        Update_Cost();
    }

    /// <summary>
    /// UI 갱신
    /// </summary>
    private void Update_UI()
    {
        recycle.SetMaxCount = mFriendInfoList.Count;
        recycle.ResetPosition();
    }

    /// <summary>
    /// 비용 갱신
    /// </summary>
    private void Update_Cost()
    {
        // The cost is rebuilt from zero. Each selected card costs FP while the FP total still fits
        // the player's FP, and every card after that costs Cash. Example with 250 FP and 4 cards:
        // cards 1 and 2 take 200 FP, card 3 would need 300 FP so it costs 30 Cash, and card 4 also
        // costs 30, giving 200 FP and 60 Cash.
        mFPCost = 0;
        mCashCost = 0;

        for(int i=0;i<mSelectedList.Count;i++)
        {
            if(mFPCost+FP_COST <= MonoSingleton<UserInfo>.Instance.FP)
                mFPCost += FP_COST;
            else
                mCashCost += CASH_COST;
        }

        lbFPCost.text = Utility.InsertComma(mFPCost);
        lbCashCost.text = Utility.InsertComma(mCashCost);       
    }


    private void Update_FriendHero(GameObject go, int wrapIndex, int realIndex)
    {
        // An index past the end of the list leaves the row unchanged.
        if(mFriendInfoList.Count>realIndex)
        {
            S_ECFriendCard info = mFriendInfoList[realIndex];

            ECReset_Item item = mFriendUI[wrapIndex];
            item.Set_Friend(info, Callback_SelectFriend);
            // The row's selection is taken from mSelectedList because the same row object may have
            // shown a different card before it was scrolled.
            item.IsSelected = mSelectedList.IndexOf(info) >= 0;

        }
    }

    /// <summary>
    /// 친구 선택 Callback
    /// </summary>
    private void Callback_SelectFriend(S_ECFriendCard info, bool isSelected)
    {
        // Deselecting removes only the first matching entry.
        if(isSelected)
            mSelectedList.Add(info);
        else
            mSelectedList.Remove(info);

        Update_Cost();
    }

    /// <summary>
    /// 친구 카드 정렬
    /// 1. 대기시간이 짧은 카드
    /// 2. 희귀도
    /// 3. 한계돌파 횟수
    /// 4. 영웅 레벨
    /// 5. 고유번호
    /// </summary>
    private int Sort_FriendHero(S_ECFriendCard x, S_ECFriendCard y)
    {
        // Each key except the last compares y with x, so higher values sort first: remain_time,
        // then card-table grade, then break_limit, then card_level. Only card_index sorts
        // ascending, as the final tiebreak.
        int ret = y.remain_time.CompareTo( x.remain_time );
        if (ret != 0)
            return ret;

        // Grade is read from the card table by card_index, not from the friend card itself.
        CardInfo xData = CardTable.GetCardInfo( x.card_index );
        CardInfo yData = CardTable.GetCardInfo( y.card_index );
        ret = yData.grade.CompareTo( xData.grade );
        if (ret != 0)
            return ret;

        ret = y.break_limit.CompareTo( x.break_limit );
        if (ret != 0)
            return ret;

        ret = y.card_level.CompareTo( x.card_level );
        if (ret != 0)
            return ret;

        ret = x.card_index.CompareTo( y.card_index );

        return ret;
    }

    /// <summary>
    /// 전원 선택
    /// </summary>
    public void OnClick_SelectAll()
    {
        // The list is cleared before AddRange so cards already selected are not added twice.
        mSelectedList.Clear();
        mSelectedList.AddRange(mFriendInfoList);

        // Every row object is marked, including rows not currently bound, which later take their
        // state from mSelectedList when they are rebound.
        for (int i = 0; i < mFriendUI.Length; i++)
            mFriendUI[i].IsSelected = true;

        Update_Cost();
    }

    /// <summary>
    /// 선택 초기화
    /// </summary>
    public void OnClick_SelectClear()
    {
        mSelectedList.Clear();

        for (int i = 0; i < mFriendUI.Length; i++)
            mFriendUI[i].IsSelected = false;

        Update_Cost();
    }

    /// <summary>
    /// 초기화 하기
    /// </summary>
    public void OnClick_Reset()
    {
        // Checks run in order: FP, then Cash, then selection. With nothing selected both costs are
        // 0, so only the empty-selection notice can appear.
        if (MonoSingleton<UserInfo>.Instance.FP < mFPCost)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_FP, 2f);
            return;
        }

        if (MonoSingleton<UserInfo>.Instance.Cash < mCashCost)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Cash, 2f);
            return;
        }

        if(mSelectedList.Count <= 0)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEC_Msg_WaitTime_Reset_No_Selection, 2f);
            return;
        }

        // The FP-and-Cash prompt is used only when some cards spill over into Cash.
        string msg = mCashCost > 0 ? MessageManager.GetMessage(MessageID.eEC_Ask_WaitTime_Reset_FP_Cash, mFPCost, mCashCost, mSelectedList.Count) : MessageManager.GetMessage(MessageID.eEC_Ask_WaitTime_Reset_FP, mFPCost, mSelectedList.Count);

        MonoSingleton<UIManager>.Instance.ShowDialog(msg, Callback_SendResetPacket, true);
    }

    /// <summary>
    /// 초기화 하기 패킷 보내기
    /// </summary>
    /// <param name="isOk"></param>
    private void Callback_SendResetPacket(bool isOk)
    {
        if (!isOk)
            return;

        // The packet carries the whole current selection.
        InitECFriendWaitTimePacket p = new InitECFriendWaitTimePacket(mSelectedList);
        MonoSingleton<NetworkManager>.Instance.Send( p, packet=>
        {
            InitECFriendWaitTimePacket res = new InitECFriendWaitTimePacket(packet);
            // 초기화 성공!!
            if(res.ErrorCode == 0)
            {
                string msg = string.Empty;

                if (res.ErrorList != null && res.ErrorList.Count > 0)
                {
                    // 카드가 없는 예외처리는 삭제
                    mSelectedList.RemoveAll(x => x.owner_uid == 0);
                    msg = MessageManager.GetMessage( MessageID.eEC_Msg_WaitTime_Reset_Exception, res.ErrorList.Count, mSelectedList.Count - res.ErrorList.Count );
                }
                else
                    msg = MessageManager.GetMessage( MessageID.eEC_Msg_WaitTime_Reset, mSelectedList.Count );

                // 받은 정보로 갱신
                for(int i=0;i<mSelectedList.Count;i++)
                {
                    S_ECFriendCard ecInfo = mSelectedList[i];
                    int value;
                    // A card whose owner has code 1 in ErrorList gets owner_uid 0. Every selected
                    // card has its wait cleared to 0 either way.
                    if(res.ErrorList != null && res.ErrorList.TryGetValue(ecInfo.owner_uid, out value) && value == 1 )
                    {
                        ecInfo.owner_uid = 0;
                    }
                    ecInfo.remain_time = 0;
                }

                MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2f);
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EmpireConquestFriendResetUI, true);

                // The ready screen is refreshed after this window closes, so it shows the cleared
                // wait times.
                EmpireConquestReadyUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestReadyUI, false) as EmpireConquestReadyUI;
                ui.Update_FriendHeroList();
            }

        });
    }
}
