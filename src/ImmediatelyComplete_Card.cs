/*
 * Fills one deck-card slot on the result screen with its thumbnail, stars, level, experience
 * gained and limit-break count. The level shows as one fixed label when it did not change, or as a
 * before-and-after pair when it did. Click_Card opens the card detail view for the card stored by
 * Set_Card.
 */
using UnityEngine;

public class ImmediatelyComplete_Card : MonoBehaviour
{
	[SerializeField] private UITexture texThumnail;
	[SerializeField] private UISprite spStar;
	[SerializeField] private UILabel lbLevel;
	[SerializeField] private UILabel lbAddExp;
	[SerializeField] private GameObject goLevelFix;
	[SerializeField] private UILabel lbFixLevel;
	[SerializeField] private GameObject goLevelChange;
	[SerializeField] private UILabel lbOriginalLevel;
	[SerializeField] private UILabel lbResultLevel;
	[SerializeField] private UILabel lbBreakLimit;

	/// <summary>
	/// Stored for Click_Card; it stays null until Set_Card has run.
	/// </summary>
	private UserCardInfo mUserCardInfo;
	
	public void Set_Card(UserCardInfo card, int getExp, int prevLevel)
	{
		mUserCardInfo = card;
		ImageManager.LoadHeroMiniImage(texThumnail, card.CardIndex);

		Utility.SetCardStar(spStar, card.GetCardInfo, 0);
		lbLevel.text = card.Level.ToString();
		lbAddExp.text = "+" + getExp;

		// With prevLevel 4 and a current level of 5, the pair shows the level message for 4 and
		// "5"; with equal levels only the fixed label is shown.
		if (card.Level != prevLevel)
		{
			NGUITools.SetActive(goLevelFix, false);
			NGUITools.SetActive(goLevelChange, true);

			lbOriginalLevel.text = MessageManager.GetMessage(MessageID.eNormal_Level, prevLevel);
			lbResultLevel.text = card.Level.ToString();
		}
		else
		{
			NGUITools.SetActive(goLevelFix, true);
			NGUITools.SetActive(goLevelChange, false);

			lbFixLevel.text = MessageManager.GetMessage(MessageID.eNormal_Level, prevLevel);
		}
		// The limit-break label is hidden when the count is 0.
		var isActive = card.BreakLimitCount > 0;
		NGUITools.SetActive(lbBreakLimit.gameObject, isActive);

		if (isActive)
			lbBreakLimit.text = card.BreakLimitCount.ToString();
	}

	public void Click_Card()
	{
		var cardDetailUi = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
		cardDetailUi.SetHero(true, mUserCardInfo, texThumnail.transform, true);
	}
}
