/*
 * Draws one Chuseok exchange row: the price, the exchange count against its maximum, a sold-out
 * marker and a buy button. Update_Item recomputes the count, the sold-out state and the button
 * from the stored info. onClick_Buy asks for confirmation in a dialog, sends the exchange and, on
 * success, shows a notice and calls the panel's static refresh delegate.
 */
using UnityEngine;

public class Event_Chuseok_Item : MonoBehaviour
{
    [SerializeField]
    private UIButton btnBuy;

    [SerializeField]
    private UILabel lbPrice;

    private int mPrice;
    /// <summary>
    /// Setting the price updates the label as well as the stored value.
    /// </summary>
    public int Price
    {
        get
        {
            return this.mPrice;
        }
        set
        {
            this.lbPrice.text = MessageManager.GetMessage(MessageID.eEvent_Price_SongPyeon, value);
            this.mPrice = value;
        }
    }

    [SerializeField]
    private GameObject goSoldOut;

    private bool mIsSoldOut;
    /// <summary>
    /// Setting the flag also toggles the sold-out marker to match.
    /// </summary>
    public bool IsSoldOut
    {
        get
        {
            return mIsSoldOut;
        }
        set
        {
            NGUITools.SetActive(goSoldOut, value);
            mIsSoldOut = value;
        }
    }

    [SerializeField]
    private UILabel lbCount;




    private S_Event_ChuSeok.S_ItemInfo mItemInfo;
    public S_Event_ChuSeok.S_ItemInfo GetInfo { get { return mItemInfo; } }

    private S_Event_ChuSeok mEventInfo;

    public void Set_Item(S_EventInfo eventInfo, S_Event_ChuSeok.S_ItemInfo itemInfo)
    {
        // The explicit cast throws InvalidCastException when the event info is any other subtype.
        this.mEventInfo = (S_Event_ChuSeok)eventInfo;
        this.mItemInfo = itemInfo;
        this.Price = this.mItemInfo.price;
        this.Update_Item();
    }

    public void Update_Item()
    {
        this.lbCount.text = string.Format("{0}/{1}", this.mItemInfo.exchangeCount, this.mItemInfo.exchangeMax);
        // Sold out when count reaches the max, e.g. 3/3. The buy button depends on points
        // and on the sold-out state.
        this.IsSoldOut = this.mItemInfo.exchangeCount >= this.mItemInfo.exchangeMax;
        this.btnBuy.isEnabled = !this.IsSoldOut && this.mEventInfo.total_point >= this.mItemInfo.price;
    }

    public void onClick_Buy()
    {
        // The confirmation message id is an offset added to the item index.
        var msg = MessageManager.GetMessage((MessageID)(23000 + this.mItemInfo.index));
        MonoSingleton<UIManager>.Instance.ShowDialog(msg, (bool isOk) =>
        {
            if (!isOk)
                return;

            // Request type 0 together with the item index identifies the exchange.
            var sendPacket = new TryUserEventPacket(S_EventListInfo.EventType.CHUSEOK, 0, this.mItemInfo.index);
            MonoSingleton<NetworkManager>.Instance.Send(sendPacket, (packet) =>
            {
                var pkt = new TryUserEventPacket(packet, S_EventListInfo.EventType.CHUSEOK, this.mEventInfo);
                if (pkt.ErrorCode == 0 && pkt.Status == 0)
                {
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_Exchange_Msg, 2f);
                    // Event_Chuseok.Create must have run so that this delegate is set.
                    Event_Chuseok.onExChangeDelegate();
                }
            });
        }, true);
    }
}
