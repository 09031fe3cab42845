/*
 * Shows the hidden shop's item list with a countdown and a paid list refresh. Open closes at once
 * with a notice when no HIDDEN_SHOP timer exists. Otherwise it sets up the top and quick menus,
 * registers a per-tick countdown callback and draws the list. Click_Change asks for confirmation
 * of the cost, checks cash locally and asks the server to refresh. On NOW_REFRESH it fetches the
 * new list before redrawing. On EXPIRE_TIME it drops the timer and the cached items and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlackMarketUI : UIBase
{
    [SerializeField] private UIScrollView sv;
    [SerializeField] private UIGrid gridShop;
    [SerializeField] private GameObject prefShopItem;
    [SerializeField] private UILabel lbRemainTime;
    [SerializeField] private UILabel lbRefreshCost;

    private List<BlackMarket_Item> mItemList = new List<BlackMarket_Item>();
    /// <summary>
    /// Only the starting value; Update_RefreshCost replaces mRefreshCost from HSRefreshTable on
    /// every open and after each refresh.
    /// </summary>
    private const int CASH_COST = 300;
    private int mRefreshCost = CASH_COST;


    public override void Open()
    {
        base.Open();

        // A missing timer means the shop has already gone, so nothing is built.
        if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.HIDDEN_SHOP, 0) == false)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eBlackMarket_Leave, 2f);
            Event_ESC();
            return;
        }

        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI, UI_ID.None).SendMessage("SetTopUI", UI_ID.BlackMarketUI, SendMessageOptions.DontRequireReceiver);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.SimpleChatUI, false);
        QuickMenuUI qm = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.BlackMarketUI) as QuickMenuUI;
        qm.Init_UI(false, true);

        // TimeManager passes the remaining seconds to Callback_BlackMarketTime_Update on each
        // update.
        MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.HIDDEN_SHOP, 0, Callback_BlackMarketTime_Update);

        Update_UI();
        Update_RefreshCost();
    }

    public override void Close()
    {
        base.Close();
        MonoSingleton<UIManager>.Instance.DestroyUI(UI_ID.ShopGachaUI);
    }


    /// <summary>
    /// Rows are pooled in mItemList: the first loop reuses existing rows and instantiates new ones
    /// only past the pool's end, and the second loop hides the surplus. For example, 6 items with a
    /// pool of 8 fill rows 0-5 and hide rows 6-7, while 10 items add two new rows.
    /// </summary>
    private void Update_UI()
    {
        int i = 0;
        BlackMarket_Item item;
        for (; i < MonoSingleton<UserInfo>.Instance.HiddenShopItemList.Count; ++i)
        {
            item = null;
            if (i >= mItemList.Count)
            {
                GameObject objItem = UIInvert.AddChild(gridShop.gameObject, prefShopItem);
                item = objItem.GetComponent<BlackMarket_Item>();
                mItemList.Add(item);
            }
            else
                item = mItemList[i];

            item.SetShopItem(i, MonoSingleton<UserInfo>.Instance.HiddenShopItemList[i]);
            NGUITools.SetActive(item.gameObject, true);
        }
        // i carries on from where the first loop stopped, so only rows beyond the current item
        // count are hidden.
        for (; i < mItemList.Count; ++i)
        {
            NGUITools.SetActive(mItemList[i].gameObject, false);
        }
        // Repositioned after the active states change so that hidden rows leave no gaps.
        gridShop.Reposition();
        sv.ResetPosition();
    }

    private void Update_RefreshCost()
    {
        // The cost grows with the player's refresh count through the table lookup.
        mRefreshCost = HSRefreshTable.GetRefreshCost(MonoSingleton<UserInfo>.Instance.HSRefreshCount);
        lbRefreshCost.text = "x" + mRefreshCost;
    }

    private void Callback_BlackMarketTime_Update(int time)
    {
        // Only minutes and seconds are shown and hours are dropped: 3725 seconds is 1h 2m 5s and
        // displays as "02:05".
        TimeSpan ts = TimeSpan.FromSeconds(time);
        lbRemainTime.text = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
    }

    public void Click_Change()
    {
        string msg = string.Format(MessageManager.GetMessage(MessageID.eAsk_Change_List), mRefreshCost);
        MonoSingleton<UIManager>.Instance.ShowDialog(msg, (ok) =>
        {
            if (ok == false)
            {
                return;
            }

            // A local check only; the request is not sent when cash is short.
            if (MonoSingleton<UserInfo>.Instance.Cash < mRefreshCost)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Cash, null, false);
                return;
            }

            var reqData = new RefreshHiddenShopItemPacket();
            MonoSingleton<NetworkManager>.Instance.Send(reqData, (packet) =>
            {
                var recvData = new RefreshHiddenShopItemPacket(packet);

                if (recvData.ErrorCode == (int)NETWORK_ERROR_CODE.NOERROR)
                {
                    // A successful refresh does not carry the items, so a second request fetches
                    // the list, and the UI is redrawn only when that reply is IS_EXIST.
                    if (recvData.Status == (int)REFRESH_HIDDEN_SHOP_STATUS.NOW_REFRESH)
                    {
                        var reqData2 = new GetHiddenShopItemsPacket();
                        MonoSingleton<NetworkManager>.Instance.Send(reqData2, (packet2) =>
                        {
                            var recvData2 = new GetHiddenShopItemsPacket(packet2);
                            if (recvData2.ErrorCode == (int)NETWORK_ERROR_CODE.NOERROR && recvData2.Status == (int)HIDDEN_SHOP_STATUS.IS_EXIST)
                            {
                                Update_UI();
                                Update_RefreshCost();
                                // The countdown callback is registered again together with the
                                // redraw.
                                MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.HIDDEN_SHOP, 0, Callback_BlackMarketTime_Update);
                            }
                        });
                    }
                    else if (recvData.Status == (int)REFRESH_HIDDEN_SHOP_STATUS.EXPIRE_TIME)
                    {
                        // Removing the timer and clearing the list makes a later Open take the
                        // early exit. Statuses other than these two leave the screen unchanged.
                        MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eBlackMarket_Leave, 2f);
                        MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.HIDDEN_SHOP);
                        MonoSingleton<UserInfo>.Instance.HiddenShopItemList.Clear();
                        Event_ESC();
                    }
                }
            });
        }, true);
    }
} // public class BlackMarketUI : UIBase
