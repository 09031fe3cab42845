/*
 * Shows the Chuseok exchange panel: the total points, the daily points against their cap, and one
 * row per exchangeable item. Create runs once. It collects the rows and stores OnClick_Exchange in
 * a static delegate, which a row calls after a successful exchange so this panel refreshes its
 * total and every row.
 */
using UnityEngine;

public class Event_Chuseok : EventField
{
    [SerializeField]
    private UILabel lbTotalPoint;

    [SerializeField]
    private UILabel lbDailyPoint;

    [SerializeField]
    private GameObject itemRoot;

    private bool mIsInit;
    private S_Event_ChuSeok mInfo;
    private Event_Chuseok_Item[] mItemList;

    private void Create()
    {
        this.mIsInit = true;
        // includeInactive is true, so rows that are hidden at this point are collected too.
        this.mItemList = this.itemRoot.GetComponentsInChildren<Event_Chuseok_Item>(true);

        // The delegate is static, so the most recently created panel is the one that gets
        // refreshed.
        onExChangeDelegate = OnClick_Exchange;
    }

    public override void SetEvent(S_EventInfo info)
    {
        if (!this.mIsInit)
        {
            this.Create();
        }

        this.mInfo = (S_Event_ChuSeok)info;
        this.lbTotalPoint.text = MessageManager.GetMessage(MessageID.eNormal_EA, this.mInfo.total_point);
        this.lbDailyPoint.text = MessageManager.GetMessage(MessageID.eEvent_Daily_Get, this.mInfo.daily_get_point, this.mInfo.daily_limit_point);
        // itemList must hold at least as many entries as there are rows.
        for (int i = 0; i < this.mItemList.Length; i++)
        {
            var itemUI = this.mItemList[i];
            itemUI.Set_Item(this.mInfo, mInfo.itemList[i]);
        }
    }

    public delegate void OnExchangeDelegate();
    public static OnExchangeDelegate onExChangeDelegate = null;


    public void OnClick_Exchange()
    {
        // Reads total_point from the stored info again, so the label shows whatever that object
        // holds now.
        this.lbTotalPoint.text = MessageManager.GetMessage(MessageID.eNormal_EA, this.mInfo.total_point);
        for (int i = 0; i < this.mItemList.Length; i++)
        {
            this.mItemList[i].Update_Item();
        }
    }
}
