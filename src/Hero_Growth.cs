/*
 * Drives the hero growth screen: while the main card chosen in HeroUI is below its max level it is
 * enchanted with up to 120 material cards, and once at max level it is upgraded with three.
 * Hero_Growth owns the material list and its paged slot display, and forwards each add or remove
 * to the active panel (Hero_Growth_Enchant or Hero_Growth_Upgrade), which keeps its own totals in
 * step. Create must run before anything else, and Set_UI runs it lazily. Server replies come back
 * through the Res_ methods, which lock the UI, play the result effect and, after one second,
 * remove the consumed cards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Hero_Growth : MonoBehaviour
{
	[SerializeField]
	private Hero_Growth_Enchant	scEnchant;
	[SerializeField]
	private Hero_Growth_Upgrade	scUpgrade;
	[SerializeField]
	private Card_Deck		mainCard;
	[SerializeField]
	private GameObject		goEmpty;
	[SerializeField]
	private GameObject 		goSubParent;
	[SerializeField]
	private UIButton		btnUpgrade;
	[SerializeField]
	private UIButton		btnEnchant;
	[SerializeField]
	private UIButton		btnPrev;
	[SerializeField]
	private UILabel		lbPage;
	[SerializeField]
	private UIButton		btnNext;
	[SerializeField]
	private GameObject		goResult;
	[SerializeField]
	private Result_Enchant	scEnchantResult;
	[SerializeField]
	private Result_Upgrade	scUpgradeResult;
	[SerializeField]
	private GameObject		goEnchantEffect;
	[SerializeField]
	private GameObject		goUpgradeEffect;
	[SerializeField]
	private GameObject		goEffectBG;
	[SerializeField]
	private SwitchAnimation	animEffect;

	/// <summary>
	/// Slot widgets under goSubParent in child order; the array length is the page size, and the
	/// first three slots stay visible in upgrade mode.
	/// </summary>
	private Card_Slot_Item[] 	mSubHeroUI;
	/// <summary>
	/// Chosen materials in selection order; both request packets are built from this list.
	/// </summary>
	private List<UserCardInfo> 	mSubHeroList = new List<UserCardInfo>();

	/// <summary>
	/// True while the main card is below max level or no main card is set; it chooses which panel
	/// is shown and which material cap applies.
	/// </summary>
	private bool			mIsEnchantMode = true;
	/// <summary>
	/// Zero-based page of the material slots, clamped by UpdateSubPage.
	/// </summary>
	private int			mSubPage;
	/// <summary>
	/// The main card's CardIndex, captured just before an upgrade request and handed to the upgrade
	/// result view.
	/// </summary>
	private int			mSaveCardIndex = 1;
	/// <summary>
	/// Set when a result effect starts and cleared only in End_CloseEffect.
	/// </summary>
	private bool 			mIsPlaying;
	private HeroUI		mHeroUI;
	private bool 			mIsInit;
	/// <summary>
	/// Material caps checked in Set_SubCard; the upgrade cap matches the three slots that
	/// Show3SubHero leaves visible.
	/// </summary>
	private readonly int	MAX_ENCHANT_SUB_COUNT = 120;
	private readonly int	MAX_UPGRADE_SUB_COUNT = 3;

	public List<UserCardInfo>	GetSubCardList	{ get { return mSubHeroList; } }
	public bool 				IsPlaying		{ get { return mIsPlaying; } }
	public bool				IsEnchangeMode	{ get { return mIsEnchantMode; } }

	/// <summary>
	/// Caches HeroUI and the slot widgets and hands this instance to both panels; the other methods
	/// dereference mHeroUI and mSubHeroUI, so this must run first.
	/// </summary>
	private void Create()
	{
		mIsInit = true;
		mHeroUI 	= MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
		mSubHeroUI  = goSubParent.GetComponentsInChildren<Card_Slot_Item>(true);

		scEnchant.Create(this);
		scUpgrade.Create(this);
		scEnchantResult.Create();
		scUpgradeResult.Create();
	}

	/// <summary>
	/// Rebuilds the whole screen from mHeroUI.MainCard and empties the material list every time;
	/// Release_MainCard, Return_MainCard and Res_Sell_Card call it.
	/// </summary>
	public void Set_UI()
	{
		if (mIsInit == false){
			Create();
		}

		btnUpgrade.isEnabled = false;
		btnEnchant.isEnabled = false;

		Init_MainHero();
		Init_SubHero();
		Init_Effect();
	}
	//==================================================================
	//
	//	Initialize
	//
	//==================================================================
	private void Init_MainHero()
	{
		// A card at max level with no upgrade_result_index can be neither enchanted nor upgraded,
		// so it is dropped as the main card and the empty state is shown.
		if (mHeroUI.MainCard != null	&&
		    mHeroUI.MainCard.Level >= mHeroUI.MainCard.GetCardInfo.max_level &&
		    mHeroUI.MainCard.GetCardInfo.upgrade_result_index == 0)
		{
			mHeroUI.MainCard = null;
		}

		if (mHeroUI.MainCard != null){
			// Passing true skips the tutorial sort and tutorial step inside Set_MainCard.
			Set_MainCard(true);
		}
		else {
			Init_DetailInfo();
			NGUITools.SetActive(mainCard.gameObject, false);
			NGUITools.SetActive(goEmpty, true);

			mHeroUI.GetSlot.SlotType_Growth();
		}
	}

	private void Init_SubHero()
	{
		mSubHeroList.Clear();

		for (int i = 0, length = mSubHeroUI.Length; i < length; ++i){
			mSubHeroUI[i].Clear_UI();
		}

		UpdateSubPage();
	}

	private void Init_Effect()
	{
		NGUITools.SetActive(goEnchantEffect, false);
		NGUITools.SetActive(goUpgradeEffect, false);
		NGUITools.SetActive(goEffectBG, false);
		NGUITools.SetActive(goResult, false);
	}
	//==================================================================
	//
	//	UI Function
	//
	//==================================================================
	private void Init_DetailInfo()
	{
		// Empty-state panel: enchant mode with cleared values and all slots visible.
		mIsEnchantMode = true;
		NGUITools.SetActive(scEnchant.gameObject, true);
		NGUITools.SetActive(scUpgrade.gameObject, false);
		scEnchant.Clear_UI();

		ShowAllSubHero();
	}

	private void ShowAllSubHero()
	{
		// Slots 0 to 2 are never hidden, so only indices from 3 on are toggled.
		for (int i = 3, count = mSubHeroUI.Length; i < count; ++i){
			NGUITools.SetActive(mSubHeroUI[i].gameObject, true);
		}
	}

	private void Show3SubHero()
	{
		for (int i = 3; i < mSubHeroUI.Length; ++i){
			NGUITools.SetActive(mSubHeroUI[i].gameObject, false);
		}
	}

	/// <summary>
	/// The mode follows the card's level: below max_level it enchants with all slots shown; at max
	/// level it upgrades with only the first three slots.
	/// </summary>
	public void Set_MainCard(bool isReturn = false)
	{
		UserCardInfo main = mHeroUI.MainCard;
		mainCard.SetCard(main.UniqueIndex, false, true);
		NGUITools.SetActive(mainCard.gameObject, true);
		NGUITools.SetActive(goEmpty, false);

		mIsEnchantMode = (main.Level < main.GetCardInfo.max_level);
		NGUITools.SetActive(scEnchant.gameObject, mIsEnchantMode);
		NGUITools.SetActive(scUpgrade.gameObject, !mIsEnchantMode);

		if (mIsEnchantMode){
			scEnchant.Set_MainCard(main);

			ShowAllSubHero();

			// During the UpgradeHero tutorial, a fresh selection forces ascending sort and the
			// default filter, saves them, and then advances the tutorial.
			if (!isReturn && MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero))
			{
				SortFilter.HeroSortFilterData sortFilterData = mHeroUI.GetSlot.GetSortFilterData;
				sortFilterData.SetAscending( sortFilterData.SelectType, true);
				sortFilterData.SetDefaultFilter();
				sortFilterData.SaveHeroSortFilterData();

				MonoSingleton<TutorialManager>.Instance.NextTutorial();
			}
		}
		else {
			Show3SubHero();
			scUpgrade.Set_MainCard(main);
		}
		
		// Switches the slot list to the current mode's material view and resets its position.
		SetMatSlotType( true);
	}

	/// <summary>
	/// Does nothing without a main card; Res_Lock calls it with false so the list keeps its
	/// position after a lock change.
	/// </summary>
	private void SetMatSlotType( bool isResetPosition)
	{
		UserCardInfo main = mHeroUI.MainCard;

		if( main == null)
		{
			return;
		}

		if( mIsEnchantMode == true)
		{
			mHeroUI.GetSlot.SlotType_Enchant( main, isResetPosition);
		}
		else
		{
			mHeroUI.GetSlot.SlotType_Upgrade( main, isResetPosition);
		}
	}

	public void Set_SubCard( UserCardInfo sub)
	{
		// Example: in upgrade mode with three materials already chosen, a fourth shows
		// eMaterialFull and is not added.
		int maxcount = (mIsEnchantMode) ? MAX_ENCHANT_SUB_COUNT : MAX_UPGRADE_SUB_COUNT;

		if (mSubHeroList.Count >= maxcount) {
			MonoSingleton<UIManager>.Instance.ShowNotice (MessageID.eMaterialFull, 2f);
			return;
		}

		// The enchant panel may refuse (no main card, or the preview already at max level), and
		// then nothing is added; the upgrade panel always accepts.
		if (mIsEnchantMode) {
			if (scEnchant.Set_SubCard(sub) == false) {
				return;
			}
		} else {
			scUpgrade.Set_SubCard(sub);
		}

		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero)){
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}

		// The card is added only after the panel accepted it; the view then jumps to the last page
		// and the card is hidden in the slot list.
		mSubHeroList.Add(sub);
		UpdateSubHeroUI(true);
		
		mHeroUI.GetSlot.Show_Card(sub, false);
	}

	public void Release_MainCard()
	{
		mHeroUI.MainCard = null;
		Set_UI();
	}

	public void Release_SubCard(UserCardInfo uci, bool isDelete)
	{
		Release_SubCard(uci.UniqueIndex, isDelete);
	}

	public void Release_SubCard(long uid, bool isDelete)
	{
		Release_SubCard(new long[]{uid}, isDelete);
	}

	/// <summary>
	/// Walks the list in place: i advances only when nothing was removed, because RemoveAt shifts
	/// the next item into slot i. Each removed card is also subtracted from the active panel's
	/// totals. isDelete true means the card no longer exists, so it is not shown again in the slot
	/// list.
	/// </summary>
	public void Release_SubCard(ICollection<long> uids, bool isDelete)
	{
		for(int i = 0; i < mSubHeroList.Count; )
		{
			UserCardInfo ci = mSubHeroList[i];
			long uid = ci.UniqueIndex;
			bool isReleased = uids.Contains(uid);

			if (isReleased)
			{
				if (mIsEnchantMode){
					scEnchant.Release_SubCard(ci);
				} else {
					scUpgrade.Release_SubCard(ci);
				}

				if( isDelete == false)
				{
					mHeroUI.GetSlot.Show_Card(ci, true);
				}

				mSubHeroList.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}

		// UpdateSubHeroUI pulls the page back if it now starts past the end, and UpdateSubPage
		// then refreshes the buttons and the label.
		UpdateSubHeroUI();
		UpdateSubPage();
	}
	//==================================================================
	//
	//	SubHero Set
	//
	//==================================================================
	private void UpdateSubHeroUI(bool isAdd = false)
	{
		// Fills the slots for the current page; after an add, or when the page starts past the
		// last item, it first jumps to the last page. Example: with 10 slots and 23 materials,
		// maxIndex 22 gives page 2 and start 20, so slots 0 to 2 show items 20 to 22 and the rest
		// are cleared. An empty list gives -1 / 10, which is 0 in C#, so page 0.
		int uiSlotCount = mSubHeroUI.Length;

		int startIndex = mSubPage * uiSlotCount;
		int maxIndex = mSubHeroList.Count - 1;

		if (isAdd || maxIndex < startIndex) {
			UpdateSubPage(maxIndex / uiSlotCount);
			startIndex = mSubPage * uiSlotCount;
		}

		for (int i = 0; i < uiSlotCount; ++i) {
			int index = i + startIndex;
			if (index <= maxIndex){
				mSubHeroUI[i].Set_Hero(mSubHeroList[index], false, true);
				mSubHeroUI[i].SetCallUI = mHeroUI.gameObject;
			} else {
				mSubHeroUI[i].Clear_UI();
			}
		}
	}

	private void UpdateSubPage(int page)
	{
		mSubPage = page;
		UpdateSubPage();
	}

	private void UpdateSubPage()
	{
		// Clamps the page to the last one and updates the buttons and the label. Example: 10 slots
		// and 23 items give maxPage 2 and the label 3/3 on the last page; an empty list gives
		// maxIndex -1, maxPage 0 and the label 1/1.
		int countPerPage = mSubHeroUI.Length;
		int maxIndex = mSubHeroList.Count - 1;
		int maxPage = maxIndex / countPerPage;

		if (mSubPage > maxPage) {
			mSubPage = maxPage;
		}

		btnPrev.isEnabled = mSubPage > 0;
		btnNext.isEnabled = mSubPage < maxPage;

		lbPage.text = string.Format("{0}/{1}", mSubPage + 1, maxPage + 1);
	}
	//==================================================================
	//
	//	Res_
	//
	//==================================================================
	public void Res_Synthesis_Card(int exp, int level)
	{
		// Called by the enchant panel on a successful synthesis reply. The HeroSynthesis lock is
		// released in End_Enchant_Effect, and mIsPlaying stays set until End_CloseEffect.
		mIsPlaying = true;
		MonoSingleton<UIManager>.Instance.Lock("HeroSynthesis");

		NGUITools.SetActive(goResult, true);
		scEnchantResult.SetUI(mHeroUI.MainCard, level, exp);
		NGUITools.SetActive(scEnchantResult.gameObject, true);
		NGUITools.SetActive(scUpgradeResult.gameObject, false);
		NGUITools.SetActive(goEffectBG, true);
		NGUITools.SetActive(goEnchantEffect, true);

		StartCoroutine(Wait_Encahnt_Effect(exp, level));
	}

	private IEnumerator Wait_Encahnt_Effect(int exp, int level)
	{
		// The main card takes the server's exp and level at once, before the delay, and the
		// achievement check runs only if the level rose.
		animEffect.Play("Enchant");
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_hero_syn);

		mHeroUI.MainCard.AccumExp = exp;
		int prevLev = mHeroUI.MainCard.Level;
		mHeroUI.MainCard.RefreshLevel(level);

		if (prevLev < level){
			MonoSingleton<AchManager>.Instance.Check_HaveHero(false);
		}

		yield return new WaitForSeconds (1.0f);

		// After one second the consumed materials leave the inventory and the slot list;
		// mSubHeroList itself is not emptied here, because Init_SubHero does that once Set_UI
		// runs.
		for (int i = 0; i < mSubHeroList.Count; ++i){
			MonoSingleton<UserInfo>.Instance.RemoveCard(mSubHeroList[i]);
			mHeroUI.GetSlot.Remove_Card(mSubHeroList[i].UniqueIndex);
		}

		UpdateSubPage();
		mHeroUI.GetSlot.Set_HaveCount();
	}

	private void End_Enchant_Effect()
	{
		// Releases the lock taken in Res_Synthesis_Card and, during the UpgradeHero tutorial,
		// reopens the tutorial UI and advances it.
		MonoSingleton<UIManager>.Instance.UnLock("HeroSynthesis");

		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero))
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TutorialUI);

			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}
	}

	public void Req_Upgrade_Card_Grade()
	{
		// Delays the player's own chat broadcasts while the upgrade is pending; the delay is
		// lifted on a failed reply here, or in End_CloseEffect after a shown result.
		MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = true;

		// Taken from before the request and later handed to scUpgradeResult.SetUI.
		mSaveCardIndex = mHeroUI.MainCard.CardIndex;

		UpgradeCardPacket packet = new UpgradeCardPacket(mHeroUI.MainCard, mSubHeroList);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet p) => {
			UpgradeCardPacket res = new UpgradeCardPacket(p);

			// Success needs both ErrorCode.Success and Status 0; any other reply only lifts the
			// broadcast delay and shows nothing.
			if (res.ErrorCode == ErrorCode.Success && res.Status == 0 )
				Res_Upgrade_Card_Grade();
			else
				MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
		});
	}

	private void Res_Upgrade_Card_Grade()
	{
		mIsPlaying = true;
		// Locked under HeroUpgrade until End_Upgrade_Effect; the materials are removed after one
		// second, as on the enchant path.
		MonoSingleton<UIManager>.Instance.Lock("HeroUpgrade");

		NGUITools.SetActive(goResult, true);
		scUpgradeResult.SetUI(mHeroUI.MainCard, mSaveCardIndex);
		NGUITools.SetActive(scEnchantResult.gameObject, false);
		NGUITools.SetActive(scUpgradeResult.gameObject, true);
		NGUITools.SetActive(goEffectBG, true);
		NGUITools.SetActive(goUpgradeEffect, true);

		StartCoroutine(Wait_Upgrade_Effect());
	}

	private IEnumerator Wait_Upgrade_Effect()
	{
		animEffect.Play("UpGrade");
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_hero_upgrade);

		yield return new WaitForSeconds (1.0f);

		for (int i = 0; i < mSubHeroList.Count; ++i) {
			MonoSingleton<UserInfo>.Instance.RemoveCard(mSubHeroList[i]);
			mHeroUI.GetSlot.Remove_Card(mSubHeroList[i].UniqueIndex);
		}

		mHeroUI.GetSlot.Set_HaveCount();
	}

	private void End_Upgrade_Effect()
	{
		MonoSingleton<UIManager>.Instance.UnLock("HeroUpgrade");
	}

	private void ChangeCurrCard()
	{
		// Redraws the main card widget from the unique index of mHeroUI.MainCard.
		mainCard.SetCard(mHeroUI.MainCard.UniqueIndex, false, true);
	}
	//==================================================================
	//
	//	Button
	//
	//==================================================================
	public void Return_MainCard()
	{
		// Plays the closing animation and rebuilds the screen with Set_UI, which empties the
		// material list and picks the mode again from the main card's new level.
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero)){
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI);
		}

		animEffect.Play("Enchant_Finish");
		Set_UI();
	}

	private void End_CloseEffect()
	{
		// Ends the playing state and lifts the chat broadcast delay set by Req_Upgrade_Card_Grade.
		mIsPlaying = false;
		MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;

		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero))
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TutorialUI);

			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}
	}

	public void OnClickPrev()
	{
		// UpdateSubPage enables Prev and Next only when a page exists in that direction;
		// UpdateSubHeroUI redraws the slots before the buttons and label refresh.
		--mSubPage;
		UpdateSubHeroUI();
		UpdateSubPage();
	}

	public void OnClickNext()
	{
		++mSubPage;
		UpdateSubHeroUI();
		UpdateSubPage();
	}

	public void Res_Sell_Card(bool isIncludeMainCard, ICollection<long> uids) 
	{
		// Selling the main card resets everything; otherwise only the sold materials leave the
		// list, with isDelete true so they are not shown again.
		if( isIncludeMainCard == true)
		{
			Set_UI ();
		}
		else 
		{
			Release_SubCard( uids, true);
		}
	}

	#region Changed UI

	public void Res_Set_Representative_Card(UserCardInfo userCardInfo)
	{
		// A card made representative stops being a material and goes back to the slot list.
		if (userCardInfo != null && mSubHeroList.Contains(userCardInfo))
		{
			Release_SubCard(userCardInfo, false);
		}
	}

	public void Res_Lock(UserCardInfo userCardInfo)
	{
		// A locked card is dropped from the materials, and the slot list is then refreshed without
		// resetting its position.
		if (userCardInfo != null && mSubHeroList.Contains(userCardInfo))
		{
			Release_SubCard(userCardInfo, false);
		}

		SetMatSlotType( false);
	}

	public void Res_Archive(long uid) 
	{
		// An archived card leaves the materials as deleted, so it is not shown again.
		UserCardInfo userCardInfo = mSubHeroList.Find(x => x.UniqueIndex == uid);
		if(userCardInfo != null){
			Release_SubCard(userCardInfo, true);
		}
	}

	#endregion
}
