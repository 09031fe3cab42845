/*
 * Shows one required upgrade material with its icon, needed count and owned count, and reports
 * whether enough is owned. The item looked up in SetStuff is kept for the tooltip.
 */
using UnityEngine;

public class Hero_Growth_Upgrade_Stuff : MonoBehaviour
{
    [SerializeField] GameObject goOff = default;

    [SerializeField] UISprite spIcon = default;
    [SerializeField] UILabel lbNeed = default;
    [SerializeField] UILabel lbHave = default;

    ItemInfo mItemInfo = null;

    public bool SetStuff(int stuffIndex, int count, int haveCount)
    {
        mItemInfo = ItemTable.GetItemInfo(stuffIndex);
        
        spIcon.spriteName = mItemInfo.icon_name;
        lbNeed.text = "/" + count;

        // With 3 owned and 5 needed, goOff shows, the owned count turns red and the method returns
        // false; 5 of 5 passes.
        bool isOff = haveCount < count;
        NGUITools.SetActive(goOff, isOff);

        lbHave.text = isOff ? string.Format("[c][FF0000]{0}[/c]", haveCount) : haveCount.ToString();
        return isOff == false;
    }

    public void Show_Tooltip(Transform tf)
    {
        // Null until SetStuff runs, so the tooltip is hidden instead.
        if (mItemInfo == null)
        {
            UITooltip.Hide();
            return;
        }

        UITooltip.ShowItemText(mItemInfo.GetItemName, mItemInfo.GetTooltip, tf);
    }
}
