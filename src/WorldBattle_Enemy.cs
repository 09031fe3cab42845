/*
 * Displays one opponent entry on the region screen: thumbnail, points, level, name, a frame chosen
 * by colosseum or world mode, and a result overlay once that opponent has been fought. EnemyNum
 * keeps the list position, so WorldBattleUI.Toogle_Enemy can map a toggle back to its opponent.
 */
using UnityEngine;

public class WorldBattle_Enemy : MonoBehaviour {
	[SerializeField]
	private UITexture texThumnail;
	[SerializeField]
	private UILabel lbWinPoint;
	[SerializeField]
	private UILabel lbLevel;
	[SerializeField]
	private UILabel lbName;

	[SerializeField]
	private GameObject goBattleEnd;
	[SerializeField]
	private UISprite spResult;

	[SerializeField]
	private UIToggle toggle;
	[SerializeField]
	private UISprite spFrame;
	
	[System.NonSerialized]
	public int EnemyNum;


	public void Set_Enemy(int num, S_WorldConquest.OpponentData data, bool isColosseum)
	{
		EnemyNum = num;
		ImageManager.LoadHeroMiniImage(texThumnail, data.rci);
		// "{0:n0}" adds group separators without decimals, so 12345 gives "12,345" in an English
		// culture.
		lbWinPoint.text = string.Format("{0:n0}", data.point);
		lbLevel.text = data.user_level.ToString();
		lbName.text = data.user_name;
		spFrame.spriteName = isColosseum ? "frame_colosseumuser_nor" : "frame_areauser_nor";

		if(data.result == S_WorldConquest.ResultType.NONE)
		{
			NGUITools.SetActive(goBattleEnd, false);
		}
		else
		{
			NGUITools.SetActive(goBattleEnd, true);
			if(data.result == S_WorldConquest.ResultType.WIN)
				spResult.spriteName = "img_area_win";
			else if(data.result == S_WorldConquest.ResultType.LOSE)
				spResult.spriteName = "img_area_lose";
			else if(data.result == S_WorldConquest.ResultType.DRAW)
				spResult.spriteName = "img_area_draw";
			// Resizes the sprite to the new image's native size.
			spResult.MakePixelPerfect();
		}
	}

	public void Select()
	{
		toggle.value = true;
	}

	public void Clear()
	{
		texThumnail.mainTexture = null;
		lbWinPoint.text = string.Empty;
		lbLevel.text = string.Empty;
		lbName.text = string.Empty;
		// Clear leaves EnemyNum, the frame sprite and the toggle state as they were.
		NGUITools.SetActive(goBattleEnd, false);
	}
}
