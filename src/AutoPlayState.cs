/*
 * Three UI components for an auto-play status screen. AutoPlayState_Card shows one card's level
 * change against the level saved in AutoPlayManager. AutoPlayState_Get shows one reward slot,
 * choosing the icon source from the event type. AutoPlayState_Get_Set collects those slots under a
 * root. Create must run before Clear or AddGetItem, because it fills the slot array those calls
 * index. Both click handlers read the card or event kept by the last Set_Card or SetItem call, so
 * one of those must come first.
 */
using UnityEngine;

public class AutoPlayState_Card : MonoBehaviour
{
	[SerializeField]
	private UITexture texThumnail = null;
	[SerializeField]
	private UISprite spStar = null;

	[SerializeField]
	private UILabel lbLevel = null;
	[SerializeField]
	private UILabel lbAddExp = null;

	[SerializeField]
	private GameObject goLevelFix = null;
	[SerializeField]
	private UILabel lbFixLevel = null;

	[SerializeField]
	private GameObject goLevelChange = null;
	[SerializeField]
	private UILabel lbOriginalLevel = null;
	[SerializeField]
	private UILabel lbResultLevel = null;

	[SerializeField]
	private UILabel lbBreakLimit = null;

	private UserCardInfo currCard = null;

	public void Set_Card(UserCardInfo card)
	{
		currCard = card;

		ImageManager.LoadHeroMiniImage(texThumnail, card.CardIndex);
		Utility.SetCardStar(spStar, card.GetCardInfo, 0);

		lbLevel.text = card.Level.ToString();
		// Every card row shows the same manager-wide GetExp value, not a per-card amount.
		lbAddExp.text = "+" + MonoSingleton<AutoPlayManager>.Instance.GetExp;

		// The saved level is the snapshot AutoPlayManager took when AutoPlayUI.Create called
		// SaveCardLevel, so a difference means the card levelled during auto play.
		int getSavedLevel = MonoSingleton<AutoPlayManager>.Instance.GetSaveCardLevel(card.UniqueIndex);
		// Example: saved 10 and current 12 shows the change group with the level-10 message and
		// "12". Saved and current both 12 shows only the fixed-level label.
		if (card.Level != getSavedLevel)
		{
			NGUITools.SetActive(goLevelFix, false);
			NGUITools.SetActive(goLevelChange, true);

			lbOriginalLevel.text = MessageManager.GetMessage(MessageID.eNormal_Level, getSavedLevel);
			lbResultLevel.text = card.Level.ToString();
		}
		else
		{
			NGUITools.SetActive(goLevelFix, true);
			NGUITools.SetActive(goLevelChange, false);

			lbFixLevel.text = MessageManager.GetMessage(MessageID.eNormal_Level, getSavedLevel);
		}

		// The label is hidden when the count is zero or negative and is filled only when it is
		// positive.
		bool isBreak = card.BreakLimitCount > 0;
		NGUITools.SetActive(lbBreakLimit.gameObject, isBreak);
		if (isBreak)
		{
			lbBreakLimit.text = card.BreakLimitCount.ToString();
		}
	}

	public void Click_Card()
	{
		var wnd = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
		wnd.SetHero(true, currCard, texThumnail.transform, true);
	}
}

public class AutoPlayState_Get : MonoBehaviour
{
	[SerializeField]
	private UITexture texItem = null;
	[SerializeField]
	private UISprite spItem = null;

	[SerializeField]
	private UISprite spStar = null;
	[SerializeField]
	private UISprite spFrame = null;

	[SerializeField]
	private UILabel lbCount = null;

	[SerializeField]
	private GameObject goDisable = null;

	private EventData currData = null;

	/// <summary>
	/// Resets the slot to its empty look. The optional references are null-checked because spFrame,
	/// goDisable and spStar may be left unassigned on some slots.
	/// </summary>
	public void Clear()
	{
		currData = null;

		texItem.alpha = 0.0f;
		spItem.alpha = 0.0f;
		lbCount.text = string.Empty;
		if (spFrame != null)
			spFrame.spriteName = "frame_item_off";

		if (goDisable != null)
			NGUITools.SetActive(goDisable, true);

		if (spStar != null)
			NGUITools.SetActive(spStar.gameObject, false);
	}

	/// <summary>
	/// Both icons are hidden first so that only the branch that finds its table entry reveals one.
	/// Equip and card entries use the texture, and all other kinds use the sprite. A failed lookup
	/// leaves the slot blank and only logs.
	/// </summary>
	public void SetItem(EventData data)
	{
		texItem.alpha = 0.0f;
		spItem.alpha = 0.0f;

		if (goDisable != null)
			NGUITools.SetActive(goDisable, false);

		currData = data;

		if (data.eventType == Adventure_EventType.eEquip)
		{
			EquipInfo equipInfo = EquipTable.GetEquipInfo(currData.eventValue);
			if (equipInfo != null)
			{
				ImageManager.LoadImage(texItem, ImageManager.ImageType.EquipIcon, equipInfo.icon_name);
				texItem.alpha = 1.0f;

				if (spStar != null)
				{
					NGUITools.SetActive(spStar.gameObject, true);
					Utility.SetItemStar(spStar, equipInfo);
				}

				if (spFrame != null)
					spFrame.spriteName = equipInfo.GetEquipFrame;
			}
			else
			{
				LogManager.Log(LogType.Log, "EquipInfo is null : {0} | {1}", currData.eventType, currData.eventValue);
			}
		}
		else if (data.eventType == Adventure_EventType.eCard)
		{
			CardInfo cardInfo = CardTable.GetCardInfo(currData.eventValue);
			if (cardInfo != null)
			{
				ImageManager.LoadHeroMiniImage(texItem, data.eventValue);
				texItem.alpha = 1.0f;

				if (spStar != null)
				{
					NGUITools.SetActive(spStar.gameObject, true);
					Utility.SetCardStar(spStar, cardInfo, 0);
				}
			}
			else
			{
				LogManager.Log(LogType.Log, "CardInfo is null : {0} | {1}", currData.eventType, currData.eventValue);
			}
		}
		else if (data.eventType == Adventure_EventType.eBuff)
		{
			CampaignBuffInfo campaignBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(data.eventValue);
			if (campaignBuffInfo != null)
			{
				spItem.spriteName = campaignBuffInfo.iconName;
				spItem.alpha = 1.0f;
			}
			else
			{
				LogManager.Log(LogType.Log, "CampaignBuffInfo is null : {0} | {1}", currData.eventType, currData.eventValue);
			}
		}
		else if (data.eventType == Adventure_EventType.eSpecialAdv)
		{
			CampaignSpcAdvInfo campaignSpcAdvInfo = CampaignSpcAdvTable.GetCampaignSpcAdvInfo(data.eventValue);
			if (campaignSpcAdvInfo != null)
			{
				spItem.spriteName = campaignSpcAdvInfo.GetIconName;
				spItem.alpha = 1.0f;
			}
			else
			{
				LogManager.Log(LogType.Log, "CampaignSpcAdvInfo is null : {0} | {1}", currData.eventType, currData.eventValue);
			}
		}
		else if (data.eventValue > 0)
		{
			ItemInfo itemInfo = ItemTable.GetItemInfo(data.eventValue);
			if (itemInfo != null)
			{
				spItem.spriteName = itemInfo.icon_name;
				spItem.alpha = 1.0f;
			}
			else
			{
				LogManager.Log(LogType.Log, "ItemInfo is null : {0} | {1}", currData.eventType, currData.eventValue);
			}
		}
		else
		{
			CampaignEventGradeInfo campaignEventGradeInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo(currData.eventType);
			if (campaignEventGradeInfo != null)
			{
				spItem.spriteName = campaignEventGradeInfo.icon_name;
				spItem.alpha = 1.0f;
			}
			else
			{
				LogManager.Log(LogType.Log, "CampaignEventGradeInfo is null : {0} | {1}", currData.eventType, currData.eventValue);
			}
		}

		// A count of 3 shows "x3", while a count of 1 or less shows nothing.
		if (data.getCount > 1)
			lbCount.text = "x" + data.getCount;
		else
			lbCount.text = string.Empty;
	}

	/// <summary>
	/// tf anchors the tooltip. A card instead opens the detail window on this slot's own transform
	/// and hides any open tooltip. An empty slot ignores clicks.
	/// </summary>
	public void Click_Item(Transform tf)
	{
		if (currData == null)
			return;

		if (currData.eventType == Adventure_EventType.eCard)
		{
			var wnd = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
			CardInfo cardInfo = CardTable.GetCardInfo(currData.eventValue);
			if (cardInfo != null)
				wnd.SetHero(true, cardInfo, 1, transform, true);

			UITooltip.Hide();
		}
		else
		{
			if (currData.eventType == Adventure_EventType.eEquip)
			{
				// The equip tooltip uses the equipment object carried in the event rather than a
				// table lookup, and shows nothing when that object is absent.
				if (currData.sEquip != null)
				{
					UITooltip.ShowEquipText(currData.sEquip, tf);
				}
			}
			else if (currData.eventType == Adventure_EventType.eBuff)
			{
				CampaignBuffInfo campaignBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(currData.eventValue);
				if (campaignBuffInfo != null)
					UITooltip.ShowItemText(campaignBuffInfo.GetName, campaignBuffInfo.GetTip, tf);
			}
			else if (currData.eventType == Adventure_EventType.eSpecialAdv)
			{
				CampaignSpcAdvInfo campaignSpcAdvInfo = CampaignSpcAdvTable.GetCampaignSpcAdvInfo(currData.eventValue);
				if (campaignSpcAdvInfo != null)
					UITooltip.ShowItemText(campaignSpcAdvInfo.GetName, campaignSpcAdvInfo.GetTooltip, tf);
			}
			else if (currData.eventValue > 0)
			{
				ItemInfo itemInfo = ItemTable.GetItemInfo(currData.eventValue);
				if (itemInfo != null)
					UITooltip.ShowItemText(itemInfo.GetItemName, itemInfo.GetTooltip, tf);	
			}
			else
			{
				CampaignEventGradeInfo campaignEventGradeInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo(currData.eventType);
				if (campaignEventGradeInfo != null)
					UITooltip.ShowItemText(campaignEventGradeInfo.GetName, campaignEventGradeInfo.GetTooltip, tf);
			}
		}
	}
}

public class AutoPlayState_Get_Set : MonoBehaviour
{
	[SerializeField]
	private GameObject goRoot = null;
	private AutoPlayState_Get[] mGetUI = null;

	public void Create()
	{
		// Passing true includes inactive children, so the slots are found even while hidden, and
		// their hierarchy order sets the index used by AddGetItem.
		mGetUI = goRoot.GetComponentsInChildren<AutoPlayState_Get>(true);
	}

	public void Clear()
	{
		for (int i = 0; i < mGetUI.Length; ++i)
		{
			mGetUI[i].Clear();
		}
	}

	public void AddGetItem(int num, EventData data)
	{
		// Indices past the last slot are dropped silently, so with 5 slots num 5 does nothing.
		if (num < mGetUI.Length)
		{
			mGetUI[num].SetItem(data);
		}
	}
}
