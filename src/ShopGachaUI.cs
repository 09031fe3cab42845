/*
 * Plays the reveal for a single hero draw, in normal play through SetUI or in a tutorial through
 * SetTutorialUI. Each entry point resets mIsSkip and starts an animation coroutine, which waits
 * 5.5 s and then starts the result coroutine unless a skip already has. mIsSkip is the shared
 * guard: Click_Skip and the wait both set it before starting a result coroutine, so the result
 * opens only once. The result coroutine opens CardDetailUI for the card, waits 1 s and closes this
 * UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopGachaUI : UIBase
{
	[SerializeField] GameObject goNormal;
	[SerializeField] GameObject goLuxury;

	[SerializeField] Animator animLuxury;
	[SerializeField] Animator animNormal;

	private UserCardInfo mResultCard;
	private bool mIsSkip;
	private bool mIsTutorial;
	private int mTutorialCardIndex;

	private Animator mCurrAnim;
	private Shop_Item mShopItem;
	private bool mIsSlotOverflow;

	public override void Open()
	{
		base.Open();

		// Both animation roots start hidden, so only the one picked later becomes visible.
		NGUITools.SetActive(goNormal, false);
		NGUITools.SetActive(goLuxury, false);
	}

	public void SetTutorialUI(int cardIndex)
	{
		mIsSkip = false;
		mIsTutorial = true;
		mTutorialCardIndex = cardIndex;
		MonoSingleton<UIManager>.Instance.Lock("Tutorial", false, 1.0f);
		StartCoroutine(WaitTutorailAnimationEnd(cardIndex));
	}

	IEnumerator WaitTutorailAnimationEnd(int cardIndex)
	{
		// The tutorial always plays the luxury animation, whatever the card's grade.
		mCurrAnim = animLuxury;
		NGUITools.SetActive(goLuxury, true);

		mCurrAnim.Play("Shop_Card", 0, 0f);
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_shop_get_hero);

		yield return new WaitForSeconds(5.5f);

		// If Click_Skip already ran, the result coroutine is already going, so this one stops.
		if (mIsSkip) yield break;
		mIsSkip = true;
		StartCoroutine(Update_TutorialResult_CR(cardIndex));
	}

	IEnumerator Update_TutorialResult_CR(int cardIndex)
	{
		CardInfo cardInfo = CardTable.GetCardInfo(cardIndex);
		if (cardInfo != null)
		{
			var uiMain = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
			var ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
			ui.SetHero(true, cardInfo, 1, uiMain.GetMenuUI.GetHeroManageBtnTransform, false);
			ui.SetReverse();
			ui.SetTutorial(cardInfo);
			// The wait happens only when the card is found; for an unknown card index the UI
			// closes at once.
			yield return new WaitForSeconds(1.0f);
		}
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ShopGachaUI, IsCloseDestroy);
	}

	public void SetUI(UserCardInfo card, int luxury, Shop_Item shopItem, bool isSlotOverflow)
	{
		mShopItem = shopItem;
		mIsSkip = false;
		mIsTutorial = false;
		
		// A null card closes the UI immediately and no animation runs.
		if (card == null)
		{
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ShopGachaUI, true);
			return;
		}

		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.EmployHero, TutorialType.EmployHero_Luxury, TutorialType.EmployHero_Luxury_Main))
		{
			// During the hero employ tutorials the UI is locked here, and Update_Result_CR
			// releases the same "Tutorial" lock under the same check.
			MonoSingleton<UIManager>.Instance.Lock("Tutorial", false, 1.0f);
		}

		mResultCard = card;
		StartCoroutine(WaitAnimationEnd(luxury));
		// Set after the coroutine starts, but only Update_Result_CR reads it, after its 1-second
		// wait, so the value is already in place.
		mIsSlotOverflow = isSlotOverflow;
	}

	IEnumerator WaitAnimationEnd(int luxury)
	{
		// A grade at or above the luxury threshold picks the luxury animation, e.g. with luxury 4,
		// grade 4 is luxury and grade 3 is normal.
		if (mResultCard.GetCardInfo.grade >= luxury)
		{
			mCurrAnim = animLuxury;
			NGUITools.SetActive(goLuxury, true);
		}
		else
		{
			mCurrAnim = animNormal;
			NGUITools.SetActive(goNormal, true);
		}

		mCurrAnim.Play("Shop_Card", 0, 0f);
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_shop_get_hero);

		yield return new WaitForSeconds(5.5f);

		if (mIsSkip) yield break;
		mIsSkip = true;
		StartCoroutine(Update_Result_CR());
	}

	IEnumerator Update_Result_CR()
	{
		var uiQuick =  MonoSingleton<UIManager>.Instance.GetUI(UI_ID.QuickMenuUI, false) as QuickMenuUI;
		var ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
		ui.SetHero(true, mResultCard, uiQuick.GetHeroTransform, false);
		ui.SetReverse();

		ui.SetRepurchase(mShopItem);
		yield return new WaitForSeconds(1.0f);

		if (mIsSlotOverflow)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Slot, 2.0f);
		}
		
		// In the employ tutorials this advances to the next step and releases the lock taken in
		// SetUI.
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.EmployHero, TutorialType.EmployHero_Luxury, TutorialType.EmployHero_Luxury_Main))
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TutorialUI);
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
			MonoSingleton<UIManager>.Instance.UnLock("Tutorial");
		}

		MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
		MonoSingleton<SoundManager>.Instance.StopSound(SoundID.eff_shop_get_hero);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ShopGachaUI, IsCloseDestroy);
	}

	/// <summary>
	/// Skip starts the result at once; the waiting coroutine then sees the flag and does not start
	/// the result coroutine again.
	/// </summary>
	public void Click_Skip()
	{
		if (mIsSkip == false)
		{
			mIsSkip = true;
			// Jumps the animation to normalized time 0.92, near its end, instead of restarting it.
			mCurrAnim.Play("Shop_Card", 0, 0.92f);
			if (mIsTutorial) StartCoroutine(Update_TutorialResult_CR(mTutorialCardIndex));
			else StartCoroutine(Update_Result_CR());

			MonoSingleton<SoundManager>.Instance.StopSound(SoundID.eff_shop_get_hero);
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_shop_get_hero_skip);
		}
	}

	public override void Event_ESC()
	{
		// Escape acts as a skip while the animation plays and as a normal close once it has been
		// skipped or has finished.
		if (mIsSkip) base.Event_ESC();
		else Click_Skip();
	}
}
