/*
 * Shows the outcome of an immediate-complete run: up to five numbered result rows, the gold earned
 * and the experience gained by each base-deck card. Set_Result lays out either one row or all
 * five, keyed by run number, then repositions the grid and scroll view one frame later.
 * Set_ExpGold fills the gold label, the double-gold marker and the card slots, and opens the
 * level-up popup when asked.
 */
using UnityEngine;

public class ImmediatelyCompleteUI : UIBase
{
	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private UIGrid grid;
	[SerializeField] private UISprite spFrame;
	[SerializeField] private UIGrid gridCardRoot;
	[SerializeField] private UILabel lbGold;

	[SerializeField] private GameObject goGold_x2;

	/// <summary>
	/// Both arrays include inactive children; Set_Result indexes rows 0 to 4, so at least five rows
	/// must exist.
	/// </summary>
	private ImmediatelyComplete_Result[] mResultList;
	private ImmediatelyComplete_Card[] mCardList;

	/// <summary>
	/// The single-result layout uses the shorter frame height.
	/// </summary>
	private readonly int MaX_HEIGHT = 428;
	private readonly int MiN_HEIGHT = 315;
	
	public override void Create()
	{
		base.Create();

		mResultList = grid.GetComponentsInChildren<ImmediatelyComplete_Result>(true);
		mCardList = gridCardRoot.GetComponentsInChildren<ImmediatelyComplete_Card>(true);
	}

	public void Set_Result(bool isOne, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<S_ImmediatelyCompleteResult>> resultData)
	{
		spFrame.height = isOne ? MiN_HEIGHT : MaX_HEIGHT;

		// This is the dictionary's enumerator; it is walked once, so the two branches must not
		// both read it.
		var results = resultData.GetEnumerator();

		// With one result only the first row is shown; an empty dictionary still shows that row,
		// labelled 1, with no items.
		if (isOne)
		{
			NGUITools.SetActive(mResultList[0].gameObject, true);
			
			if (results.MoveNext())
				mResultList[0].SetResult(results.Current.Key, results.Current.Value);
			else
				mResultList[0].Clear(1);

			for (int i = 1; i < 5; i++)
				NGUITools.SetActive(mResultList[i].gameObject, false);
		}
		else
		{
			// All five rows are shown and cleared with labels 1 to 5 first, so runs missing from
			// the dictionary stay as empty numbered rows.
			for (int j = 0; j < 5; j++)
			{
				NGUITools.SetActive(mResultList[j].gameObject, true);
				mResultList[j].Clear(j + 1);
			}
			while (results.MoveNext())
			{
				var run = results.Current.Key;
				// Keys are 1-based run numbers: key 3 fills mResultList[2].
				mResultList[run - 1].SetResult(run, results.Current.Value);
			}
		}
		StartCoroutine(UpdateScrollView());
	}

	private System.Collections.IEnumerator UpdateScrollView()
	{
		// Waits one frame so rows activated above take part in the grid layout.
		yield return null;

		grid.Reposition();
		scrollView.ResetPosition();
	}

	public void Set_ExpGold(int getGold, int getExp, bool isLevelUp, int[] prevLevel)
	{
		lbGold.text = Utility.InsertComma(getGold);
		NGUITools.SetActive(goGold_x2, TempValue.IsGold_x2);
		// The flag is cleared after use, so the x2 marker appears for this one result only.
		TempValue.IsGold_x2 = false;

		var baseDeck = MonoSingleton<UserInfo>.Instance.GetBaseDeck();

		for (int i = 0, length = baseDeck.Count; i < length; i++)
		{
			// A deck entry of 0 marks an empty slot and hides that card; prevLevel is indexed in
			// step with the deck.
			if (baseDeck[i] == 0)
				NGUITools.SetActive(mCardList[i].gameObject, false);
			else
			{
				NGUITools.SetActive(mCardList[i].gameObject, true);

				var userCardInfo = MonoSingleton<UserInfo>.Instance.GetCard(baseDeck[i], false);
				mCardList[i].Set_Card(userCardInfo, getExp, prevLevel[i]);
			}
		}
		if (isLevelUp)
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserLevelUpUI, UI_ID.None);

		gridCardRoot.Reposition();
	}
}
