/*
 * Shows one equipment entry as an icon, frame, star sprite and upgrade-count label, and hands
 * itself to CardDetail_Equip.onClickDelegate when clicked. SetEquip stores the S_EquipInfo that
 * GetSEquipInfo returns and clears the selection highlight.
 */
using UnityEngine;

public class Card_Equip_Item : MonoBehaviour {
	[SerializeField] private UITexture texIcon;
	[SerializeField] private UISprite spFrame;
	[SerializeField] private UILabel lbLevel;
	[SerializeField] private UISprite spStar;
	[SerializeField] private GameObject goSelect;

	public S_EquipInfo	mS_EquipInfo;
	public S_EquipInfo	GetSEquipInfo { get { return mS_EquipInfo; } }
	
	public bool IsSelect {
		set{ NGUITools.SetActive(goSelect, value); }
	}
	
	public void SetEquip(S_EquipInfo sInfo) {
		mS_EquipInfo = sInfo;
		
		ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, sInfo.equipInfo.icon_name);
		
		// An upgrade_count of 0 hides the level label, though its text is still set to "0" below.
		NGUITools.SetActive(lbLevel.gameObject, sInfo.upgrade_count > 0);
		
		lbLevel.text = sInfo.upgrade_count.ToString();
		
		spFrame.spriteName = sInfo.equipInfo.GetEquipFrame;
		
		Utility.SetItemStar(spStar, sInfo.equipInfo);
		
		IsSelect = false;
	}
	
	public void OnClick_Equip() {
		CardDetail_Equip.onClickDelegate(this);
	}
}
