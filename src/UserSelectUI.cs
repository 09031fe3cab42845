/*
 * Runs the first gifting step, picking a recipient from a friends tab or a search tab. SetUI
 * stores the shop index and end callback, and these flow unchanged to AttachLetterUI when a
 * UserSelect_Item calls OnSelect_User. mSelectTab is kept between openings, so the last tab used
 * is shown again.
 */
using System;
using UnityEngine;

public class UserSelectUI : UIBase
{
    private enum TabType
    {
        FRIEND,
        SEARCH,
    }


    [SerializeField] private UITab[] scTab;
    [SerializeField] private GameObject[] goContents;
    [SerializeField] private UserSelect_Friend scFriend;
    [SerializeField] private UserSelect_Search scSearch;

    private int mShopIndex;

    private TabType mSelectTab;
    private Action mEndCallback;


    public override void Create()
    {
        base.Create();
        scFriend.Create();
    }

    public override void Open()
    {
        base.Open();

        for (int i = 0; i < scTab.Length; ++i)
        {
            // Each tab learns its own index and the current selection, and reports clicks to
            // Callback_Tab.
            scTab[i].SetTab(i, (int)mSelectTab, Callback_Tab);
        }
    }

    public void SetUI(int shopIndex, Action callback)
    {
        mEndCallback = callback;
        mShopIndex = shopIndex;
        UpdateTab();
    }

    private void UpdateTab()
    {
        for (int i = 0; i < goContents.Length; ++i)
        {
            // goContents must follow TabType order, as the array index is compared with the tab
            // value.
            NGUITools.SetActive(goContents[i], i == (int)mSelectTab);
        }

        switch (mSelectTab)
        {
            case TabType.FRIEND:
                scFriend.Update_UI();
                break;

            case TabType.SEARCH:
                scSearch.Update_UI();
                break;
        }
    }

    private void Callback_Tab(int tab)
    {
        int index = (int)mSelectTab;
        // The previously selected tab is switched off before the new one is recorded.
        scTab[index].IsOn = false;
        mSelectTab = (TabType)tab;

        UpdateTab();
    }

    public void OnSelect_User(long uid, int gno, string nick)
    {
        AttachLetterUI attachLetterUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AttachLetterUI, UI_ID.None) as AttachLetterUI;
        // Skipped when OpenUI does not return an AttachLetterUI.
        if (attachLetterUI != null)
            attachLetterUI.RecvInfo(uid, nick, mShopIndex, gno, mEndCallback);
    }
} // public class UserSelectUI : UIBase
