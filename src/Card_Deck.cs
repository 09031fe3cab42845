/*
 * Renders a hero card tile: frame, portrait, army type, stars and level, plus optional name,
 * experience bar, leader marker and break-limit count. Three SetCard overloads fill it from a
 * unique index (the player's or another user's card), from a card instance, or from static card
 * data plus a level. Optional widgets are touched only when assigned. Clicking a small tile opens
 * the card detail view for the stored card.
 */
using UnityEngine;

public class Card_Deck : MonoBehaviour
{
	[SerializeField]
	private UISprite spFrame;

	[SerializeField]
	private UITexture texPortrait;

	[SerializeField]
	private UISprite spArmyType;

	[SerializeField]
	private UISprite spStar;

	[SerializeField]
	private UILabel lbLevel;

	[SerializeField]
	private UIProgressBar barExp;

	[SerializeField]
	private UILabel lbExp;

	[SerializeField]
	private GameObject goLearder;

	[SerializeField]
	private UILabel lbName;

	[SerializeField]
	private UILabel lbBreakLimitCount;

	private UserCardInfo mUnit;

	private bool mIsBig;

	/// <summary>
	/// Returns false for an index of 0 or below, or when the lookup finds no card; isMyHero chooses
	/// between the player's cards and the other user's.
	/// </summary>
	public bool SetCard(long cardUqIndex, bool big, bool isMyHero = true)
	{
		if (cardUqIndex <= 0L)
		{
			return false;
		}
		this.mUnit = ((!isMyHero) ? MonoSingleton<OtherUserInfo>.Instance.GetCard(cardUqIndex) : MonoSingleton<UserInfo>.Instance.GetCard(cardUqIndex, false));
		if (this.mUnit == null)
		{
			return false;
		}
		this.mIsBig = big;
		this.spFrame.spriteName = this.GetFrameName(this.mUnit.GetCardInfo);
		ImageManager.LoadImage(this.texPortrait, ImageManager.ImageType.Hero_BG, this.mUnit.GetCardInfo.image_name, null, null);
		this.spArmyType.spriteName = Utility.GetArmyTypeName((ArmyType)this.mUnit.GetCardInfo.army_index);
		// Star style 1 is used for big tiles and 2 for small ones.
		Utility.SetCardStar(this.spStar, this.mUnit.GetCardInfo, (!big) ? 2 : 1, null);
		this.lbLevel.text = this.mUnit.Level.ToString();
		if (this.lbName != null)
		{
			this.lbName.text = MessageManager.GetMessage(this.mUnit.GetCardInfo.name_id);
		}
		if (this.barExp != null && this.lbExp != null)
		{
			// The experience rate is a fraction: 0.456 fills the bar to 45.6% and reads "46%".
			float expRate = CardLevelTable.GetCurrExp(this.mUnit.GetCardInfo.grade, this.mUnit.Level, this.mUnit.GetCardInfo.max_level, this.mUnit.AccumExp);
			this.barExp.value = expRate;
			this.lbExp.text = string.Format("{0:0}%", expRate * 100f);
		}
		if (this.goLearder != null)
		{
			NGUITools.SetActive(this.goLearder, true);
			// The leader marker is always shown. It sits higher (y -25 instead of -45) when a
			// break-limit count is displayed, and its position then passes through UIInvert.
			Vector2 leaderPos = (this.mUnit.BreakLimitCount <= 0) ? new Vector3(-42f, -45f, 0f) : new Vector3(-42f, -25f, 0f);
			leaderPos = UIInvert.InvertVector3(leaderPos);
			this.goLearder.transform.localPosition = leaderPos;
		}
		if (this.lbBreakLimitCount != null)
		{
			NGUITools.SetActive(this.lbBreakLimitCount.gameObject, this.mUnit.BreakLimitCount > 0);
			this.lbBreakLimitCount.text = this.mUnit.BreakLimitCount.ToString();
		}
		return true;
	}

	public void SetCard(UserCardInfo userCard, bool big)
	{
		this.mUnit = userCard;
		this.mIsBig = big;
		this.spFrame.spriteName = this.GetFrameName(this.mUnit.GetCardInfo);
		if (this.lbName != null)
		{
			this.lbName.text = MessageManager.GetMessage(this.mUnit.GetCardInfo.name_id);
		}
		ImageManager.LoadImage(this.texPortrait, ImageManager.ImageType.Hero_BG, this.mUnit.GetCardInfo.image_name, null, null);
		this.spArmyType.spriteName = Utility.GetArmyTypeName((ArmyType)this.mUnit.GetCardInfo.army_index);
		Utility.SetCardStar(this.spStar, this.mUnit.GetCardInfo, (!big) ? 2 : 1, null);
		this.lbLevel.text = this.mUnit.Level.ToString();
		if (this.lbBreakLimitCount != null)
		{
			NGUITools.SetActive(this.lbBreakLimitCount.gameObject, this.mUnit.BreakLimitCount > 0);
			this.lbBreakLimitCount.text = this.mUnit.BreakLimitCount.ToString();
		}
	}

	/// <summary>
	/// Uses static data only: the stored card is left as it was, and the break-limit label is
	/// always hidden.
	/// </summary>
	public void SetCard(CardInfo info, int level, bool big)
	{
		this.mIsBig = big;
		this.spFrame.spriteName = this.GetFrameName(info);
		ImageManager.LoadImage(this.texPortrait, ImageManager.ImageType.Hero_BG, info.image_name, null, null);
		if (this.lbName != null)
		{
			this.lbName.text = MessageManager.GetMessage(info.name_id);
		}
		this.spArmyType.spriteName = Utility.GetArmyTypeName((ArmyType)info.army_index);
		Utility.SetCardStar(this.spStar, info, (!big) ? 2 : 1, null);
		this.lbLevel.text = level.ToString();
		if (this.lbBreakLimitCount != null)
		{
			NGUITools.SetActive(this.lbBreakLimitCount.gameObject, false);
		}
	}

	/// <summary>
	/// The frame sprite comes from the birth grade's frame entry and the card property.
	/// </summary>
	private string GetFrameName(CardProperty type, int birth_grade)
	{
		return CardFrameTable.Instance.GetCardFrameInfo(birth_grade).GetFront(type);
	}

	private string GetFrameName(CardInfo info)
	{
		return this.GetFrameName(info.property, info.birth_grade);
	}

	public void Click_Card()
	{
		// Only small tiles react, and not while either equipment-upgrade tutorial is playing.
		if (!this.mIsBig)
		{
			if (MonoSingleton<TutorialManager>.Instance.IsPlaying(new TutorialType[]
			{
				TutorialType.UpgradeEquip,
				TutorialType.UpgradeEquip_Main
			}))
			{
				return;
			}
			CardDetailUI cardDetailUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
			cardDetailUI.SetHero(false, this.mUnit, base.transform, true);
		}
	}
}
