/*
 * Shows one reward: Set_Reward stores the reward info, chooses an icon by reward type and writes
 * the amount with digit grouping in the current culture, such as x12,000 for 12000.
 */
using UnityEngine;

public class HeroTower_Reward : MonoBehaviour
{
    [SerializeField] private UILabel lbAmount;
    [SerializeField] private UISprite spIcon;
    [SerializeField] private RandomBox scBox;

    private HerotowerRewardInfo mRewardInfo;

    /// <summary>
    /// 보상 셋.
    /// </summary>
    public void Set_Reward(HerotowerRewardInfo info)
    {
        mRewardInfo = info;
        Set_Icon();

        // lbAmount may be left unset, in which case only the icon is drawn.
        if (lbAmount != null)
            lbAmount.text = string.Format("x{0:n0}", mRewardInfo.value);
    }

    // 아이콘 셋.
    private void Set_Icon()
    {
        // 일단 재화설정.
        NGUITools.SetActive(spIcon.gameObject, true);
        NGUITools.SetActive(scBox.gameObject, false);

        // The plain icon is the default; types 1 and 6 set its sprite from the item or item set
        // table, type 5 swaps it for the random box at the icon's depth, and other types or
        // missing rows keep the current sprite.
        switch (mRewardInfo.type)
        {
            case 1: // 아이템.
                ItemInfo info = ItemTable.GetItemInfo(mRewardInfo.index);
                if (info == null)
                    break;
                spIcon.spriteName = info.icon_name;
                break;

            case 5: // 랜덤박스.
                NGUITools.SetActive(spIcon.gameObject, false);
                NGUITools.SetActive(scBox.gameObject, true);
                scBox.SetRandomBox(mRewardInfo.index, spIcon.depth);
                break;

            case 6: // 아이템셋.
                ItemSetInfo setinfo = ItemSetTable.GetItemSetInfo(mRewardInfo.index);
                if (setinfo == null)
                    break;
                spIcon.spriteName = setinfo.icon_name;
                break;
        }
    }

    /// <summary>
    /// 보상 정보를 보여줍니다.
    /// </summary>
    public void Show_Tooltip(Transform tf)
    {
        // Set_Reward must run first, since the tooltip comes from the stored reward info.
        mRewardInfo.Show_Tooltip(tf);
    }
}
