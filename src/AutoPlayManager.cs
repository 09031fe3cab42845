using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Totals of an auto-play chain (repeated campaign or dungeon runs): wins, losses, gold, exp, the
/// items found, and the deck's card levels when it began. AutoPlayUI's Destroy ends the chain.
/// </summary>
public class AutoPlayManager : MonoSingleton<AutoPlayManager>
{
	[System.NonSerialized] public int MaxAutoCount = 0;
	[System.NonSerialized] public int WinCount = 0;
	[System.NonSerialized] public int LoseCount = 0;
	[System.NonSerialized] public int GetGold = 0;
	[System.NonSerialized] public int GetExp = 0;

	private List<EventData> mGetItemList = new List<EventData>();
	private Dictionary<long, int> mSaveCardLevel = new Dictionary<long, int>();

	public List<EventData> GetItemList { get { return mGetItemList; } }

	public void AddGetItem(EventData data)
	{
		mGetItemList.Add(data);
	}

	/// <summary>
	/// Keeps the level of every card of the base deck, keyed by its unique index.
	/// </summary>
	public void SaveCardLevel()
	{
		mSaveCardLevel.Clear();
		List<long> deck = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
		for (int i = 0; i < deck.Count; i++)
		{
			if (deck[i] == 0)
				continue;
			UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(deck[i]);
			if (card != null)
				mSaveCardLevel[deck[i]] = card.Level;
		}
	}

	/// <summary>
	/// Level saved for the card; a card not saved gives its level of now.
	/// </summary>
	public int GetSaveCardLevel(long uniqueIndex)
	{
		int level;
		if (mSaveCardLevel.TryGetValue(uniqueIndex, out level))
			return level;
		UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(uniqueIndex);
		return (card != null) ? card.Level : 0;
	}
}
