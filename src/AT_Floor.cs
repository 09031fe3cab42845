/*
 * Draws one floor button of the tower map, using the table entry for a difficulty and floor
 * together with the player's cleared index. Update_UI derives three states. A floor is cleared
 * when its index is at or below clearIndex. It is current when it is the next index, or floor 1
 * when nothing is cleared. Otherwise it is locked. Boss and middle-boss floors also set their wing
 * sprites, and boss floors show the first-clear name. Clicking opens the ready screen for the same
 * entry.
 */
using UnityEngine;

public class AT_Floor : MonoBehaviour
{
	[SerializeField]
	private UIButton btnMain;

	[SerializeField]
	private UISprite spMainIcon;

	[SerializeField]
	private UILabel lbFloorNum;

	[SerializeField]
	private GameObject goLock;

	[SerializeField]
	private GameObject goClear;

	[SerializeField]
	private GameObject goArrow;

	[SerializeField]
	private GameObject goMiddleBoss;

	[SerializeField]
	private GameObject goBoss;

	[SerializeField]
	private UISprite[] spMiddleBossWing;

	[SerializeField]
	private UISprite[] spBossWing;

	[SerializeField]
	private UILabel lbFirstClear;

	private AbyssTowerInfo mTowerInfo;

	public void SetFloor(DifficultyType diff, int floor, int clearIndex)
	{
		mTowerInfo = AbyssTowerTable.GetAbyssTowerInfo(diff, floor);
		
		Update_UI(clearIndex);
	}

	private void Update_UI(int clearIndex)
	{
		// Example: with clearIndex 12, entries with index 1 to 12 are cleared, index 13 is current
		// and shows the arrow, and higher indexes are locked.
		bool bClear = mTowerInfo.index <= clearIndex;
		NGUITools.SetActive(goClear, bClear);

		bool bOn = clearIndex == 0 && mTowerInfo.floor == 1 ||
			clearIndex + 1 == mTowerInfo.index;
		NGUITools.SetActive(goArrow, bOn);

		bool bLock = bClear == false && bOn == false;
		// goLock shows on both locked and cleared floors; only the current floor hides it.
		NGUITools.SetActive(goLock, (bLock || bClear));

		// Locked floors show no number.
		lbFloorNum.text = (bLock) ? string.Empty : mTowerInfo.floor.ToString();
		
		spMainIcon.spriteName = 
			bOn ? "btn_towerstage_over" : (bClear ? "btn_towerstage_nor" : "btn_towerstage_dis");

		btnMain.normalSprite = spMainIcon.spriteName;

		bool isBoss = mTowerInfo.IsBoss;
		bool isMiddleBoss = mTowerInfo.IsMiddleBoss;
		NGUITools.SetActive(goMiddleBoss, isMiddleBoss);
		NGUITools.SetActive(goBoss, isBoss);

		if(isBoss || isMiddleBoss)
		{
			// Two wings are set per boss, so whichever wing array is used must hold at least two
			// sprites.
			for(int i=0; i<2; i++)
			{
				if( isBoss )
				{
					spBossWing[i].spriteName = 
						string.Format("img_wing_lastboss_{0}", bClear ? "on" : "off");
				}
				else if( isMiddleBoss )
				{
					spMiddleBossWing[i].spriteName = 
						string.Format("img_wing_boss_{0}", bClear ? "on" : "off");
				}
			}

			if( isBoss == true )
				lbFirstClear.text =
					MonoSingleton<UserInfo>.Instance.ATInfo.GetFirstClearName(mTowerInfo.index, mTowerInfo.floor);
		}
	}

	public void OnClick_Floor()
	{
		AbyssTowerReadyUI scUI = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.AbyssTowerReadyUI, UI_ID.None ) as AbyssTowerReadyUI;
		scUI.SetUI( mTowerInfo );
	}
}
