using UnityEngine;

/// <summary>
/// One row of the hero archive's recycled list: five cells, each a hero or an empty slot.
/// </summary>
public class HeroArchive_ItemSet : MonoBehaviour
{
	[SerializeField] HeroArchive_Item[] items = null;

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
