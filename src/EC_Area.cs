/*
 * Lays out one area of the stage map. It loads the background and road images named by the area
 * number, then gives each child stage its overall index and its position. Init must run first to
 * collect the stages, including inactive ones.
 */
using UnityEngine;

public class EC_Area : MonoBehaviour
{
	[SerializeField] private UITexture		texBG				= null;
	[SerializeField] private UITexture		texRoad				= null;

	[SerializeField] private GameObject		goStageRoot			= null;


	EC_Stage[]	mStages = null;


	public int GetTextureWidth
	{
		get
		{ return texBG.width; }
	}

	public void Init()
	{
		mStages = goStageRoot.GetComponentsInChildren<EC_Stage>(true);
	}

	public void Set_AreaUI(int area, EC_Stage_Pos.PosInfo posInfo)
	{
		// The area number is padded to two digits, e.g. area 3 gives the suffix 03.
		string bgName = "img_storystage_back_" + string.Format("{0:00}", area);
		ImageManager.LoadImage(texBG, ImageManager.ImageType.BG, bgName);

		string roadName = "img_storystage_line_" + string.Format("{0:00}", area);
		ImageManager.LoadImage(texRoad, ImageManager.ImageType.Environment, roadName);
		texRoad.transform.localPosition = posInfo.v3RoadPos;

		// Need To Count Index
		int index = (area - 1) * 9 + 1;

		// Each area holds nine stages, so area 2 starts at stage 10 and its stages take
		// consecutive indexes from there.
		for (int i = 0; i < mStages.Length; ++i)
		{
			mStages[i].SetStage(index + i, UIInvert.InvertVector3(posInfo.v3Pos[i]));
		}
	}

	public void Update_AreaUI()
	{
		for (int i = 0; i < mStages.Length; ++i)
		{
			mStages[i].Update_BattleState();
		}
	}
}
