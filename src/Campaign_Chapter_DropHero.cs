/*
 * Shows one hero that a chapter's boss can drop, and opens that hero's detail screen when tapped.
 */
using UnityEngine;

public class Campaign_Chapter_DropHero : MonoBehaviour
{

#region Inspector

	[SerializeField] UITexture texHeroIcon;
	[SerializeField] UISprite spStar;

#endregion Inspector

	UserCardInfo mUserCardInfo;

	public bool SetDropHero(int cardIndex)
	{
		CardInfo cardInfo = CardTable.GetCardInfo(cardIndex);

		if(cardInfo == null)
			return false;
		
		ImageManager.LoadImage(texHeroIcon, ImageManager.ImageType.Hero_Mini, cardInfo.image_name);
		Utility.SetCardStar(spStar, cardInfo, 0);

		// A new UserCardInfo is built from the card table entry, so the detail screen has a card
		// record to display.
		mUserCardInfo = new UserCardInfo();
		mUserCardInfo.SetInfo(cardInfo.index, 1, cardInfo.stat[0], cardInfo.skill_data);

		return true;
	}

	public void OnClick_ShowInfo()
	{
		// Taps before any successful SetDropHero are ignored.
		if(mUserCardInfo == null)
			return;

		CardDetailUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
		ui.SetHero(true, mUserCardInfo, transform, true);
	}
}
