/*
 * VIP screen with three tabs, each a child window whose script is fetched once in Create.
 * Switching tabs activates the matching indicator and window and refreshes only that window. Open
 * also opens MainUI when it is not already open, and always lands on the first tab.
 */
using UnityEngine;

public class VipUI : UIBase
{
    [SerializeField]
    private GameObject[] goTabOn;
    [SerializeField]
    private GameObject[] goTabWin;

    private Vip_All mVipAll;
    private Vip_Compare mVipCompare;
    private Vip_Special mVipSpecial;

    private int mCurrTab;


    public override void Create()
    {
        base.Create();

        // The index in goTabWin fixes each tab: 0 all, 1 compare, 2 special. goTabOn must follow
        // the same order and hold at least three entries for Update_Tab.
        mVipAll = goTabWin[0].GetComponent<Vip_All>();
        mVipCompare = goTabWin[1].GetComponent<Vip_Compare>();
        mVipSpecial = goTabWin[2].GetComponent<Vip_Special>();
    }

    public override void Open()
    {
        base.Open();

        if(MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.MainUI)==false) {
            MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.MainUI);
        }

        Tab_All();
    }

    private void Update_Tab()
    {
        for (int i = 0; i < 3; ++i)
        {
            bool isActive = (i == mCurrTab);
            NGUITools.SetActive(goTabOn[i], isActive);
            NGUITools.SetActive(goTabWin[i], isActive);
        }
    }

    public void Tab_All()
    {
        mCurrTab = 0;
        // Update_Tab runs before Update_UI, so the window is already active when it refreshes.
        Update_Tab();

        mVipAll.Update_UI();
    }

    public void Tab_Compare()
    {
        mCurrTab = 1;
        Update_Tab();

        mVipCompare.Update_UI();
    }

    public void Tab_Special()
    {
        mCurrTab = 2;
        Update_Tab();

        mVipSpecial.Update_UI();
    }
}
