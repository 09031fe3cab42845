/*
 * Shows the reward revealed when a box is opened. SetItem and SetEquip fill it for random boxes,
 * and SetLevelUpReward fills it for level-up gifts. Each of these sets mBoxType and the matching
 * info field, and ShowTooltip later relies on that pairing. BoxOpen is called from
 * RandomBox_AnimRecv. It marks the box opened, so escape starts working, and pushes the item count
 * to TopUI for random-box items. Outside the main scene it also closes the UI automatically during
 * auto play.
 */
using UnityEngine;
using System.Collections;

public class RandomBoxOpenUI : UIBase
{
	[SerializeField]
	private UISprite	spBoxTop;
	[SerializeField]
	private UISprite	spBoxBottom;
	[SerializeField]
	private GameObject	goItem;
	[SerializeField]
	private UISprite	spItemIcon;
	[SerializeField]
	private GameObject	goTexture;
	[SerializeField]
	private UITexture	texResult;
	[SerializeField]
	private UISprite	spResultFrame;
	[SerializeField]
	private UISprite	spStar;
	[SerializeField]
	private UILabel		lbText;

	/// <summary>
	/// Chooses which of the following info fields ShowTooltip reads; only the field matching the
	/// type set by the last setter is filled.
	/// </summary>
	private RandomBoxInfo.BoxType	mBoxType;
	private ItemInfo				mItemInfo;
	private S_EquipInfo				mEquipData;
	private CardInfo				mCardInfo;
	private CampaignBuffInfo		mBuffInfo;
	private ItemSetInfo				mSetInfo;
	/// <summary>
	/// Set only by SetItem and read by BoxOpen for the TopUI change.
	/// </summary>
	private int						mGetCount	= 0;

	/// <summary>
	/// Stays false until BoxOpen, which blocks escape during the opening.
	/// </summary>
	private bool	mIsOpened			= false;
	/// <summary>
	/// Level-up rewards skip the TopUI value change in BoxOpen.
	/// </summary>
	private bool	mIsLevelUpReward	= false;

	public override void Open()
	{
		base.Open();

		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_randombox_open);
	}

	public override void Event_ESC()
	{
		if (mIsOpened == false) return;

		// Closes a CardDetailUI that a hero tooltip may have opened.
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardDetailUI, true);

		base.Event_ESC();
	}

	public void SetItem(RandomBoxInfo info, int itemIndex, int getCount)
	{
		mBoxType = RandomBoxInfo.BoxType.ITEM;

		NGUITools.SetActive(goItem, true);
		NGUITools.SetActive(goTexture, false);

		mItemInfo = ItemTable.GetItemInfo(itemIndex);
		// An unknown item index returns before the count, box sprites and text are set.
		if (mItemInfo == null) return;

		mGetCount = getCount;

		// SetBoxImage reads mBoxType, so it must run after mBoxType is assigned.
		SetBoxImage(info);

		spItemIcon.spriteName = mItemInfo.icon_name;
		spItemIcon.MakePixelPerfect();

		lbText.text = MessageManager.GetMessage(MessageID.eBox_GetItem, mItemInfo.GetItemName, Utility.InsertComma(getCount));
	}

	public void SetEquip(RandomBoxInfo info, S_EquipInfo euipqData)
	{
		mBoxType = RandomBoxInfo.BoxType.EQUIP;
		mEquipData = euipqData;

		NGUITools.SetActive(goItem, false);
		NGUITools.SetActive(goTexture, true);

		SetBoxImage(info);

		ImageManager.LoadImage(texResult, ImageManager.ImageType.EquipIcon, euipqData.equipInfo.icon_name);
		spResultFrame.spriteName = euipqData.equipInfo.GetEquipFrame;
		Utility.SetItemStar(spStar, euipqData.equipInfo);

		Color c = Utility.GetEquipNameColor(mEquipData.equipInfo.rarity);

		// The rarity colour is encoded into the message so the equipment name shows in that
		// colour.
		lbText.text = MessageManager.GetMessage(MessageID.eBox_GetEquip, NGUIText.EncodeColor(c), mEquipData.equipInfo.GetEquipName);
	}

	private void SetBoxImage(RandomBoxInfo info)
	{
		if (mBoxType == RandomBoxInfo.BoxType.EQUIP)
		{
			spBoxTop.spriteName = "icon_randombox_equipment_01";
			spBoxBottom.spriteName = "icon_randombox_equipment_02";
		}
		else
		{
			// Non-equipment boxes derive both halves from the table icon; for example, icon_name
			// "box_a" gives "box_a_01" and "box_a_02".
			spBoxTop.spriteName = info.icon_name + "_01";
			spBoxBottom.spriteName = info.icon_name + "_02";
		}
	}

	public void SetLevelUpReward(PcLevelInfo info, S_EquipInfo equipData)
	{
		mIsLevelUpReward = true;

		// Each gift type picks its own box type, icon and text; a type not listed here only
		// reaches MakePixelPerfect at the end.
		if (info.gift_type == PcLevelInfo.GiftType.ITEM)
		{
			mBoxType = RandomBoxInfo.BoxType.ITEM;

			NGUITools.SetActive(goItem, true);
			NGUITools.SetActive(goTexture, false);

			mItemInfo = ItemTable.GetItemInfo(info.gift_index);
			if (mItemInfo == null) return;

			spItemIcon.spriteName = mItemInfo.icon_name;
			lbText.text = MessageManager.GetMessage(MessageID.eBox_GetItem, mItemInfo.GetItemName, Utility.InsertComma(info.gift_value));

			// 보상종류에 따른 상자아이콘 선택
			if (mItemInfo.index == 1001)
			{
				spBoxTop.spriteName = "icon_randombox_gold_01";
				spBoxBottom.spriteName = "icon_randombox_gold_02";
			}
			else if (mItemInfo.index == 1002)
			{
				spBoxTop.spriteName = "icon_randombox_dia_01";
				spBoxBottom.spriteName = "icon_randombox_dia_02";
			}
			else
			{
				spBoxTop.spriteName = "icon_randombox_normal_01";
				spBoxBottom.spriteName = "icon_randombox_normal_02";
			}
		}
		else if (info.gift_type == PcLevelInfo.GiftType.BUFF)
		{
			mBoxType = RandomBoxInfo.BoxType.BUFF;

			NGUITools.SetActive(goItem, true);
			NGUITools.SetActive(goTexture, false);

			mBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(info.gift_index);
			if (mBuffInfo == null) return;

			spItemIcon.spriteName = mBuffInfo.iconName;
			lbText.text = mBuffInfo.GetEventTip;

			spBoxTop.spriteName = "icon_randombox_normal_01";
			spBoxBottom.spriteName = "icon_randombox_normal_02";
		}
		else if (info.gift_type == PcLevelInfo.GiftType.RANDOM_BOX)
		{
			RandomBoxInfo rbInfo = RandomBoxTable.GetRandomBoxInfo(info.gift_index);
			// SetEquip sets mBoxType to EQUIP, and SetBoxImage then uses the fixed equipment
			// sprites without reading rbInfo.
			SetEquip(rbInfo, equipData);
		}
		else if (info.gift_type == PcLevelInfo.GiftType.HERO)
		{
			mBoxType = RandomBoxInfo.BoxType.HERO;

			NGUITools.SetActive(goItem, true);
			NGUITools.SetActive(goTexture, false);

			mCardInfo = CardTable.GetCardInfo(info.gift_index);
			if (mCardInfo == null) return;

			// The icon depends only on grade; for example, grade 3 gives "img_illusion_3_bg".
			spItemIcon.spriteName = string.Format("img_illusion_{0}_bg", mCardInfo.grade);
			lbText.text = MessageManager.GetMessage(MessageID.eBox_GetHero, mCardInfo.GetName, mCardInfo.grade);

			spBoxTop.spriteName = "icon_randombox_normal_01";
			spBoxBottom.spriteName = "icon_randombox_normal_02";
		}
		else if (info.gift_type == PcLevelInfo.GiftType.ITEM_SET)
		{
			mBoxType = RandomBoxInfo.BoxType.ITEM_SET;

			NGUITools.SetActive(goItem, true);
			NGUITools.SetActive(goTexture, false);

			mSetInfo = ItemSetTable.GetItemSetInfo(info.gift_index);
			if (mSetInfo == null) return;

			spItemIcon.spriteName = mSetInfo.icon_name;
			lbText.text = MessageManager.GetMessage(MessageID.eBox_GetItem, mSetInfo.GetName, info.gift_value);

			spBoxTop.spriteName = "icon_randombox_normal_01";
			spBoxBottom.spriteName = "icon_randombox_normal_02";
		}

		// Runs for every branch that did not return early, including the equipment path, where
		// spItemIcon is hidden.
		spItemIcon.MakePixelPerfect();
	}

	public void BoxOpen()
	{
		mIsOpened = true;

		// mGetCount is only set by SetItem, so only random-box item rewards update the TopUI value
		// here.
		if (mBoxType == RandomBoxInfo.BoxType.ITEM && mIsLevelUpReward == false)
		{
			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
			if (topUI != null)
			{
				topUI.ValueChange((ItemIndexType) mItemInfo.index, mGetCount);
			}
		}

		// 프롤로그 오토마일 경우 강제종료
		if (MonoSingleton<SceneManager>.Instance.GetCurrScene != SceneManager.SceneType.MainScene &&
			TempValue.IsAutoPlay == true)
		{
			StartCoroutine(Delay_Close());
		}
	}

	IEnumerator Delay_Close()
	{
		yield return StartCoroutine(new WaitForRealSeconds(2f, true));

		// This goes through because mIsOpened was set to true in BoxOpen before the wait began.
		Event_ESC();
	}

	public void ShowTooltip(Transform tf)
	{
		// Each case reads only the info field its setter filled; the HERO case opens a
		// CardDetailUI, which Event_ESC closes.
		switch (mBoxType)
		{
		case RandomBoxInfo.BoxType.ITEM:
			UITooltip.ShowItemText(mItemInfo.GetItemName, mItemInfo.GetTooltip, tf);
			break;
		case RandomBoxInfo.BoxType.EQUIP:
			UITooltip.ShowEquipText(mEquipData, tf);
			break;
		case RandomBoxInfo.BoxType.HERO:
			CardDetailUI cardDetail = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
			cardDetail.SetHero(true, mCardInfo, 1, tf, true);
			break;
		case RandomBoxInfo.BoxType.BUFF:
			UITooltip.ShowItemText(mBuffInfo.GetName, mBuffInfo.GetTip, tf);
			break;
		case RandomBoxInfo.BoxType.ITEM_SET:
			UITooltip.ShowItemText(mSetInfo.GetName, mSetInfo.GetTooltip, tf);
			break;
		}
	}
}
