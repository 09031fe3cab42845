using UnityEngine;

/// <summary>
/// A hero of the book in detail: its picture, name, grade, army and base stats, with the way to
/// the hero's reviews.
/// </summary>
public class HeroBookDetailUI : UIBase
{
	[SerializeField] UITexture texHero = null;
	[SerializeField] UILabel lbName = null;
	[SerializeField] UISprite spStar = null;
	[SerializeField] UISprite spArmyType = null;
	[SerializeField] UILabel lbMaxLevel = null;

	CardInfo mCardInfo;

	public void SetUnit(CardInfo cardInfo)
	{
		mCardInfo = cardInfo;

		ImageManager.LoadHeroMiniImage(texHero, cardInfo.index);
		lbName.text = cardInfo.GetName;
		Utility.SetCardStar(spStar, cardInfo, 0);
		spArmyType.spriteName = Utility.GetArmyTypeName((ArmyType)cardInfo.army_index);
		lbMaxLevel.text = cardInfo.max_level.ToString();
	}

	public void Click_Review()
	{
		HeroBookReviewUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroBookReviewUI, UI_ID.HeroBookDetailUI) as HeroBookReviewUI;
		if (ui != null)
			ui.Set_Reviews(mCardInfo);
	}
}
