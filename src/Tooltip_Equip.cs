/*
 * Fills the equipment tooltip from an S_EquipInfo. It shows the name with an upgrade suffix,
 * coloured by rarity, plus the icon, stars, frame and level label. It then fills the option lines
 * and, for items in a set, the set option block. A null info only clears mTarget. Otherwise
 * mTarget is set to 1 and the background size is reported through mSize.
 */
using UnityEngine;


public class Tooltip_Equip : MonoBehaviour
{
    #region Unity_Value

    [SerializeField]
    private UISprite    spBG            = null;
    [SerializeField]
    private UILabel     lbName          = null;
    [SerializeField]
    private UILabel     lbOptionName    = null;
    [SerializeField]
    private UILabel     lbOptionValue   = null;
    [SerializeField]
    private UILabel     lbSetOption     = null;
    [SerializeField]
    private UILabel     lbSetOptionName = null;
    [SerializeField]
    private UILabel     lbSetOptionValue= null;
    [SerializeField]
    private UITexture   texIcon         = null;
    [SerializeField]
    private UISprite    spBorder        = null;
    [SerializeField]
    private UISprite    spStar          = null;
    [SerializeField]
    private UILabel     lbLevel         = null;
    
    #endregion

    #region Function_Tooltip

    public void SetEquipTip(UITooltip instance, S_EquipInfo info, Transform tf)
    {
        if (info == null)
        {
            // With no equipment, no label is touched, so they keep the previous item's text while
            // the tooltip is marked empty.
            instance.mTarget = 0;
            return;
        }

        instance.mTarget = 1;

        string equipName = info.equipInfo.GetEquipName;

        // Example: upgrade_count 3 gives "Name +3" and a level label of "+3"; a count of 0 gives
        // no suffix and an empty level label.
        if (info.upgrade_count > 0)
        {
            equipName = equipName + " +" + info.upgrade_count;
        }

        lbName.text = equipName;
        lbName.color = Utility.GetEquipNameColor(info.equipInfo.rarity);

        ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, info.equipInfo.icon_name);
        Utility.SetItemStar(spStar, info.equipInfo);
        spBorder.spriteName = info.equipInfo.GetEquipFrame;
        lbLevel.text = info.upgrade_count <= 0 ? string.Empty : "+" + info.upgrade_count;

        Utility.SetEquipOption(info, lbOptionName, lbOptionValue);

        // A positive series_id marks the item as part of a set, which turns on the set option
        // block.
        if (info.equipInfo.series_id > 0)
        {
            lbSetOption.gameObject.SetActive(true);
            // The disabled colour is set before the helper fills the set option labels.
            lbSetOption.color = UtilityColor.DisableEquipSetOptionColor;

            // When the helper reports false, the whole set option block is hidden again.
            if (Utility.SetEquipSetOption(info.equipInfo.series_id, lbSetOptionName, lbSetOptionValue, false) == false)
            {
                lbSetOption.gameObject.SetActive(false);
            }
        }
        else
        {
            lbSetOption.gameObject.SetActive(false);
        }

        // spBG is not resized here, so the reported size is whatever the background is already set
        // to.
        instance.mSize = spBG.localSize;
    }
    #endregion
}
