/*
 * Fills the campaign buff tooltip for one buff type. The first buff the player has active supplies
 * the main text. Up to two other buffs of that type go into the item rows, each with its own
 * timer. The background is then sized to the text, and the result is reported to UITooltip through
 * mTarget and mSize. EndCampaignBuff and RemoveUpdateCallback forward to both rows.
 */
using UnityEngine;
using System.Collections.Generic;


public class Tooltip_CampaignBuff : MonoBehaviour
{
    #region Unity_Value

    [SerializeField]
    private UILabel  lbText       = null;
    [SerializeField]
    private UISprite spBG         = null;
    [SerializeField]
    private Tooltip_CampaignBuff_Item[] buffItems = null;

    #endregion
    #region Function_Tooltip

    public void SetCampaignBuffTip(UITooltip instance, CampaignBuffType buffType, Transform tf)
    {
        lbText.text = string.Empty;
        lbText.overflowMethod = UILabel.Overflow.ResizeFreely;

        List<CampaignBuffInfo> buffList = CampaignBuffTable.GetCampaignBuffList(buffType);
        int itemCount = 0;
        bool isShow = false;

        for (int i = 0; i < buffList.Count; i++)
        {
            CampaignBuffInfo buffInfo = buffList[i];
            bool isEnable = MonoSingleton<UserInfo>.Instance.CampaignBuffList.ContainsKey(buffInfo.index);

            // Example: for buffs A inactive, B active and C active, B supplies the text, and A and
            // C fill the two rows.
            if (isShow == false && isEnable)
            {
                lbText.text = buffList[i].GetTip;
                isShow = true;
            }
            else
            {
                // There are only two rows, so any further buffs are dropped from the tooltip.
                if(itemCount < 2)
                {
                    buffItems[itemCount++].SetBuffItem(buffInfo, isEnable);
                }
            }
        }

        if (isShow == false)
        {
            // When no buff is active, the first entry's inactive tip is shown; this requires the
            // list to have at least one entry.
            lbText.text = buffList[0].GetInactiveTip;
        }

        // The width is never below 280. Wider text gets 10 px on each side: printed width 300
        // gives 320.
        spBG.width = lbText.printedSize.x <= 260 ? 280 : (int)lbText.printedSize.x + 20;

        // Setting 1 marks the tooltip as filled; the other tooltip setters set 0 when they have
        // nothing to show.
        instance.mTarget = 1;
        instance.mSize = spBG.localSize;
    }

    public void EndCampaignBuff(int buffIndex)
    {
        for (int i = 0; i < 2; i++)
        {
            buffItems[i].EndBuff(buffIndex);
        }
    }
    #endregion

    public void RemoveUpdateCallback()
    {
        for (int i = 0;i < 2;i++)
        {
            buffItems[i].RemoveUpdateCallback();
        }
    }
}
