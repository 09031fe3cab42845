/*
 * Plays the reveal for a single equipment draw. SetUI stores the drawn equipment and repurchase
 * options. When equip is null it closes this UI at once; otherwise it starts WaitAnimationEnd,
 * which picks the chest by rarity, skins it by grade, plays a sound, waits 2.25 s and then starts
 * Update_Result_CR. That coroutine fills the result view and waits 1 s. It then sets mIsSkip so
 * escape can close this UI, shows the repurchase panel, clears ChattingManager's
 * IsDelayMyBroadCast, stops the sound and closes ShopGachaUI.
 */
using UnityEngine;
using System.Collections;

public class ShopGachaEquipmentUI : UIBase
{
	private const string TEX_STAR_TOP_SILVER = "img_equipbox04_1";
	private const string TEX_STAR_BOT_SILVER = "img_equipbox04_2";
	private const string TEX_STAR_TOP_GOLD = "img_equipbox05_1";
	private const string TEX_STAR_BOT_GOLD = "img_equipbox05_2";

	[System.Serializable]
	class EquipItem
	{
		public GameObject go;
		public Animator anim;
		public UITexture texChestBot;
		public UITexture texChestTop;
	}

	[SerializeField] EquipItem eqNormal;
	[SerializeField] EquipItem eqLuxury;

	[SerializeField] GameObject goNotice;

	// UI
	[SerializeField] UISprite spFrame;
	[SerializeField] UISprite spStar;
	[SerializeField] UITexture texEquipHeroIcon;
	[SerializeField] UILabel lbName;

	[SerializeField] Shop_EquipRepurchase scRepurchase;

	private S_EquipInfo mResultEquip;
	/// <summary>
	/// Stays false until the result has been shown for 1 second; Event_ESC ignores escape until
	/// then.
	/// </summary>
	private bool mIsSkip;

	private EquipItem mCurrEquip;
	private Shop_Item mShopItem;
	private bool mIsRepurchase;
	
	public void SetUI(S_EquipInfo equip, Shop_Item shopItem, bool isRepurchase = true)
	{
		mIsRepurchase = isRepurchase;
		mShopItem = shopItem;
		mIsSkip = false;
		
		if (equip == null)
		{
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ShopGachaEquipmentUI, true);
			return;
		}

		mResultEquip = equip;
		StartCoroutine(WaitAnimationEnd());
	}

	IEnumerator WaitAnimationEnd()
	{
		// 레어일때 : 3 이상
		bool isRare = mResultEquip.equipInfo.rarity >= 3;
		// Rarity 3 or higher uses the luxury chest, e.g. rarity 2 gets the normal one.
		mCurrEquip = isRare ? eqLuxury : eqNormal;
		
		// 골드
		bool isGold = mResultEquip.equipInfo.grade >= 4;
		ImageManager.LoadImage(mCurrEquip.texChestTop, ImageManager.ImageType.ShopIcon, isGold ? TEX_STAR_TOP_GOLD : TEX_STAR_TOP_SILVER);
		ImageManager.LoadImage(mCurrEquip.texChestBot, ImageManager.ImageType.ShopIcon, isGold ? TEX_STAR_BOT_GOLD : TEX_STAR_BOT_SILVER);
		
		NGUITools.SetActive(mCurrEquip.go, true);
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_shop_get_hero);

		yield return new WaitForSeconds(2.25f);

		StartCoroutine(Update_Result_CR());
	}

	IEnumerator Update_Result_CR()
	{
		SetEquip();
		NGUITools.SetActive(goNotice, true);

		yield return new WaitForSeconds(1.0f);

		mIsSkip = true;
		SetRepurchase(mShopItem);

		MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
		MonoSingleton<SoundManager>.Instance.StopSound(SoundID.eff_shop_get_hero);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ShopGachaUI, IsCloseDestroy);
	}

	public void SetRepurchase(Shop_Item shopItem)
	{
		// When repurchase is turned off or there is no shop item, the repurchase panel is simply
		// not activated here.
		if (mIsRepurchase == false) return;
		if (shopItem == null) return;

		NGUITools.SetActive(scRepurchase.gameObject, true);
		scRepurchase.SetRepurchase(shopItem);
	}

	void SetEquip()
	{
		ImageManager.LoadImage(texEquipHeroIcon, ImageManager.ImageType.EquipIcon, mResultEquip.equipInfo.icon_name);
		spFrame.spriteName = mResultEquip.equipInfo.GetEquipFrame;
		Utility.SetItemStar(spStar, mResultEquip.equipInfo);

		Color color = Utility.GetEquipNameColor(mResultEquip.equipInfo.rarity);
		// The message receives an NGUI color code derived from rarity plus the name, so the name
		// appears in its rarity color.
		lbName.text = MessageManager.GetMessage(MessageID.eBox_GetEquip, new object[]{ NGUIText.EncodeColor(color), mResultEquip.equipInfo.GetEquipName });
	}

	public override void Event_ESC()
	{
		if (mIsSkip == false) return;
		base.Event_ESC();
	}

	public void ShowTooltip(Transform tf)
	{
		UITooltip.ShowEquipText(mResultEquip, tf);
	}
}
