/*
 * Shows one item per VIP level that has a daily gift. On each Open it stamps, one after another,
 * the gifts the player's current level qualifies for. Open rebuilds the grid and starts
 * PlayGetEvent, which holds the named lock "VipDailyGift" for the whole animation. Escape closes
 * the panel through the base handler and then passes eVipDailyReward to MainUI.Check_ForceOpen if
 * MainUI exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VipDailyGiftUI : UIBase
{
    [SerializeField]
    private UISprite spVipLv;
    [SerializeField]
    private UIGrid gridRoot;
    [SerializeField]
    private GameObject prefItem;

    private List<VipDailyGift_Item> mDailyGiftList = new List<VipDailyGift_Item>();

    public override void Event_ESC()
    {
        base.Event_ESC();

        // Uses the lookup-only GetUI, so MainUI is not created just for this call.
        MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if (mainUI != null)
        {
            mainUI.Check_ForceOpen(MainUI.ForceOpen.eVipDailyReward, PackageType.eNone);
        }
    }

    public override void Open()
    {
        base.Open();

        // Vip 정보 갱신
        spVipLv.spriteName = string.Format("icon_vipon_{0:00}", MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel);

        // 일일 보상 갱신
        List<VipInfo> infos = VipTable.GetList;
        // Items from a previous Open are removed before the current set is added.
        NGUITools.DestroyChildren(gridRoot.transform);
        mDailyGiftList.Clear();
        for (int i = 0; i < infos.Count; ++i )
        {
            VipInfo info = infos[i];

            // Levels whose gift type is eNone get no item, so an index into mDailyGiftList need
            // not equal a VIP level.
            if (info.daily_gift.gift_type != LOOT_TYPE.eNone)
            {
                GameObject newObj = UIInvert.AddChild(gridRoot.gameObject, prefItem);
                VipDailyGift_Item script = newObj.GetComponent<VipDailyGift_Item>();
                script.SetItem(info);
                mDailyGiftList.Add(script);
            }
        }
        gridRoot.Reposition();

        StartCoroutine(PlayGetEvent());
    }

    private IEnumerator PlayGetEvent()
    {
        MonoSingleton<UIManager>.Instance.Lock("VipDailyGift");

        // Stamping waits while FadeUI is open, then waits a further 0.3 s.
        while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.FadeUI))
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < mDailyGiftList.Count; ++i )
        {
            VipDailyGift_Item info = mDailyGiftList[i];

            // Example: with VIP level 3 and items for levels 1 to 5, only the first three stamp.
            // They start 0.18 s apart, and the lock is released 0.18 s after the last one.
            if (MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel >= info.GetVipLevel)
            {
                info.PlayGetEvent();
                yield return new WaitForSeconds(0.18f);
            }
        }

        MonoSingleton<UIManager>.Instance.UnLock("VipDailyGift");
    }
}
