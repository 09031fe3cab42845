/*
 * Renders one reward entry according to its item_type code, 1 to 7, and shows a tooltip for it.
 * Codes 1 and 2 use a texture icon loaded through the card and equipment tables, with a frame and
 * stars; the others use a sprite icon and the count label. When a table lookup returns null, the
 * whole entry is deactivated and the method returns. Show_Tooltip branches on the same codes using
 * the result stored by SetItem; for a card it opens the detail view instead of a tooltip. Any
 * other code leaves the widgets unchanged.
 */
using UnityEngine;

public class ImmediatelyComplete_Item : MonoBehaviour
{
	[SerializeField] private UISprite spIcon;
	[SerializeField] private UILabel lbCount;
	[SerializeField] private UITexture texIcon;
	[SerializeField] private UISprite spFrame;
	[SerializeField] private UISprite spStar;

	/// <summary>
	/// Kept so that Show_Tooltip can read the type, index and equipment data later.
	/// </summary>
	private S_ImmediatelyCompleteResult mResult;
	
	public void SetItem(S_ImmediatelyCompleteResult sResult)
	{
		mResult = sResult;

		if (sResult.item_type == 1)
		{
			NGUITools.SetActive(spIcon.gameObject, false);
			NGUITools.SetActive(texIcon.gameObject, true);

			var cardInfo = CardTable.GetCardInfo(sResult.index);

			// An unknown card hides the whole entry; the frame and stars are not touched.
			if (cardInfo == null)
			{
				NGUITools.SetActive(gameObject, false);
				return;
			}

			ImageManager.LoadImage(texIcon, ImageManager.ImageType.Hero_Mini, cardInfo.image_name);

			// Cards use one fixed frame sprite, while equipment takes its frame from the equipment
			// info.
			spFrame.spriteName = "frame_item_on";
			Utility.SetCardStar(spStar, cardInfo, 0);
		}
		else if (sResult.item_type == 2)
		{
			NGUITools.SetActive(spIcon.gameObject, false);
			NGUITools.SetActive(texIcon.gameObject, true);

			var equipInfo = EquipTable.GetEquipInfo(sResult.index);

			if (equipInfo == null)
			{
				NGUITools.SetActive(gameObject, false);
				return;
			}
			ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, equipInfo.icon_name);

			spFrame.spriteName = equipInfo.GetEquipFrame;
			Utility.SetItemStar(spStar, equipInfo);
		}
		else if (sResult.item_type == 3)
		{
			NGUITools.SetActive(spIcon.gameObject, true);
			NGUITools.SetActive(texIcon.gameObject, false);

			var itemInfo = ItemTable.GetItemInfo(sResult.index);

			if (itemInfo == null)
			{
				NGUITools.SetActive(gameObject, false);
				return;
			}
		
			spIcon.spriteName = itemInfo.icon_name;
			// The count is shown only above 1: 3 gives "x3", 1 gives an empty label.
			lbCount.text = sResult.get_count > 1 ? "x" + sResult.get_count : string.Empty;
		}
		else if (sResult.item_type == 4)
		{
			NGUITools.SetActive(spIcon.gameObject, true);
			NGUITools.SetActive(texIcon.gameObject, false);

			var campaignBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(sResult.index);

			if (campaignBuffInfo == null)
			{
				NGUITools.SetActive(gameObject, false);
				return;
			}
			
			spIcon.spriteName = campaignBuffInfo.iconName;
			// The count label is cleared because these entries are reused across results and may
			// still hold an earlier count.
			lbCount.text = string.Empty;
		}
		else if (sResult.item_type == 5)
		{
			NGUITools.SetActive(spIcon.gameObject, true);
			NGUITools.SetActive(texIcon.gameObject, false);

			// Type 5 needs no table lookup and always uses the same sprite.
			spIcon.spriteName = "icon_blackmarket";
			lbCount.text = string.Empty;
		}
		else if (sResult.item_type == 6)
		{
			NGUITools.SetActive(spIcon.gameObject, true);
			NGUITools.SetActive(texIcon.gameObject, false);

			var campaignSpcAdvInfo = CampaignSpcAdvTable.GetCampaignSpcAdvInfo(sResult.index);

			if (campaignSpcAdvInfo == null)
			{
				NGUITools.SetActive(gameObject, false);
				return;
			}

			spIcon.spriteName = campaignSpcAdvInfo.GetIconName;
			lbCount.text = string.Empty;
		}
		else if (sResult.item_type == 7)
		{
			NGUITools.SetActive(spIcon.gameObject, true);
			NGUITools.SetActive(texIcon.gameObject, false);

			// Type 7 is drawn exactly like type 3, from ItemTable.
			var itemInfo = ItemTable.GetItemInfo(sResult.index);

			if (itemInfo == null)
			{
				NGUITools.SetActive(gameObject, false);
				return;
			}
		
			spIcon.spriteName = itemInfo.icon_name;
			lbCount.text = sResult.get_count > 1 ? "x" + sResult.get_count : string.Empty;
		}
	}
	
	public void Show_Tooltip(Transform tf)
	{
		// For a card, any open tooltip is hidden and the detail view is anchored on this entry's
		// own transform, not on tf.
		if (mResult.item_type == 1)
		{
			//카드
			UITooltip.Hide();

			var cardInfo = CardTable.GetCardInfo(mResult.index);

			if (cardInfo != null)
			{
				var cardDetailUi = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
				cardDetailUi.SetHero(true, cardInfo, 1, transform, true);
			}
		}
		else if (mResult.item_type == 2)
		{
			//장비
			UITooltip.ShowEquipText(mResult.sEquip, tf);
		}
		else if (mResult.item_type == 3)
		{
			//아이템
			var itemInfo = ItemTable.GetItemInfo(mResult.index);

			UITooltip.ShowItemText(itemInfo.GetItemName, itemInfo.GetTooltip, tf);
		}
		else if (mResult.item_type == 4)
		{
			var campaignBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(mResult.index);
			
			UITooltip.ShowItemText(campaignBuffInfo.GetName, campaignBuffInfo.GetTip, tf);
		}
		else if (mResult.item_type == 5)
		{
			// Type 5 has no table entry, so its name and tip come from fixed messages.
			var name = MessageManager.GetMessage(MessageID.eBlackMarket_Name);
			var toolTip = MessageManager.GetMessage(MessageID.eBlackMarket_Tip);

			UITooltip.ShowItemText(name, toolTip, tf);
		}
		else if (mResult.item_type == 6)
		{
			var campaignSpcAdvInfo = CampaignSpcAdvTable.GetCampaignSpcAdvInfo(mResult.index);
			
			UITooltip.ShowItemText(campaignSpcAdvInfo.GetName, campaignSpcAdvInfo.GetTooltip, tf);
		}
		else if (mResult.item_type == 7)
		{
			var itemInfo = ItemTable.GetItemInfo(mResult.index);

			UITooltip.ShowItemText(itemInfo.GetItemName, itemInfo.GetTooltip, tf);
		}
	}
}
