/*
 * Drives one reward slot on the adventure result screen. SetItem stores the event data and
 * callback and picks the icon, name and tooltip from the card, item, campaign buff or event grade
 * tables, based on the boss flag and battle type. It returns whether the reward is a hidden box.
 * OpenItem reveals a box once, showing equipment art or refreshing icon and texts, then passes the
 * event type and value to the callback. Click_Tip uses the stored name, tooltip or event data to
 * open a card detail window or a tooltip.
 */
using UnityEngine;

public class AdventureResult_Get : MonoBehaviour
{
	// UIコンポーネント
	[SerializeField] private UISprite spIcon;
	[SerializeField] private UILabel lbCount;
	[SerializeField] private GameObject goLock;
	[SerializeField] private GameObject goOpenEffect;
	[SerializeField] private GameObject goOpenEvent;
	[SerializeField] private UISprite spOpenFrme;
	[SerializeField] private UISprite spOpenBox;
	[SerializeField] private UITexture texOpenItem;
	[SerializeField] private UISprite spStar;
	[SerializeField] private GameObject goBoss;
	
	[SerializeField] private GameObject goBossItem;
	[SerializeField] private UITexture texBossItem;
	[SerializeField] private UISprite spBossItemStar;

	// ClickEvent用
	private Adventure_EventType eventType = Adventure_EventType.eEnergy;
	private int eventValue;
	private string mName = string.Empty;
	private string mTooltip = string.Empty;
	/// <summary>
	/// Kept so Click_Tip can show the equipment tooltip from its sEquip.
	/// </summary>
	private EventData mData;

	/// <summary>
	/// Set by SetItem from IsBoxingType and by the first OpenItem call; once true, further OpenItem
	/// calls return at once.
	/// </summary>
	private bool isOpend;
	/// <summary>
	/// Invoked at the end of OpenItem with the event type and value, unless a table lookup there
	/// fails first.
	/// </summary>
	private System.Action<Adventure_EventType, int> mCallback;

	// 情報設定（returnがtrueなら、箱のアイテム）
	public bool SetItem (EventData data, System.Action<Adventure_EventType, int> callback)
	{
		mCallback = callback;
		mData = data;
		
		// Boss
		NGUITools.SetActive(goBoss, data.isBoss);
		
		NGUITools.SetActive(goOpenEffect, false);
		NGUITools.SetActive(goOpenEvent, false);
	
		// Get表示
		if (data.getCount > 1) 	{ lbCount.text = "x" + data.getCount.ToString(); }
		else { lbCount.text = string.Empty; }
	
		// ID初期
		eventType = data.eventType;
		eventValue = data.eventValue;
		// Boss
		if (data.isBoss) {
			NGUITools.SetActive(goBossItem, false);
			spIcon.spriteName = string.Empty;
			
			if (eventType == Adventure_EventType.eCard) {
				NGUITools.SetActive(goBossItem, true);
				ImageManager.LoadHeroMiniImage(texBossItem, eventValue);
				// 星表示
				CardInfo cardInfo = CardTable.GetCardInfo(eventValue);
				Utility.SetCardStar(spBossItemStar, cardInfo, 0);
			}				
			else if (eventType == Adventure_EventType.eGacha) {
				ItemInfo itemInfo = ItemTable.GetItemInfo(eventValue);
				mName = itemInfo.GetItemName;
				mTooltip = itemInfo.GetTooltip;
				spIcon.spriteName = itemInfo.icon_name;
				spIcon.MakePixelPerfect();
			}
		}
		else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) {
			// Special Camapignでのバフはテーブルが異なるのでここで切り分け。
			if (eventType == Adventure_EventType.eSpecial_Buff) {
				CampaignBuffInfo campBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(eventValue);
				if(campBuffInfo != null) {
					mName = campBuffInfo.GetName;
					mTooltip = campBuffInfo.GetTip;
					spIcon.spriteName = campBuffInfo.iconName;
					spIcon.MakePixelPerfect();
				}
			}
			else {
				// Other special-campaign types take name and tooltip from the event grade info and
				// the sprite from the grade table for this event value.
				CampaignEventGradeInfo gradeInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo(eventType);
				mName = gradeInfo.GetName;
				mTooltip = gradeInfo.GetTooltip;
				spIcon.spriteName = CampaignEventGradeTable.GetCampaignEventSpriteName_GetList(eventType, eventValue);
				spIcon.MakePixelPerfect();
			}		
		}
		else {
			// Item
			if (eventType == Adventure_EventType.eEvent) {
				ItemInfo itemInfo = ItemTable.GetItemInfo(eventValue);
				mName = itemInfo.GetItemName;
				mTooltip = itemInfo.GetTooltip;
				spIcon.spriteName = itemInfo.icon_name;
			}
			else {
				CampaignEventGradeInfo gradeInfo = CampaignEventGradeTable.GetCampaignEventGradeInfo(eventType);
				mName = gradeInfo.GetName;
				mTooltip = gradeInfo.GetTooltip;
				spIcon.spriteName = CampaignEventGradeTable.GetCampaignEventSpriteName_GetList(eventType, eventValue);
			}			
			spIcon.MakePixelPerfect();
		}
		
		// goLock is active for slots that need no opening, matching OpenItem, which activates it
		// to hide the box.
		isOpend = !IsBoxingType();		
		NGUITools.SetActive(goLock, isOpend);
		
		return !isOpend;	// 箱アイテムはOpenするまでfalseを返す
	}
	
	public void OpenItem()
	{
		if (isOpend) { return; }	// 開けた後再度クリックは無視
		isOpend = true;
		NGUITools.SetActive(goLock, true);	// 箱表示を消す
		
		NGUITools.SetActive(goOpenEffect, true);
		
		// In a special campaign only eSpecial_Equip gets the reveal art. Other types only show the
		// open effect and reach the callback with unchanged texts.
		if( TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN ) {
			if (eventType == Adventure_EventType.eSpecial_Equip) {
				// チャット（アイテム）
				ChattingManager.Instance.IsDelayMyBroadCast = false;
				
				NGUITools.SetActive(goOpenEvent, true);
				EquipInfo equipInfo = EquipTable.GetEquipInfo(eventValue);
				// A missing equipment entry returns after the open event is shown but before the
				// callback runs.
				if (equipInfo == null) { return; }
				
				ImageManager.LoadImage(texOpenItem, ImageManager.ImageType.EquipIcon, equipInfo.icon_name);
				spIcon.spriteName = string.Empty;
				spOpenFrme.spriteName = equipInfo.GetEquipFrame;
				
				// Box art depends on the equipment grade: 3 uses the _01 sprite, 4 or higher uses
				// _02, and anything below 3 uses the plain open sprite.
				if (equipInfo.grade == 3) { spOpenBox.spriteName = "icon_equip_open_01"; }
				else if (equipInfo.grade >= 4) { spOpenBox.spriteName = "icon_equip_open_02"; }
				else { spOpenBox.spriteName = "icon_equip_open"; }
				
				Utility.SetItemStar(spStar, equipInfo);
			}	
		}
		else {
			if (eventType == Adventure_EventType.eEquip) {
				// チャット（アイテム）
				ChattingManager.Instance.IsDelayMyBroadCast = false;			
							
				NGUITools.SetActive(goOpenEvent, true);
				EquipInfo equipInfo = EquipTable.GetEquipInfo(eventValue);
				if (equipInfo == null) { return; }
				
				ImageManager.LoadImage(texOpenItem, ImageManager.ImageType.EquipIcon, equipInfo.icon_name);
				spIcon.spriteName = string.Empty;
				spOpenFrme.spriteName = equipInfo.GetEquipFrame;
				
				if (equipInfo.grade == 3) { spOpenBox.spriteName = "icon_equip_open_01"; }
				else if (equipInfo.grade >= 4) { spOpenBox.spriteName = "icon_equip_open_02"; }
				else { spOpenBox.spriteName = "icon_equip_open"; }
				
				Utility.SetItemStar(spStar, equipInfo);
			}						
			else if (eventType == Adventure_EventType.eBuff) {
				// Non-equipment rewards refresh icon, name and tooltip from their own table, so
				// the tooltip describes the revealed content; a missing entry returns before the
				// callback.
				CampaignBuffInfo campBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(eventValue);
				if(campBuffInfo == null) { return; }
				
				spIcon.spriteName = campBuffInfo.iconName;
				spIcon.MakePixelPerfect();
				mName = campBuffInfo.GetName;
				mTooltip = campBuffInfo.GetTip;
			}
			else if (eventType == Adventure_EventType.eSpecialAdv) {
				CampaignSpcAdvInfo campSpcAdvInfo = CampaignSpcAdvTable.GetCampaignSpcAdvInfo(eventValue);
				if(campSpcAdvInfo == null) { return; }
				
				spIcon.spriteName = campSpcAdvInfo.GetIconName;
				spIcon.MakePixelPerfect();
				mName = campSpcAdvInfo.GetName;
				mTooltip = campSpcAdvInfo.GetTooltip;
			}				
			else {
				ItemInfo itemInfo = ItemTable.GetItemInfo(eventValue);
				if (itemInfo == null) { return; }
				
				spIcon.spriteName = itemInfo.icon_name;
				spIcon.MakePixelPerfect();
				mName = itemInfo.GetItemName;
				mTooltip = itemInfo.GetTooltip;
			}
		}
		
		if (mCallback != null) {
			mCallback(eventType, eventValue);
		}
	}
	
	// 箱型であるか検証
	private bool IsBoxingType ()
	{
		// Hidden event grades count as boxes; a type with no grade info counts as already open.
		CampaignEventGradeInfo info = CampaignEventGradeTable.GetCampaignEventGradeInfo(eventType);
		
		if (info != null) {
			return info.isHidden;
		}
		
		return false;
	}
	
	public void Click_Tip (Transform tf)
	{
		// Cards open the card detail window instead of a tooltip, and nothing happens for an
		// unknown card id.
		if (eventType == Adventure_EventType.eCard) {
			UITooltip.Hide();
			CardInfo cardInfo = CardTable.GetCardInfo(eventValue);
			if (cardInfo != null) {
				CardDetailUI cardDetailUI =	MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
				cardDetailUI.SetHero(true, cardInfo, 1, this.transform, true);
			}
		}
		else if (eventType == Adventure_EventType.eEquip || 
		         eventType == Adventure_EventType.eSpecial_Equip) {	// SpecialCampaignに対応。
			UITooltip.ShowEquipText(mData.sEquip, tf);
		}
		else {
			UITooltip.ShowItemText(mName, mTooltip, tf);
		}
	}
	
	// アニメーション後にUIButtonのdefaultColorのアルファを1に戻します。
	public void End_TweenAlpha (UIButton btn)
	{
		// Color is a struct, so the copy is changed and written back to apply the full alpha.
		Color color = btn.defaultColor;
		color.a = 1.0f;
		btn.defaultColor = color;
	}
}
