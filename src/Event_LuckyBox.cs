/*
 * Runs the lucky box event panel. SetEvent shows the openable box count and the total, enables the
 * open button and the READY animation only when boxes remain, and fills the item rows from the
 * server list. Opening a box sends a request, then plays the OPEN animation, shows any returned
 * message and redraws by calling SetEvent again. Item rows also call SetEvent, through GetInfo,
 * after their own claims.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Event_LuckyBox : EventField
{
    /// <summary>
    /// The names double as Animator state names, via ToString() in PlayBoxAni.
    /// </summary>
    private enum BoxAniType
    {
        IDLE = 0,
        READY = 1,

        OPEN = 2,
    }

    [SerializeField]
    private Animator aniLuckyBox;

    [SerializeField]
    private UIButton btnOpenBox;

    [SerializeField]
    private UILabel lbOpenBox;

    [SerializeField]
    private UILabel lbTotalBox;

    [SerializeField]
    private GameObject goItemRoot;


    private S_Event_LuckyBox mInfo;
    public S_Event_LuckyBox GetInfo { get { return this.mInfo; } }

    private Event_LuckyBox_Item[] mItem;

    private bool mIsInit;
    private void Create()
    {
        // Rows are collected once; without includeInactive, only rows active at that moment are
        // found.
        if (this.mIsInit)
            return;


        this.mIsInit = true;
        this.mItem = this.goItemRoot.GetComponentsInChildren<Event_LuckyBox_Item>();
    }

    public override void SetEvent(S_EventInfo info)
    {
        this.Create();

        this.mInfo = (S_Event_LuckyBox)info;

        this.lbOpenBox.text = MessageManager.GetMessage(MessageID.eEvent_LuckyBox_Count, this.mInfo.curr_point);
        // A curr_point above zero enables the button, and the box animation follows the button
        // state.
        this.btnOpenBox.isEnabled = 0 < this.mInfo.curr_point;

        var aniType = btnOpenBox.isEnabled ? BoxAniType.READY : BoxAniType.IDLE;
        this.PlayBoxAni(aniType);

        this.lbTotalBox.text = MessageManager.GetMessage(MessageID.eEvent_LuckyBox_Total, this.mInfo.total_point);

        // Rows beyond the list length are hidden; e.g. 4 rows and 3 entries show rows 0–2 and hide
        // row 3.
        var showEventCount = System.Math.Min(this.mItem.Length, this.mInfo.itemList.Count);
        for (int i = 0; i < showEventCount; i++)
        {
            NGUITools.SetActive(this.mItem[i].gameObject, true);
            this.mItem[i].SetItem(this, this.mInfo.itemList[i]);
        }

        for(int i = showEventCount;i < this.mItem.Length; i++)
        {
            NGUITools.SetActive(this.mItem[i].gameObject, false);
        }
    }

    public void onClick_OpenBox()
    {
        // The button is disabled before sending so repeated taps send nothing more. If the request
        // fails, it stays disabled until the next SetEvent.
        this.btnOpenBox.isEnabled = false;

        var sendPacket = new TryUserEventPacket(S_EventListInfo.EventType.LUCKY_BOX, 1, 0);
        MonoSingleton<NetworkManager>.Instance.Send(sendPacket, (packet) =>
        {
            var pkt = new TryUserEventPacket(packet, S_EventListInfo.EventType.LUCKY_BOX, this.GetInfo);
            if (pkt.ErrorCode == 0 && pkt.Status == 0)
            {
                StartCoroutine(GetGift(pkt.Message));
            }
        });
    }

    private IEnumerator GetGift(string msg)
    {
        this.PlayBoxAni(BoxAniType.OPEN);
        yield return new WaitForSeconds(1f);
        if (!string.IsNullOrEmpty(msg))
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2f);
        }

        // Redraws from the stored info, which recomputes the button and returns the animation to
        // READY or IDLE.
        this.SetEvent(this.GetInfo);
    }

    private void PlayBoxAni(BoxAniType type)
    {
        // IDLE at normalized time 0 is played first so the target state always restarts from its
        // beginning.
        this.aniLuckyBox.Play(BoxAniType.IDLE.ToString(), 0, 0f);
        if (BoxAniType.IDLE != type)
            this.aniLuckyBox.Play(type.ToString(), 0, 0f);
    }
}
