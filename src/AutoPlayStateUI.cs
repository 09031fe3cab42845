using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The state of an auto-play chain as AutoPlayManager keeps it: runs played of the repeats set,
/// wins and losses, the gold and experience gained, each base-deck hero's level against the one
/// it began with, and the items found. It is opened during the chain (AutoPlayUI) and at its end,
/// just before AutoPlayUI's Destroy ends the manager, so everything is read when it opens.
/// </summary>
public class AutoPlayStateUI : UIBase
{
	[SerializeField] private UILabel lbAutoCount;
	[SerializeField] private UILabel lbWinCount;
	[SerializeField] private UILabel lbLoseCount;
	[SerializeField] private UILabel lbGold;
	[SerializeField] private UILabel lbExp;

	[SerializeField] private UIGrid gridCardRoot;
	[SerializeField] private AutoPlayState_Get_Set scGetSet;

	private AutoPlayState_Card[] mCardList;

	public override void Create()
	{
		base.Create();

		mCardList = gridCardRoot.GetComponentsInChildren<AutoPlayState_Card>(true);
		scGetSet.Create();
	}

	public override void Open()
	{
		base.Open();

		AutoPlayManager autoPlay = MonoSingleton<AutoPlayManager>.Instance;

		// Runs played over the repeats set, e.g. 3 of 10 shows "3/10".
		lbAutoCount.text = string.Format("{0}/{1}", autoPlay.MaxAutoCount - TempValue.AutoPlayCount, autoPlay.MaxAutoCount);
		lbWinCount.text = autoPlay.WinCount.ToString();
		lbLoseCount.text = autoPlay.LoseCount.ToString();
		lbGold.text = Utility.InsertComma(autoPlay.GetGold);
		lbExp.text = Utility.InsertComma(autoPlay.GetExp);

		// Deck slot i maps to card widget i; an id of 0 marks an empty slot and hides its widget.
		List<long> baseDeck = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
		for (int i = 0; i < baseDeck.Count; i++)
		{
			if (baseDeck[i] == 0)
			{
				NGUITools.SetActive(mCardList[i].gameObject, false);
				continue;
			}

			NGUITools.SetActive(mCardList[i].gameObject, true);
			mCardList[i].Set_Card(MonoSingleton<UserInfo>.Instance.GetCard(baseDeck[i], false));
		}
		gridCardRoot.Reposition();

		// Items past the set's slots are not shown.
		scGetSet.Clear();
		for (int i = 0; i < autoPlay.GetItemList.Count; i++)
		{
			scGetSet.AddGetItem(i, autoPlay.GetItemList[i]);
		}
	}
}
