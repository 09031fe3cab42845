/*
 * Panel that lists the player's materials: relics in every mode, and soul stones only in NORMAL
 * mode. Set_UI sets the background height for the mode, toggles the groups and fills rows from the
 * ItemTable lists, with counts from UserInfo. Row i pairs with list entry i, so each inspector
 * array must be at least as long as its table list. The tip handlers take the list index from the
 * tapped object's name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


#region Unity_Class

/// <summary>
/// Serializable so arrays of it can be set in the inspector; each entry holds one row's icon and
/// count label.
/// </summary>
[Serializable]
public class StuffUI_Info
{
    public UISprite spStuff;
    public UILabel  lbCount;
}
#endregion

public class StuffUI : UIBase
{
    /// <summary>
    /// NORMAL shows the soul stone group; SKILL_UP hides both the soul stone and ancient soul
    /// groups and uses the shorter background.
    /// </summary>
    public enum UI_TYPE
    {
        NORMAL,
        SKILL_UP,
    }
    #region Unity_Value

    [SerializeField]
    private UISprite spBG        = null;

    [SerializeField]
    private GameObject  goSoulStone  = null;
    [SerializeField]
    private GameObject  goAcientSoul = null;

    [SerializeField]
    private StuffUI_Info[]  uiRelics        = null;
    [SerializeField]
    private StuffUI_Info[]  uiSoulStone     = null;
    [SerializeField]
    private StuffUI_Info[]  uiAcientSoul    = null;
    
    #endregion

    #region Value

    /// <summary>
    /// Background heights for NORMAL and SKILL_UP, applied to spBG in Set_UI.
    /// </summary>
    readonly int NORMAL_SIZE   = 292;
    readonly int SKILL_UP_SIZE = 154;
    
    #endregion

    #region Function_OpenUI

    public void Set_UI( UI_TYPE openType )
    {
        spBG.height = openType == UI_TYPE.NORMAL   ? NORMAL_SIZE : SKILL_UP_SIZE;

        // In NORMAL, goAcientSoul's active state is left as it was.
        if (openType == UI_TYPE.NORMAL)
        {
            NGUITools.SetActive(goSoulStone, true);
            Update_Soulstone();
        }
        else
        {
            NGUITools.SetActive(goSoulStone, false);
            NGUITools.SetActive(goAcientSoul, false);
        }

        Update_Relics();
    }

    private void Update_Relics()
    {
        List<ItemInfo> itemList = ItemTable.RelicsList;
        // Loops over the table list, so a uiRelics array shorter than ItemTable.RelicsList throws
        // IndexOutOfRangeException.
        for (int i = 0; i < itemList.Count; i++)
        {
            uiRelics[i].spStuff.spriteName  = itemList[i].icon_name;
            int count                       = MonoSingleton<UserInfo>.Instance.GetItemCount(itemList[i].index);
            uiRelics[i].lbCount.text        = count.ToString();
        }
    }

    private void Update_Soulstone()
    {
        List<ItemInfo> itemList = ItemTable.SoulStoneList;
        for (int i = 0; i < itemList.Count; i++)
        {
            uiSoulStone[i].spStuff.spriteName = itemList[i].icon_name;
            int count = MonoSingleton<UserInfo>.Instance.GetItemCount(itemList[i].index);
            uiSoulStone[i].lbCount.text = count.ToString();
        }
    }

    private void Update_AcientSoul()
    {
        List<ItemInfo> itemList = ItemTable.AcientSoulList;
        for (int i = 0; i < itemList.Count; i++)
        {
            uiAcientSoul[i].spStuff.spriteName = itemList[i].icon_name;
            int count = MonoSingleton<UserInfo>.Instance.GetItemCount(itemList[i].index);
            uiAcientSoul[i].lbCount.text = count.ToString();
        }
    }
    #endregion

    #region Button_Function

    /// <summary>
    /// The tapped object's name must be a numeric index into RelicsList. For example, an object
    /// named "2" shows the third relic. A non-numeric name makes int.Parse throw FormatException.
    /// </summary>
    private void Show_RelicsTip( Transform tf )
    {
        int index       = int.Parse(tf.name);
        ItemInfo item   = ItemTable.RelicsList[index];
        string lb_title = MessageManager.GetMessage(item.name_id);
        string lb_text  = MessageManager.GetMessage(item.tooltip_id);
        UITooltip.ShowItemText(lb_title, lb_text, tf);
    }
    /// <summary>
    /// Same name-as-index rule, applied to the soul stone list.
    /// </summary>
    private void Show_SoulStoneTip( Transform tf )
    {
        int index       = int.Parse(tf.name);
        ItemInfo item   = ItemTable.SoulStoneList[index];
        string lb_title = MessageManager.GetMessage(item.name_id);
        string lb_text  = MessageManager.GetMessage(item.tooltip_id);
        UITooltip.ShowItemText(lb_title, lb_text, tf);
    }
    /// <summary>
    /// Same name-as-index rule, applied to the ancient soul list.
    /// </summary>
    private void Show_AcientSoulTip( Transform tf )
    {
        int index       = int.Parse(tf.name);
        ItemInfo item   = ItemTable.AcientSoulList[index];
        string lb_title = MessageManager.GetMessage(item.name_id);
        string lb_text  = MessageManager.GetMessage(item.tooltip_id);
        UITooltip.ShowItemText(lb_title, lb_text, tf);
    }

    #endregion
}
