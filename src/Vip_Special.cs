/*
 * Builds two grids of Vip_Special_DailyItem cells from VipTable. One grid holds the levels that
 * have a daily gift (gift_type not 0), and the other holds the levels whose VIP shop is in use.
 * The first Update_UI call instantiates and configures the cells. Later calls only toggle each
 * cell's on state by position, which assumes the table and its filters yield the same entries in
 * the same order. Click_GoVipShop switches from this screen to the shop's VIP tab.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class : Vip_Special
/// </summary>
public class Vip_Special : MonoBehaviour
{
    [SerializeField] private UIGrid  gridDaily;
    [SerializeField] private UISprite spVipLv;
    [SerializeField] private UIGrid  gridShop;
    [SerializeField] private GameObject prefItem;

    /// <summary>
    /// This flag stays false until the first Update_UI has finished, and it selects the create path
    /// or the refresh path in both update methods.
    /// </summary>
    private bool                            mIsLoaded = false;
    private List<Vip_Special_DailyItem>     mDailyGiftList = new List<Vip_Special_DailyItem>();
    private List<Vip_Special_DailyItem>     mVipShopList = new List<Vip_Special_DailyItem>();

    //=========================================================================
    public void Update_UI()
    {
        Update_DailyGift();
        Update_VipShop();
        mIsLoaded = true;
    }

    private void Update_DailyGift()
    {
        // The "00" format pads the level to two digits, so level 3 gives "icon_vipon_03".
        spVipLv.spriteName = string.Format("icon_vipon_{0:00}", MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel);

        List<VipInfo> info = VipTable.GetList;
        // The index counts only the entries that were kept, so it matches the position in
        // mDailyGiftList rather than i.
        int index = 0;
        for (int i=0; i < info.Count; i++)
        {
            VipInfo vip = info[i];

            if (vip.daily_gift.gift_type == 0)
                continue;

            Vip_Special_DailyItem item = null;
            if (mIsLoaded == false)
            {
                GameObject go = UIInvert.AddChild(gridDaily.gameObject, prefItem);
                item = go.GetComponent<Vip_Special_DailyItem>();
                mDailyGiftList.Add(item);
                // Type 1 makes SetItem use the daily gift's sprite icon and tooltip.
                item.SetItem(1, vip);
            }
            else
            {
                item = mDailyGiftList[index];
                // On refresh, the cell at the same filtered position is reused; a different number
                // of filtered entries than at creation would index past the list.
                item.SetOn = (MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel >= vip.level);
            }
            index++;
        }

        gridDaily.Reposition();
    }

    private void Update_VipShop()
    {
        List<VipInfo> info = VipTable.GetList;
        int index = 0;
        for (int i = 0; i < info.Count; i++)
        {
            VipInfo vip = info[i];

            if (vip.vipShop.isUse == false)
                continue;

            Vip_Special_DailyItem item = null;
            if (mIsLoaded == false)
            {
                GameObject go = UIInvert.AddChild(gridShop.gameObject, prefItem);
                item = go.GetComponent<Vip_Special_DailyItem>();
                mVipShopList.Add(item);
                // Type 2 makes SetItem use the shop texture icon and the shop tooltip.
                item.SetItem(2, vip);
            }
            else
            {
                item = mVipShopList[index];
                item.SetOn = (MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel >= vip.level);
            }
            index++;
        }

        gridShop.Reposition();
    }

    public void Click_GoVipShop()
    {
        // The ShopUI is opened with VipUI as the second argument before VipUI is closed, and it is
        // set to the VIP tab.
        ShopUI shopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, UI_ID.VipUI) as ShopUI;
        shopUI.SetTab(ShopType.eVip, PackageType.eNone);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.VipUI);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
    }
}
