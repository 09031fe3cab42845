/*
 * Previews equipment drops for the ancient and creation dungeons and routes to DungeonUI with the
 * chosen type. Create collects the icon slots under each root once, and Open fills both rows from
 * the first dungeon of each type. Each visible slot's GameObject name is set to a tip message
 * index, which Show_Tooltip parses back when hovered.
 */
using UnityEngine;

public class EquipDungeonSelectUI : UIBase
{
    [SerializeField] private GameObject goAncientRoot;
    [SerializeField] private GameObject goCreationRoot;

    private UITexture[] mAncientDropList;
    private UITexture[] mCreationDropList;


    public override void Create()
    {
        base.Create();

        // Must run before Open. Slot i is paired with drop_equip_index[i], so the child order
        // under each root sets which drop each icon shows.
        mAncientDropList = goAncientRoot.GetComponentsInChildren<UITexture>();
        mCreationDropList = goCreationRoot.GetComponentsInChildren<UITexture>();
    }

    public override void Open()
    {
        base.Open();

        Update_DropList(EquipDungeonType.ANCIENT);
        Update_DropList(EquipDungeonType.CREATION);
    }


    private void Update_DropList(EquipDungeonType type)
    {
        DungeonInfo[] dungeonList = DungeonTableManager.GetDungeonInfoList(DungeonType.EQUIP, (int)type);
        UITexture[] dropList = (type == EquipDungeonType.ANCIENT) ? mAncientDropList : mCreationDropList;
        // Only the first dungeon of the type supplies the preview.
        DungeonInfo dungeonInfo = dungeonList[0];
        for (int i = 0; i < dropList.Length; ++i)
        {
            // dungeonInfo never changes inside the loop, so a null entry hides every slot.
            if (dungeonInfo == null)
            {
                NGUITools.SetActive(dropList[i].gameObject, false);
                continue;
            }

            EquipInfo equipInfo = EquipTable.GetEquipInfo(dungeonInfo.drop_equip_index[i]);
            if (equipInfo == null)
            {
                NGUITools.SetActive(dropList[i].gameObject, false);
            }
            else
            {
                NGUITools.SetActive(dropList[i].gameObject, true);
                ImageManager.LoadImage(dropList[i], ImageManager.ImageType.EquipIcon, equipInfo.icon_name);
                // The object name carries the tip message index that Show_Tooltip reads.
                dropList[i].name = dungeonInfo.drop_equip_main_tip[i].ToString();
            }
        }
    }

    public void OnClick_Ancient()
    {
        // Both selection screens are closed before DungeonUI is opened and told which equip
        // dungeon to show.
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DungeonSelectUI, true);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EquipDungeonSelectUI, true);

        DungeonUI dungeonUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonUI, UI_ID.DungeonSelectUI) as DungeonUI;
        dungeonUI.SetOpenType(DungeonType.EQUIP, (int)EquipDungeonType.ANCIENT);
    }

    public void OnClick_Create()
    {
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DungeonSelectUI, true);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EquipDungeonSelectUI, true);

        DungeonUI dungeonUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonUI, UI_ID.DungeonSelectUI) as DungeonUI;
        dungeonUI.SetOpenType(DungeonType.EQUIP, (int)EquipDungeonType.CREATION);
    }


    public void Show_Tooltip(Transform tf)
    {
        int message_index;
        // Any name that does not parse as an integer hides the tooltip instead.
        if (int.TryParse(tf.name, out message_index))
        {
            UITooltip.ShowSimpleText(MessageManager.GetMessage(message_index), tf);
        }
        else
        {
            UITooltip.Hide();
        }
    }
} // public class EquipDungeonSelectUI : UIBase
