/*
 * Element picker for daily dungeons. Each of the four buttons passes its DailyDungeonType to
 * Open_DailyDungeon, which replaces both selector screens with DungeonUI. The tooltip handlers map
 * each element to its relic item and show that item's name and tooltip.
 */
using UnityEngine;

public class DailyDungeonSelectUI : UIBase
{
	public void OnClick_Fire()
	{
		Open_DailyDungeon(DailyDungeonType.FIRE);
	}

	public void OnClick_Water()
	{
		Open_DailyDungeon(DailyDungeonType.WATER);
	}

	public void OnClick_Wind()
	{
		Open_DailyDungeon(DailyDungeonType.WIND);
	}

	public void OnClick_Earth()
	{
		Open_DailyDungeon(DailyDungeonType.EARTH);
	}

	private void Open_DailyDungeon(DailyDungeonType type)
	{
		// Both selector screens are closed with destroy set to true before DungeonUI opens.
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DungeonSelectUI, true);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DailyDungeonSelectUI, true);

		DungeonUI dungeonUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonUI, UI_ID.DungeonSelectUI) as DungeonUI;
		// The element enum is passed as an int to pick which daily dungeon DungeonUI shows.
		dungeonUI.SetOpenType(DungeonType.DAILY, (int) type);
	}

	/********************************************/

	private void Tooltip_Fire(Transform tf)
	{
		Tooltip_Relics(tf, ItemIndexType.RELICS_FIRE);
	}

	private void Tooltip_Water(Transform tf)
	{
		Tooltip_Relics(tf, ItemIndexType.RELICS_WATER);
	}

	private void Tooltip_Wind(Transform tf)
	{
		Tooltip_Relics(tf, ItemIndexType.RELICS_WIND);
	}

	private void Tooltip_Earth(Transform tf)
	{
		Tooltip_Relics(tf, ItemIndexType.RELICS_EARTH);
	}

	private void Tooltip_Relics(Transform tf, ItemIndexType type)
	{
		ItemInfo info = ItemTable.GetItemInfo((int) type);
		// An index missing from ItemTable hides any open tooltip instead of showing an empty one.
		if (info == null)
		{
			UITooltip.Hide();
			return;
		}

		UITooltip.ShowItemText(info.GetItemName, info.GetTooltip, tf);
	}
}
