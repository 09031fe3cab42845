using UnityEngine;

/// <summary>
/// One row of the hero archive's recycled list: Create makes its cells, each then a hero or an
/// empty slot.
/// </summary>
public class HeroArchive_ItemSet : MonoBehaviour
{
	[SerializeField] UIGrid gridRoot = null;
	[SerializeField] GameObject prefItem = null;

	HeroArchive_Item[] items = new HeroArchive_Item[0];

	public void Create(int count)
	{
		items = new HeroArchive_Item[count];
		for (int i = 0; i < count; ++i)
			items[i] = UIInvert.AddChild(gridRoot.gameObject, prefItem).GetComponent<HeroArchive_Item>();

		gridRoot.Reposition();
	}

	public void Clear()
	{
		for (int i = 0; i < items.Length; ++i)
			NGUITools.SetActive(items[i].gameObject, false);
	}

	public void AddEmpty(int index)
	{
		NGUITools.SetActive(items[index].gameObject, true);
		items[index].Clear_UI();
	}

	public void AddArchiveItem(int index, UserCardInfo info, HeroArchiveUI ui, bool isHave)
	{
		NGUITools.SetActive(items[index].gameObject, true);
		items[index].Set_Item(info, ui, isHave);
	}
}
