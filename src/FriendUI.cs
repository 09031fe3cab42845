/*
 * Hosts the friend screen with two tabs, game friends and friend requests, each backed by its own
 * panel. Create wires the tab items to Click_Tab, using their child order as the tab number. Open
 * brings up the quick menu, top bar and chat and returns to the first tab. Update_UI refreshes the
 * new-item badges, lights the current tab and shows only its panel. UpdateLikePointTime lets
 * outside code push a like-point change in.
 */
using UnityEngine;

public class FriendUI : UIBase
{
    /// <summary>
    /// The values must match the order of the tab items under goTabRoot, since tab i reports i and
    /// that number is cast to this enum.
    /// </summary>
    private enum FriendTabType
    {
        // 게임 친구
        eGameFriend = 0,
        // 게임 친구 요청
        eGameFriendAdd,
    }

    [SerializeField]
    private GameObject goTabRoot;

    [SerializeField]
    private GameObject goNewGameFriend;
    [SerializeField]
    private GameObject goNewGameFriendAdd;
    
    [SerializeField]
    private Friend_GameFriend scGameFriend;

    [SerializeField]
    private Friend_GameFriendAdd scGameFriendAdd;
    
    public Friend_GameFriend GetGameFriend { get { return this.scGameFriend; } }
    public Friend_GameFriendAdd GetGameFriendAdd { get { return this.scGameFriendAdd; } }

    private Tab_Item[] mTabList;

    private FriendTabType mCurrTab;

    public override void Create()
    {
        base.Create();

        this.mTabList = goTabRoot.GetComponentsInChildren<Tab_Item>();

        for (int i = 0; i < mTabList.Length; i++)
        {
            mTabList[i].SetTabNum = i;
            // Tab clicks report their number through this callback into Click_Tab.
            mTabList[i].SetOnClick = Click_Tab;
            mTabList[i].SetOn = false;
        }
    }

    public override void Open()
    {
        base.Open();

        var quickMenu = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.FriendUI) as QuickMenuUI;
        quickMenu.Init_UI(true, true);

        var topUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI, UI_ID.None);
        // With DontRequireReceiver, the call does nothing, rather than log an error, when no
        // component has SetTopUI.
        topUI.SendMessage("SetTopUI", UI_ID.FriendUI, SendMessageOptions.DontRequireReceiver);

        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI, UI_ID.None);

        // Switches off the tab left lit from the last visit before resetting to the first tab.
        mTabList[(int)mCurrTab].SetOn = false;
        mCurrTab = FriendTabType.eGameFriend;

        Update_UI();
    }

    private void Update_UI()
    {
        NGUITools.SetActive(goNewGameFriend, MonoSingleton<UserInfo>.Instance.IsSendableFP);
        NGUITools.SetActive(goNewGameFriendAdd, MonoSingleton<UserInfo>.Instance.NewInfo.IsFriend);

        // This only switches the current tab on; callers switch the previous tab off first.
        mTabList[(int)mCurrTab].SetOn = true;

        // Both panels are hidden first, so only the current tab's panel is active afterwards.
        NGUITools.SetActive(scGameFriend.gameObject, false);
        NGUITools.SetActive(scGameFriendAdd.gameObject, false);

        switch (mCurrTab)
        {
            case FriendTabType.eGameFriend:
                NGUITools.SetActive(scGameFriend.gameObject, true);
                scGameFriend.Update_UI();
                break;
            case FriendTabType.eGameFriendAdd:
                NGUITools.SetActive(scGameFriendAdd.gameObject, true);
                scGameFriendAdd.Update_UI();
                break;
        }
    }

    public void Click_Tab(int num)
    {
        FriendTabType tabType = (FriendTabType)num;

        // Selecting the current tab again does nothing, so its panel is not refreshed.
        if (tabType == mCurrTab)
            return;

        mTabList[(int)mCurrTab].SetOn = false;
        mCurrTab = tabType;

        Update_UI();
    }

    #region Port

    public void UpdateLikePointTime(long uid)
    {
        NGUITools.SetActive(goNewGameFriend, true);

        // The panel receives the update only while the game friend tab is selected; the badge is
        // shown in either case.
        if ((int)mCurrTab == 0)
        {
            scGameFriend.UpdateLikePointTime(uid);
        }
    }

    #endregion
}
