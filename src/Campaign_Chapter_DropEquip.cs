/*
 * Shows the equipment a chapter can drop, with its icon, frame and stars, and keeps a message ID
 * for its tooltip.
 */
using UnityEngine;

public class Campaign_Chapter_DropEquip : MonoBehaviour
{
#region Inspector
	
	[SerializeField] UITexture texEquipIcon;
	[SerializeField] UISprite spFrame;
	[SerializeField] UISprite spStar;
	
#endregion Inspector

	int mTipId = 0;

	public bool SetDropEquip(int equipIndex, int tip)
	{
		// The tip ID is stored before the lookup, so it stays current even when no equipment is
		// found and false is returned.
		mTipId = tip;

		EquipInfo equipInfo = EquipTable.GetEquipInfo(equipIndex);

		if(equipInfo == null)
			return false;
		
		ImageManager.LoadImage(texEquipIcon, ImageManager.ImageType.EquipIcon, equipInfo.icon_name);
		spFrame.spriteName = equipInfo.GetEquipFrame;
		
		Utility.SetItemStar(spStar, equipInfo);

		return true;
	}

	public void Show_Tooltip(Transform tf)
	{
		// A tip ID of 0 means the item has no tooltip.
		if(mTipId == 0)
		{
			UITooltip.Hide();
			return;
		}
		
		string msg = MessageManager.GetMessage(mTipId);
		
		UITooltip.ShowSimpleText(msg, tf);
	}
}
