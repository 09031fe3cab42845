/*
 * Binds one inventory grid slot to an equip, drawing its icon, stars, frame and upgrade level. In
 * sell mode it keeps a check state and reports it to the owning Hero_Item on each click; otherwise
 * a click opens the inventory tooltip through the same owner. SetEmpty clears the binding, and
 * ShowCheck acts only on filled slots.
 */
using UnityEngine;

public class Hero_Item_Inven : MonoBehaviour
{
    [SerializeField] private UIButton btnItem;
    [SerializeField] private UITexture texIcon;
    [SerializeField] private UISprite spStar;
    [SerializeField] private UISprite spBorder;
    [SerializeField] private UILabel lbLevel;
    [SerializeField] private GameObject goCheckBox;
    [SerializeField] private GameObject goCheck;

    private Hero_Item scItem;
    private S_EquipInfo currEquip;

    private bool isCheck;
    private bool isSellMode;

    public S_EquipInfo GetCurrEquip { get { return currEquip; } }
    public bool IsSellCheck { get { return isCheck; } }
    /// <summary>
    /// Highlights the frame when true and restores the equip's own frame when false; empty slots
    /// ignore it.
    /// </summary>
    public bool Select
    {
        set
        {
            if (currEquip == null)
                return;
            spBorder.spriteName = value == true ?
                "frame_item_over" : currEquip.equipInfo.GetEquipFrame;
        }
    }

    /// <summary>
    /// Keeps the current checkbox states, enables the button and stores the owner that Click_Equip
    /// needs. The level label shows "+3" for three upgrades and nothing at 0.
    /// </summary>
    public void SetEquip(Hero_Item ui, S_EquipInfo info)
    {
        if (goCheckBox != null)
        {
            NGUITools.SetActive(goCheckBox, isSellMode);
            NGUITools.SetActive(goCheck, isCheck);
        }

        if (btnItem != null)
        {
            btnItem.isEnabled = true;
        }

        scItem = ui;
        currEquip = info;

        ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, currEquip.equipInfo.icon_name);
        Utility.SetItemStar(spStar, currEquip.equipInfo);
        
        spBorder.spriteName = currEquip.equipInfo.GetEquipFrame;

        lbLevel.text = info.upgrade_count <= 0 ? string.Empty : "+" + info.upgrade_count;
    }

    /// <summary>
    /// Draws the equip without binding an owner, so Click_Equip on such a slot does nothing unless
    /// an owner was set earlier.
    /// </summary>
    public void SetEquip(S_EquipInfo info)
    {
        currEquip = info;

        ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, currEquip.equipInfo.icon_name);
        Utility.SetItemStar(spStar, currEquip.equipInfo);

        spBorder.spriteName = currEquip.equipInfo.GetEquipFrame;

        lbLevel.text = info.upgrade_count <= 0 ? string.Empty : "+" + info.upgrade_count;
    }

    public void SetEmpty()
    {
        if (goCheckBox != null)
        {
            NGUITools.SetActive(goCheckBox, false);
            NGUITools.SetActive(goCheck, false);
        }

        if (btnItem != null)
        {
            btnItem.isEnabled = false;
        }

        // With these flags cleared, a later SetEquip shows no checkbox until ShowCheck turns sell
        // mode on.
        isCheck = false;
        isSellMode = false;
        currEquip = null;

        texIcon.mainTexture = null;
        spStar.spriteName = string.Empty;
        lbLevel.text = string.Empty;
        spBorder.spriteName = "frame_item_off";

    }

    /// <summary>
    /// Entering sell mode starts the slot unchecked. Leaving it hides the box but keeps isCheck.
    /// </summary>
    public void ShowCheck(bool show)
    {
        if (currEquip == null)
            return;

        if (goCheckBox != null)
        {
            NGUITools.SetActive(goCheckBox, show);
        }
        isSellMode = show;

        if (show == true)
        {
            isCheck = false;
            NGUITools.SetActive(goCheck, false);
        }
    }

    /// <summary>
    /// Needs an owner from SetEquip. In sell mode it toggles and reports the check; otherwise it
    /// opens the inventory tooltip and advances the mounting tutorial if one is running.
    /// </summary>
    public void Click_Equip()
    {
        if (scItem == null)
            return;

        if (isSellMode)
        {
            isCheck = !isCheck;

            NGUITools.SetActive(goCheck, isCheck);
            scItem.Select_SellEquip(this, isCheck);
        }
        else
        {
            scItem.ShowEquipTooltip(false, currEquip, this);
            if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.MountingEquip))
            {
                MonoSingleton<TutorialManager>.Instance.NextTutorial();
            }
        }
    }

    public void ShowEquipTip(Transform tf)
    {
        UITooltip.ShowEquipText(currEquip, tf);

    }
}
