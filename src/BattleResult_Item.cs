/*
 * Shows one reward slot on the result screen. Set_Item (battle drops), Set_HeroTower_Item or
 * Set_Gold fills the slot and stores the table info that ShowTip needs later. ShowTip picks the
 * tooltip by checking the battle type first and then the stored data.
 */
using UnityEngine;

public class BattleResult_Item : MonoBehaviour
{
	[SerializeField]
	private UISprite spIcon;

	[SerializeField]
	private UITexture texIcon;

	[SerializeField]
	private UISprite spRarity;

	[SerializeField]
	private UILabel lbCount;

	[SerializeField]
	private UISprite spStar;

	[SerializeField]
	private UIToolTipMessage scTip;

	private BattleResultUI.BattleItemData mCurrData;

	private ItemInfo mItemInfo;

	private CardInfo mCardInfo;

	private CampaignEventGradeInfo mEventInfo;

	/// <summary>
	/// Read by ShowTip only in HERO_TOWER battles to choose between item and item-set tooltips.
	/// </summary>
	private int mHeroTowerRewardType;

	private ItemSetInfo mItemSetInfo;

	/// <summary>
	/// About 0.0039, so a frame set to this alpha is nearly transparent rather than fully hidden.
	/// </summary>
	private readonly float ALPHA_1 = 1.0f / 255.0f;

	public void Set_Item(BattleResultUI.BattleItemData data)
	{
		mCurrData = data;
		// Set before the setters so that Set_GetItem can make card slots open on click.
		scTip.trigger = UIToolTipMessage.Trigger.OnPressed;
		if (data.isHidden)
		{
			Set_HiddenItem(data);
		}
		else
		{
			Set_GetItem(data);
		}
	}

	public void Set_HeroTower_Item(int type, int itemIndex, int itemCount)
	{
		mHeroTowerRewardType = type;
		spIcon.spriteName = string.Empty;
		NGUITools.SetActive(spRarity.gameObject, false);
		// A count of 0 or less shows no text, and 3 shows "x3".
		lbCount.text = ((itemCount <= 0) ? string.Empty : ("x" + itemCount));
		switch (type)
		{
		// Types 1 and 5 look up an item and type 6 an item set. Any other type, or a failed
		// lookup, leaves the icon blank.
		case 1:
		case 5:
			mItemInfo = ItemTable.GetItemInfo(itemIndex);
			if (mItemInfo == null)
			{
				break;
			}
			spIcon.spriteName = mItemInfo.icon_name;
			break;
		case 6:
			mItemSetInfo = ItemSetTable.GetItemSetInfo(itemIndex);
			if (mItemSetInfo == null)
			{
				break;
			}
			spIcon.spriteName = mItemSetInfo.icon_name;
			break;
		}
		// Index 1001, the item Set_Gold uses for its tooltip, is drawn at 68 by 68 instead of 60
		// by 60.
		spIcon.width = ((itemIndex != 1001) ? 60 : 68);
		spIcon.height = ((itemIndex != 1001) ? 60 : 68);
		scTip.trigger = UIToolTipMessage.Trigger.OnPressed;
	}

	/// <summary>
	/// Only the count and the tooltip data change here; the "+500" style label uses a plus sign
	/// instead of "x".
	/// </summary>
	public void Set_Gold(int count)
	{
		lbCount.text = "+" + count;
		mItemInfo = ItemTable.GetItemInfo(1001);
		scTip.trigger = UIToolTipMessage.Trigger.OnPressed;
	}

	private void Set_HiddenItem(BattleResultUI.BattleItemData data)
	{
		spRarity.alpha = ALPHA_1;
		mEventInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo(data.eventType);
		spIcon.spriteName = CampaignEventGradeTable.GetCampaignEventSpriteName_GetList(data.eventType, data.itemIndex);
		// MakePixelPerfect resizes the sprite to its native pixel size.
		spIcon.MakePixelPerfect();
		lbCount.text = ((data.itemCount <= 0) ? string.Empty : ("x" + data.itemCount));
	}

	private void Set_GetItem(BattleResultUI.BattleItemData data)
	{
		lbCount.text = ((data.itemCount <= 0) ? string.Empty : ("x" + data.itemCount));
		// Equipment and cards clear the sprite and load a texture, show a full-alpha frame and set
		// stars. Cards also switch the tip to OnClick. Every other event type shows a
		// pixel-perfect item sprite with a nearly transparent frame.
		if (data.eventType == Adventure_EventType.eEquip)
		{
			spIcon.spriteName = string.Empty;
			EquipInfo equipInfo = EquipTable.GetEquipInfo(data.itemIndex);
			ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, equipInfo.icon_name);
			spRarity.alpha = 1f;
			spRarity.spriteName = equipInfo.GetEquipFrame;
			Utility.SetItemStar(spStar, equipInfo);
		}
		else if (data.eventType == Adventure_EventType.eCard)
		{
			spIcon.spriteName = string.Empty;
			mCardInfo = CardTable.GetCardInfo(data.itemIndex);
			ImageManager.LoadImage(texIcon, ImageManager.ImageType.Hero_Mini, mCardInfo.image_name);
			spRarity.alpha = 1f;
			spRarity.spriteName = "frame_item_on";
			Utility.SetCardStar(spStar, mCardInfo);
			scTip.trigger = UIToolTipMessage.Trigger.OnClick;
		}
		else
		{
			spRarity.alpha = ALPHA_1;
			mItemInfo = ItemTable.GetItemInfo(data.itemIndex);
			spIcon.spriteName = mItemInfo.icon_name;
			spIcon.MakePixelPerfect();
		}
	}

	public void ShowTip(Transform tf)
	{
		// HERO_TOWER is checked first because those slots are filled without mCurrData. After
		// that, hidden rewards, equipment and cards each get their own display, and anything else
		// falls back to the item tooltip.
		if (TempValue.CurrBattleType == BattleType.HERO_TOWER)
		{
			if (mHeroTowerRewardType == 1 || mHeroTowerRewardType == 5)
			{
				UITooltip.ShowItemText(mItemInfo.GetItemName, mItemInfo.GetTooltip, tf);
			}
			else if (mHeroTowerRewardType == 6)
			{
				UITooltip.ShowItemText(mItemSetInfo.GetName, mItemSetInfo.GetTooltip, tf);
			}
		}
		else if (mCurrData.isHidden)
		{
			UITooltip.ShowItemText(mEventInfo.GetName, mEventInfo.GetTooltip, tf);
		}
		else if (mCurrData.eventType == Adventure_EventType.eEquip)
		{
			UITooltip.ShowEquipText(mCurrData.sEquip, tf);
		}
		else if (mCurrData.eventType == Adventure_EventType.eCard)
		{
			// Cards open a detail window instead of a text tooltip.
			CardDetailUI cardDetailUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
			cardDetailUI.SetHero(true, mCardInfo, 1, tf, true);
		}
		else
		{
			UITooltip.ShowItemText(mItemInfo.GetItemName, mItemInfo.GetTooltip, tf);
		}
	}
}
