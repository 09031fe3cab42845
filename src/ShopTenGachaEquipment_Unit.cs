/*
 * One box in the ten-equipment result. SetUnit stores the equipment and callback, picks and skins
 * the box by rarity and grade, and fills the hidden icon with the frame's collider off. Opening by
 * click or by AllOpen runs Open_CR only once. Open_CR plays the open animation, disables this
 * object's collider, waits 1 s, enables the frame's collider and calls the callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class ShopTenGachaEquipment_Unit : MonoBehaviour
{
	private const string TEX_STAR_TOP_SILVER = "img_equipbox04_1";
	private const string TEX_STAR_BOT_SILVER = "img_equipbox04_2";
	private const string TEX_STAR_TOP_GOLD = "img_equipbox05_1";
	private const string TEX_STAR_BOT_GOLD = "img_equipbox05_2";

	[System.Serializable]
	class EquipItem
	{
		public GameObject go;
		public UITexture texBoxTop;
		public UITexture texBoxBot;
	}

	[SerializeField] EquipItem eqNormal;
	[SerializeField] EquipItem eqLuxury;
	[SerializeField] Animator anim;

	// EQUIP
	[SerializeField] UISprite spFrame;
	[SerializeField] UITexture texIcon;
	[SerializeField] UISprite spStar;

	private S_EquipInfo mResultEquip;

	private EquipItem mCurrEquip;

	private bool mIsOpen;

	private Action mOpenCallback;

	public void SetUnit(S_EquipInfo info, Action openCallback)
	{
		mResultEquip = info;
		mOpenCallback = openCallback;

		SetBox(info.equipInfo);
		SetEquip(info.equipInfo);
	}

	public void OnClick_Open()
	{
		// mIsOpen is set at the start of Open_CR, so a second click during the 1-second wait does
		// not restart it.
		if (mIsOpen) return;
		StartCoroutine(Open_CR());
	}

	public void AllOpen()
	{
		if (mIsOpen) return;
		StartCoroutine(Open_CR());
	}

	IEnumerator Open_CR()
	{
		mIsOpen = true;

		anim.Play("Equipment_TenGachaUnit_Open", 0, 0f);
		// Disables the collider on this unit's own object so the opened box stops taking clicks.
		collider.enabled = false;

		yield return new WaitForSeconds(1.0f);

		// The frame collider, turned off in SetEquip, becomes clickable only after the reveal.
		spFrame.collider.enabled = true;

		if (mOpenCallback != null) mOpenCallback();
	}

	void SetBox(EquipInfo info)
	{
		// 레어일때 : 3 이상
		bool isRare = info.rarity >= 3;
		mCurrEquip = isRare ? eqLuxury : eqNormal;

		// Both roots are set every time, so exactly one box is visible even when a unit is reused.
		NGUITools.SetActive(eqNormal.go, eqNormal == mCurrEquip);
		NGUITools.SetActive(eqLuxury.go, eqLuxury == mCurrEquip);

		// 골드
		bool isGold = info.grade >= 4;
		ImageManager.LoadImage(mCurrEquip.texBoxTop, ImageManager.ImageType.ShopIcon, isGold ? TEX_STAR_TOP_GOLD : TEX_STAR_TOP_SILVER);
		ImageManager.LoadImage(mCurrEquip.texBoxBot, ImageManager.ImageType.ShopIcon, isGold ? TEX_STAR_BOT_GOLD : TEX_STAR_BOT_SILVER);
	}

	void SetEquip(EquipInfo info)
	{
		spFrame.collider.enabled = false;
		ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, info.icon_name);
		spFrame.spriteName = info.GetEquipFrame;
		Utility.SetItemStar(spStar, info);
	}

	public void ShowTooltip(Transform tf)
	{
		UITooltip.ShowEquipText(mResultEquip, tf);
	}
}
