/*
 * Draws one equipped-item slot in the character popup. SetEquip shows the item's icon, stars,
 * frame and "+n" level, and SetEmpty hides the icon, sets the off frame and clears currEquip. A
 * click advances the upgrade tutorial, then asks Hero_Item to show the tooltip for currEquip.
 */
using UnityEngine;

// 캐릭터 팝업 착용 장비 아이템
public class Hero_Item_Wear : MonoBehaviour
{
	// private members.
	[SerializeField]
	private UITexture	texIcon;
	[SerializeField]
	private UISprite	spStar;
	[SerializeField]
	private UISprite	spBorder;				// "frame_item_on" or "frame_item_off"
	[SerializeField]
	private UILabel		lbLevel;

	private Hero_Item		scItem;
	private S_EquipInfo		currEquip;

	// public functions.
	public void SetEquip(Hero_Item ui, S_EquipInfo equip)
	{
		scItem = ui;
		currEquip = equip;

		NGUITools.SetActive(texIcon.gameObject, true);
		ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, currEquip.equipInfo.icon_name);
		Utility.SetItemStar(spStar, currEquip.equipInfo);
		spBorder.spriteName = currEquip.equipInfo.GetEquipFrame;
		// Level text is blank for an item that has not been upgraded.
		lbLevel.text = currEquip.upgrade_count <= 0 ? string.Empty : ("+" + currEquip.upgrade_count.ToString());
	}

	public void SetEmpty()
	{
		currEquip = null;
		NGUITools.SetActive(texIcon.gameObject, false);
		// The star and level are not cleared here.
		spBorder.spriteName = "frame_item_off";
	}

	public void Click_Equip()
	{
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(new TutorialType[] { TutorialType.UpgradeEquip, TutorialType.UpgradeEquip_Main }))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}

		// currEquip is null for an empty slot, and it is passed to the tooltip as is.
		scItem.ShowEquipTooltip(true, currEquip, null);
	}
}
