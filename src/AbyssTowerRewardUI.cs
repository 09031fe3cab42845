/*
 * Fills the reward rows for one difficulty: the first two rows show fixed summary rewards, and
 * each later row shows one tenth floor's reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbyssTowerRewardUI : UIBase
{
    [SerializeField]
    private GameObject goRewardRoot;

    private ATReward_Item[] mRewardUI;

    public override void Create()
    {
        base.Create();
        mRewardUI = goRewardRoot.GetComponentsInChildren<ATReward_Item>(true);
    }

    public void SetUI(DifficultyType diff)
    {
        List<AbyssTowerInfo> tableInfo = AbyssTowerTable.GetAbyssTowerInfoList(diff);
        if (tableInfo == null) return;

        mRewardUI[0].SetAllReward();
        mRewardUI[1].SetFiveReward();

        for (int i = 2; i < mRewardUI.Length; i++)
        {
            // Row i shows floor (i-1)*10, so row 2 shows floor 10 from list index 9. The list is
            // read as one entry per floor starting at floor 1.
            int floor = (i - 1) * 10;
            AbyssTowerInfo info = tableInfo[floor - 1];
            mRewardUI[i].SetReward(info.floor, info.reward_type, info.reward_index, info.reward_value);
        }
    }
}
