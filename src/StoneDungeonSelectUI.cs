/*
 * Offers four stone dungeons. Each click handler closes the selection screens and opens DungeonUI
 * with the matching StoneDungeonType. Each tooltip handler shows the name and tooltip of the
 * matching stone item.
 */
using UnityEngine;

public class StoneDungeonSelectUI : UIBase
{
    public void OnClick_Blue()
    {
        Open_StoneDungeon(StoneDungeonType.BLUE);
    }

    public void OnClick_White()
    {
        Open_StoneDungeon(StoneDungeonType.WHITE);
    }

    public void OnClick_Red()
    {
        Open_StoneDungeon(StoneDungeonType.RED);
    }

    public void OnClick_Black()
    {
        Open_StoneDungeon(StoneDungeonType.BLACK);
    }

    private void Open_StoneDungeon(StoneDungeonType type)
    {
        // Both selection screens close first; DungeonUI is then opened and given the STONE type
        // and the stone colour.
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DungeonSelectUI, true);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.StoneDungeonSelectUI, true);

        DungeonUI dungeonUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonUI, UI_ID.DungeonSelectUI) as DungeonUI;
        dungeonUI.SetOpenType(DungeonType.STONE, (int)type);
    }


    private void Tooltip_Blue(Transform tf)
    {
        Tooltip_Stone(tf, ItemIndexType.BLUE_STONE);
    }

    private void Tooltip_White(Transform tf)
    {
        Tooltip_Stone(tf, ItemIndexType.WHITE_STONE);
    }

    private void Tooltip_Red(Transform tf)
    {
        Tooltip_Stone(tf, ItemIndexType.RED_STONE);
    }

    private void Tooltip_Black(Transform tf)
    {
        Tooltip_Stone(tf, ItemIndexType.BLACK_STONE);
    }

    private void Tooltip_Stone(Transform tf, ItemIndexType type)
    {
        // The ItemIndexType value is used directly as the item table index. A missing entry hides
        // the tooltip rather than showing empty text.
        ItemInfo info = ItemTable.GetItemInfo((int)type);
        if (info == null)
        {
            UITooltip.Hide();
        }
        else
        {
            UITooltip.ShowItemText(info.GetItemName, info.GetTooltip, tf);
        }
    }
} // public class StoneDungeonSelectUI : UIBase
