/*
 * Shows Empire Conquest rewards for one area at a time, picked with tabs. Create collects the tabs
 * and first-clear reward items, including inactive ones. Open and each tab click refresh both
 * sections for mArea. The first-clear items take the first reward index of consecutive stages. The
 * clear reward shows the item from the second reward index of the area's first stage.
 */
using UnityEngine;


public class EmpireConquestRewardUI : UIBase
{
    [SerializeField]
    private GameObject goTabRoot;
    [SerializeField]
    private GameObject goFirstClearRoot;
    [SerializeField]
    private UISprite spClearRewardIcon;
    [SerializeField]
    private UILabel lbClearRewardTip;


    UITab[]             mTabList;
    ECReward_Item[]     mRewardItems;

    int mArea = 0;

    public override void Create()
    {
        base.Create();
        
        mTabList = goTabRoot.GetComponentsInChildren<UITab>(true);
        mRewardItems = goFirstClearRoot.GetComponentsInChildren<ECReward_Item>(true);

        // Each tab gets its own index, which Callback_ClickTab receives and stores in mArea.
        for (int i = 0; i < mTabList.Length; ++i)
            mTabList[i].SetTab(i, -1, Callback_ClickTab);
    }


    public override void Open()
    {
        base.Open();
        Update_UI();
    }


    void Update_UI()
    {
        mTabList[mArea].IsOn = true;
        Update_FirstClear();
        Update_ClearReward();
    }

    void Update_FirstClear()
    {
        for (int i = 0; i < mRewardItems.Length; ++i)
        {
            // Example: mArea 1 and i 0 give stage 10, and i 2 gives stage 12.
            int stageIndex = mArea * 9 + i + 1; // 보상은 스테이지 1위부터

            ECStageInfo stageInfo = ECStageTable.GetECStageInfo(stageIndex);
            // A missing stage or reward leaves that item with whatever it showed before.
            if (stageInfo == null)
                continue;

            ECRewardInfo rewardInfo = ECRewardTable.GetECRewardInfo(stageInfo.reward_index[0]);
            if (rewardInfo == null)
                continue;

            mRewardItems[i].SetReward(i+1, rewardInfo);
        }
    }

    void Update_ClearReward()
    {
        // Example: area 2 uses stage 19, the first stage of that area's block.
        int stageIndex = mArea * 9 + 1;
        ECStageInfo stageInfo = ECStageTable.GetECStageInfo(stageIndex);
        if (stageInfo == null)
            return;

        ECRewardInfo rewardInfo = ECRewardTable.GetECRewardInfo(stageInfo.reward_index[1]);
        if (rewardInfo == null)
            return;

        ItemInfo itemInfo = ItemTable.GetItemInfo(rewardInfo.item_index);
        if (itemInfo != null)
        {
            spClearRewardIcon.spriteName = itemInfo.icon_name;
            lbClearRewardTip.text = itemInfo.GetTooltip;
        }
    }

    void Callback_ClickTab(int tab)
    {
        // The old tab is turned off before mArea changes, because Update_UI only turns the new one
        // on.
        mTabList[mArea].IsOn = false;
        mArea = tab;
        Update_UI();
    }
}
