/*
 * Shows one conquest reward as a face-down card that is revealed once when touched. SetItem resets
 * the card to a placeholder icon with an empty count, sets the title from the reward type and
 * shows a support bonus badge for ranks 1 to 5. Touch_Open then reveals either an item icon with
 * its count or an equipment image with frame and stars, and reports the reveal through the stored
 * callback. Show_Tip relies on the ItemInfo looked up during the reveal.
 */
using System;
using UnityEngine;

public class ECGet_Item : MonoBehaviour
{
	[SerializeField]
	private UISprite spIcon;
	[SerializeField]
	private UILabel lbTitle;
	[SerializeField]
	private UILabel lbCount;
	[SerializeField]
	private GameObject goLock;
	[SerializeField]
	private GameObject goBonus;
	[SerializeField]
	private UILabel lbSupportRank;
	[SerializeField]
	private UILabel lbBonusValue;
	[SerializeField]
	private GameObject goOpenEffect;
	[SerializeField]
	private GameObject goOpenEvent;
	[SerializeField]
	private UISprite spOpenFrame;
	[SerializeField]
	private UISprite spOpenBox;
	[SerializeField]
	private UITexture texOpenItem;
	[SerializeField]
	private UISprite spStar;

	private S_ECRewardItem	mGetItem;
	private ItemInfo		mItemInfo;
	private bool			mIsOpend;

	private Action			mClickCallback;

	//===================================================================================
	public void SetItem(S_ECRewardItem getItem, Action callback)
	{
		this.mGetItem = getItem;
		this.mClickCallback = callback;
		NGUITools.SetActive (goOpenEffect, false);
		NGUITools.SetActive(goOpenEvent, false);
		this.mIsOpend = false;

		this.spIcon.spriteName = "icon_equip_02";
		lbCount.text = string.Empty;
		// Only ranks 1 to 5 earn a bonus; 0, negative ranks and ranks above 5 hide the badge.
		bool isBonus = (getItem.rank <= 0 || getItem.rank > 5) ? false : true;
		NGUITools.SetActive(goBonus, isBonus);
		if (isBonus) {
			this.lbSupportRank.text = MessageManager.GetMessage (MessageID.eEC_SupportRank, getItem.rank);
			// Multiplier by rank: 1 gives x5, 2 gives x4, 3 gives x3, 4 and 5 give x2.
			int bonus = 2;
			if ( getItem.rank == 1 )		bonus	= 5;
			else if ( getItem.rank == 2 )	bonus	= 4;
			else if ( getItem.rank == 3 )	bonus	= 3;
			else if ( getItem.rank == 4 )	bonus	= 2;
			else if ( getItem.rank == 5 )	bonus	= 2;
			this.lbBonusValue.text = "x" + bonus;
		}
		NGUITools.SetActive(goLock, false);

		// A reward type outside these three leaves the title label as it was.
		if (getItem.rewardType == S_ECRewardItem.RewardType.FIRST_CLEAR) {
			this.lbTitle.text = MessageManager.GetMessage (MessageID.eEC_FirstClear_Rewrad);
		} else if (getItem.rewardType == S_ECRewardItem.RewardType.CLEAR) {
			this.lbTitle.text = MessageManager.GetMessage (MessageID.eEC_Clear_Reward);
		} else if (getItem.rewardType == S_ECRewardItem.RewardType.SUPPORT) {
			this.lbTitle.text = MessageManager.GetMessage (MessageID.eEC_Support_Reward);
		}
	}

	//-----------------------------------------------------------------------------------
	public void Touch_Open()
	{
		// mIsOpend makes the reveal one-shot, so the callback fires at most once per SetItem.
		if (this.mIsOpend) {
			return;
		}
		mIsOpend = true;
		NGUITools.SetActive(this.goLock, true);
		NGUITools.SetActive(this.goOpenEffect, true);
		NGUITools.SetActive(this.goBonus, false);
		if (this.mGetItem.itemType == S_ECRewardItem.ItemType.ITEM) {
			this.mItemInfo = ItemTable.GetItemInfo (this.mGetItem.itemIndex);
			if (this.mItemInfo != null) {
				this.spIcon.spriteName = this.mItemInfo.icon_name;
				// MakePixelPerfect resizes the sprite to the new icon's native size.
				this.spIcon.MakePixelPerfect ();
			}
			this.lbCount.text = "x" + Utility.InsertComma (this.mGetItem.itemCount);
		} else if (this.mGetItem.itemType == S_ECRewardItem.ItemType.EQUIP) {
			NGUITools.SetActive(goOpenEvent, true);
			// Equipment is drawn on the texture inside goOpenEvent, so the sprite icon is hidden.
			NGUITools.SetActive(this.spIcon.gameObject, false);
			EquipInfo equipInfo = this.mGetItem.equipData.equipInfo;
			if (equipInfo != null) {
				ImageManager.LoadImage (this.texOpenItem, ImageManager.ImageType.EquipIcon, equipInfo.icon_name);
				this.spOpenFrame.spriteName = equipInfo.GetEquipFrame;
				Utility.SetItemStar (this.spStar, equipInfo);
			}
		}

		if (this.mClickCallback != null) {
			this.mClickCallback ();
		}
	}
		
	//-----------------------------------------------------------------------------------
	public void Show_Tip(Transform tf)
	{
		if (this.mGetItem.itemType == S_ECRewardItem.ItemType.ITEM) {
			// mItemInfo is set only by Touch_Open, so an ITEM card shows no tooltip before it is
			// revealed.
			if (this.mItemInfo != null) {
				UITooltip.ShowItemText (this.mItemInfo.GetItemName, this.mItemInfo.GetTooltip, transform);
			}
		} else if (this.mGetItem.itemType == S_ECRewardItem.ItemType.EQUIP) {
			UITooltip.ShowEquipText (this.mGetItem.equipData, transform);
		}
	}
}
