using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The summary of an auto-play chain, shown when it ends or on AutoPlayUI's state button: its wins
/// and losses, the gold and exp gained, each hero of the base deck with its level change since the
/// chain began, and the items found.
/// </summary>
public class AutoPlayStateUI : UIBase
{
	[SerializeField]
	private UILabel lbWinCount = null;
	[SerializeField]
	private UILabel lbLoseCount = null;
	[SerializeField]
	private UILabel lbGold = null;
	[SerializeField]
	private UILabel lbExp = null;

	[SerializeField]
	private AutoPlayState_Card[] scCards = null;
	[SerializeField]
	private AutoPlayState_Get_Set scGetItems = null;

	public override void Create()
	{
		base.Create();
		scGetItems.Create();
	}

	public override void Open()
	{
		base.Open();

		AutoPlayManager autoPlay = MonoSingleton<AutoPlayManager>.Instance;
		lbWinCount.text = autoPlay.WinCount.ToString();
		lbLoseCount.text = autoPlay.LoseCount.ToString();
		lbGold.text = Utility.InsertComma(autoPlay.GetGold);
		lbExp.text = Utility.InsertComma(autoPlay.GetExp);

		// 덱 영웅
		List<long> deck = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
		for (int i = 0; i < scCards.Length; ++i)
		{
			UserCardInfo card = (i < deck.Count) ? MonoSingleton<UserInfo>.Instance.GetCard(deck[i]) : null;
			NGUITools.SetActive(scCards[i].gameObject, card != null);
			if (card != null)
				scCards[i].Set_Card(card);
		}

		// 획득 아이템
		scGetItems.Clear();
		List<EventData> items = autoPlay.GetItemList;
		for (int i = 0; i < items.Count; ++i)
		{
			scGetItems.AddGetItem(i, items[i]);
		}
	}
}
