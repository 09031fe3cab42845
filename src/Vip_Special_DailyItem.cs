/*
 * One icon cell that serves both the daily gift row (type 1) and the VIP shop row (type 2).
 * SetItem chooses a sprite or a loaded texture, stores the tooltip message ID, and turns on the
 * goOn overlay once the user's VIP level reaches the row's level. SetOn lets the owner refresh
 * only that overlay.
 */
using UnityEngine;

/// <summary>
/// Class : Vip_Special_DailyItem
/// </summary>
public class Vip_Special_DailyItem : MonoBehaviour
{
    [SerializeField] private GameObject goOn;
    [SerializeField] private UISprite spIcon;
    [SerializeField] private UITexture texIcon;
    [SerializeField] private UILabel  lbVipLv;

    private int mTooltipID;

    //=========================================================================
    public bool SetOn
    {
        set
        { NGUITools.SetActive(goOn, value); }
    }

    public void SetItem(int type, VipInfo info)
    {
        // Any type other than 1 takes the shop tooltip ID.
        mTooltipID = (type == 1) ? info.daily_gift.gift_tip : info.vipShop.shop_tooltip;

        // The overlay is on when the user's level is at least the row's level; for example, user
        // level 4 turns on rows for levels 1 to 4.
        NGUITools.SetActive(goOn, MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel >= info.level);
        if (type == 1)
        {
            NGUITools.SetActive(spIcon.gameObject, true);
            NGUITools.SetActive(texIcon.gameObject, false);
            spIcon.spriteName = info.daily_gift.gift_icon;
        }
        else if (type == 2)
        {
            NGUITools.SetActive(spIcon.gameObject, false);
            NGUITools.SetActive(texIcon.gameObject, true);
            ImageManager.LoadImage(texIcon, ImageManager.ImageType.ShopIcon, info.vipShop.shop_icon);
        }

        lbVipLv.text = string.Format(MessageManager.GetMessage(MessageID.eVip_Lv), info.level);
    }

    public void Show_Tooltip(Transform tf)
    {
        // The message comes from the ID stored by SetItem, so SetItem must run before this method,
        // and the tooltip is anchored at spIcon's transform.
        string msg = MessageManager.GetMessage(mTooltipID);
        UITooltip.ShowSimpleText(msg, spIcon.transform);
    }
}
