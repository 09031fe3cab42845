/*
 * Drives the Christmas event panel: SetEvent stores the server event info, collects the child
 * widgets once, then redraws the letter tiles, the gift box and the point flags. Holding every
 * letter of the word enables the box. Clicking the box sends a request and, on success, plays an
 * opening sequence under a UI lock and then redraws. Each flag marks a point threshold; tapping
 * one passes the flag to ShowFlag, which places a reward popup beside it, and the popup button
 * claims that threshold and rebuilds the flags. mInfo and mShowFlag hold the state these steps
 * share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Event_Christmas : EventField {

    /// <summary>
    /// The names double as Animator state names, because PlayBoxAni passes ToString() of the value,
    /// so a renamed member needs a matching state in the controller.
    /// </summary>
    private enum BoxAniType
    {
        IDLE = 0,
        READY = 1,

        OPEN = 2,
    }

    /// <summary>
    /// UpdateAlphabet reads one character per letter tile from this string, so there must be no
    /// more tiles than its 14 characters.
    /// </summary>
    private const string MSG_MERRYCHRISTMAS = "merrychristmas";

    [SerializeField]
    private GameObject goTextRoot;

    [SerializeField]
    private Animator aniBox;

    [SerializeField]
    private GameObject goBox_Active;

    [SerializeField]
    private GameObject goBox_Disable;

    [SerializeField]
    private GameObject goFlagRoot;

    [SerializeField]
    private UILabel lbCount;

    [SerializeField]
    private GameObject goGauge;

    [SerializeField]
    private Transform trGaugeRight;

    [SerializeField]
    private GameObject goRewardInfo;

    [SerializeField]
    private Transform trRewardFrame;

    [SerializeField]
    private Transform trRightLimit;

    [SerializeField]
    private UIGrid gridRewardRoot;

    [SerializeField]
    private UIButton btnReward;

    [SerializeField]
    private UILabel lbReward;

    /// <summary>
    /// The reward frame returns to this local position each time the popup opens, before any edge
    /// clamping.
    /// </summary>
    private readonly Vector2 REWARD_FRAME_DEF_POS = new Vector2(0f, 60f);

    private S_Event_Christmas mInfo;
    private Event_Christmas_Text[] mItem_Text;

    private Event_Christmas_Flag[] mItem_Flag;

    private Event_Christmas_Reward[] mItem_Reward;

    private Event_Christmas_Flag mShowFlag;

    /// <summary>
    /// Setting a flag opens the popup for that flag. Setting null closes the popup and restores the
    /// previously shown flag's look through Reset.
    /// </summary>
    public Event_Christmas_Flag ShowFlag
    {
        get { return this.mShowFlag; }

        set
        {
            var isShow = value != null;

            NGUITools.SetActive(this.goRewardInfo, isShow);
            if(isShow == true)
            {
                this.trRewardFrame.localPosition = this.REWARD_FRAME_DEF_POS;
                this.goRewardInfo.transform.position = value.transform.position;

                // An inverted UI puts the limit on the other side, so the comparison flips. The
                // frame is on the wrong side when its world x has passed trRightLimit.
                var isWrongSide = MonoSingleton<UIManager>.Instance.IsInvert
                    ? this.trRightLimit.position.x > this.trRewardFrame.position.x
                    : this.trRightLimit.position.x < this.trRewardFrame.position.x;

                if (isWrongSide)
                {
                    // Restores the default y, then pins the world x to the limit, so the frame
                    // stays on screen at its normal height.
                    this.trRewardFrame.localPosition = new Vector2(this.trRewardFrame.localPosition.x, this.REWARD_FRAME_DEF_POS.y);
                    this.trRewardFrame.position = new Vector2(this.trRightLimit.position.x, this.trRewardFrame.position.y);
                }

                // Only as many rewards as both the table list and the slot pool allow are shown;
                // e.g. 3 rewards and 5 slots fill slots 0–2 and hide slots 3–4.
                var rewardDatas = ChristmasTable.GetChristmasRewardInfo(value.Info.price);
                var rewardCount = Math.Min(this.mItem_Reward.Length, rewardDatas.Count);
                for(int i = 0; i < rewardCount; i++)
                {
                    var rewardItem = mItem_Reward[i];
                    NGUITools.SetActive(rewardItem.gameObject, true);

                    var rewardData = rewardDatas[i];
                    rewardItem.Set_Reward(rewardData);
                }

                for(int i = rewardCount;i < this.mItem_Reward.Length; i++)
                {
                    NGUITools.SetActive(this.mItem_Reward[i].gameObject, false);
                }

                // Repositioning after the slots are toggled packs the visible ones without gaps.
                this.gridRewardRoot.Reposition();
                
                // The claim button works only for a flag in SALE state. The label uses one message
                // for SOLD_OUT and another for every other state.
                this.btnReward.isEnabled = value.Info.state == S_Event_Christmas.S_ItemInfo.ItemStateType.SALE;

                var isSoldOut = value.Info.state == S_Event_Christmas.S_ItemInfo.ItemStateType.SOLD_OUT;
                var messageId = (MessageID)(isSoldOut ? 124012 : 124011);
                this.lbReward.text = MessageManager.GetMessage(messageId);
            }
            else if(this.mShowFlag != null)
            {
                this.mShowFlag.Reset();
            }
            
            // The assignment comes after the branch so that the null branch can still reach the
            // previous flag.
            this.mShowFlag = value;
        }
    }

    /// <summary>
    /// True only when the user holds at least one of each item from CHRISTMAS_M through
    /// CHRISTMAS_A, walking every enum value in between; the first missing item returns false.
    /// </summary>
    private bool IsHaveAllText
    {
        get
        {
            for (ItemIndexType i = ItemIndexType.CHRISTMAS_M; i <= ItemIndexType.CHRISTMAS_A; i++)
            {
                if(!MonoSingleton<UserInfo>.Instance.CheckItemCount((int)i,1))
                {
                    return false;
                }
            }

            return true;
        }
    }
    
    private void Create()
    {
        // mItem_Text doubles as the init flag, so the child lookups run once.
        // GetComponentsInChildren without includeInactive skips children that are inactive at that
        // moment.
        if (this.mItem_Text != null)
            return;

        this.mItem_Text = this.goTextRoot.GetComponentsInChildren<Event_Christmas_Text>();

        this.mItem_Flag = goFlagRoot.GetComponentsInChildren<Event_Christmas_Flag>();

        this.mItem_Reward = this.gridRewardRoot.GetComponentsInChildren<Event_Christmas_Reward>();
    }

    public override void SetEvent(S_EventInfo info)
    {
        this.mInfo = (S_Event_Christmas)info;

        this.Create();
 
        // Create must run first, because all three updates read the arrays it fills.
        this.UpdateAlphabet();

        this.UpdateGiftBox();

        this.UpdateReward();
    }

    private void UpdateAlphabet()
    {
        for (int i = 0; i < this.mItem_Text.Length; i++)
        {
            // Each tile takes its letter from the message string and its count from the matching
            // item, so a repeated letter such as 'r' shows the same count on both of its tiles.
            var c = MSG_MERRYCHRISTMAS[i];
            var itemType = this.GetCharToItem(c);
            var count = MonoSingleton<UserInfo>.Instance.GetItemCount((int)itemType);
            this.mItem_Text[i].Set(c, count);
        }
    }

    private void UpdateGiftBox()
    {
        var aniType = this.IsHaveAllText ? Event_Christmas.BoxAniType.READY : Event_Christmas.BoxAniType.IDLE;
        this.PlayBoxAni(aniType);
    }

    private void UpdateReward()
    {
        this.lbCount.text = MessageManager.GetMessage(MessageID.eEvent_Christmas_Total, this.mInfo.total_point);

        NGUITools.SetActive(this.goGauge, false);

        // itemList must have at least as many entries as there are flags.
        for (int i = 0; i < this.mItem_Flag.Length; i++)
        {
            this.mItem_Flag[i].Set(this, this.mInfo.itemList[i]);

            var curPrice = this.mInfo.total_point;
            var itemPrice = this.mItem_Flag[i].Info.price;
            // Each threshold that is met moves the gauge end, so the gauge ends at the last flag
            // in array order whose price is covered. For example, a total of 250 with prices 100,
            // 200 and 300 leaves it at the 200 flag; a total below every price leaves the gauge
            // hidden.
            if(curPrice >= itemPrice)
            {
                NGUITools.SetActive(this.goGauge, true);

                this.trGaugeRight.position = this.mItem_Flag[i].transform.position;
            }
        }
        
        // Closes any open popup, because the flags it pointed at were just re-set.
        this.ShowFlag = null;
    }

    /// <summary>
    /// Covers the ten distinct letters of the message; any other character maps to NONE.
    /// </summary>
    private ItemIndexType GetCharToItem(char c)
    {
        switch (c)
        {
            case 'm':
                return ItemIndexType.CHRISTMAS_M;
            case 'e':
                return ItemIndexType.CHRISTMAS_E;
            case 'r':
                return ItemIndexType.CHRISTMAS_R;
            case 'y':
                return ItemIndexType.CHRISTMAS_Y;
            case 'c':
                return ItemIndexType.CHRISTMAS_C;
            case 'h':
                return ItemIndexType.CHRISTMAS_H;
            case 'i':
                return ItemIndexType.CHRISTMAS_I;
            case 's':
                return ItemIndexType.CHRISTMAS_S;
            case 't':
                return ItemIndexType.CHRISTMAS_T;
            case 'a':
                return ItemIndexType.CHRISTMAS_A;
            default:
                return ItemIndexType.NONE;
        }
    }

    public void onClick_Box()
    {
        // Checked again here so that a tap without the full set sends nothing.
        if (!this.IsHaveAllText)
            return;

        // The second argument 1 is the box-open request; flag claims in onClick_GetFlagReward send
        // 2 with a price.
        var sendPacket = new TryUserEventPacket(S_EventListInfo.EventType.CHRISTMAS, 1, 0);
        MonoSingleton<NetworkManager>.Instance.Send(sendPacket, (packet) =>
        {
            var pkt = new TryUserEventPacket(packet, S_EventListInfo.EventType.CHRISTMAS, this.mInfo);
            if (pkt.ErrorCode == 0 && pkt.Status == 0)
            {
                // The opening sequence runs only when both the error code and the status are zero.
                this.StartCoroutine(this.GetGift(pkt.Message));
            }
        });
    }

    private IEnumerator GetGift(string msg)
    {
        // Lock and UnLock share the "Christmas" key and bracket the whole sequence, so input stays
        // blocked for about 3.3 seconds, until the letters and the box are redrawn.
        MonoSingleton<UIManager>.Instance.Lock("Christmas", false, 1f);
        this.PlayBoxAni(BoxAniType.OPEN);
        // This short wait lets the open animation start before the notice appears.
        yield return new WaitForSeconds(0.333f);
        if (!string.IsNullOrEmpty(msg))
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2f);
        }
        yield return new WaitForSeconds(3f);
        this.UpdateAlphabet();
        this.UpdateGiftBox();
        MonoSingleton<UIManager>.Instance.UnLock("Christmas");
    }

    private void PlayBoxAni(BoxAniType type)
    {
        // Playing IDLE at normalized time 0 first resets layer 0, so a repeated request for the
        // same state still restarts from its beginning.
        this.aniBox.Play(BoxAniType.IDLE.ToString(), 0, 0f);
        if(BoxAniType.IDLE != type)
            this.aniBox.Play(type.ToString(), 0, 0f);
    }

    public void onClick_GetFlagReward()
    {
        if (this.mShowFlag == null)
            return;

        // The shown flag's price is sent to identify which threshold is being claimed.
        var sendPacket = new TryUserEventPacket(S_EventListInfo.EventType.CHRISTMAS, 2, mShowFlag.Info.price);
        MonoSingleton<NetworkManager>.Instance.Send(sendPacket, (packet) =>
        {
            var pkt = new TryUserEventPacket(packet, S_EventListInfo.EventType.CHRISTMAS, this.mInfo);
            if (pkt.ErrorCode == 0 && pkt.Status == 0)
            {
                // UpdateReward re-sets every flag from mInfo and closes the popup.
                this.UpdateReward();
            }
        });
    }

    public void onClick_Back()
    {
        this.ShowFlag = null;
    }
}
