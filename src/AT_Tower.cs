/*
 * Shows one ten-floor segment ("step") of the tower: the tower image, a background and the floor
 * buttons found under goFloorRoot. Create must run before Update_UI or SetTower, because it caches
 * the transform and the floor components. Step 9 loads the top tower image, and step 0 also shows
 * a foreground layer. When moving, the segment is placed at step times the background height.
 */
using UnityEngine;

public class AT_Tower : MonoBehaviour
{
	[SerializeField]
	private UITexture texTower;

	[SerializeField]
	private UITexture texBG;

	[SerializeField]
	private UITexture texBGFoward;

	[SerializeField]
	private GameObject goFloorRoot;

	private Transform mTrans;
	private AT_Floor[] mFloorUIs;
	private bool mIsStarted = false;

	public bool IsStarted { get { return mIsStarted; } }
	public int GetHeight { get { return texBG.height; } }
	public Texture GetBGTexture { get { return texBG.mainTexture; } }

	public Texture GetBGFowardTexture { get { return texBGFoward.mainTexture; } }

	public void Create()
	{
		mTrans = transform;

		mFloorUIs = goFloorRoot.GetComponentsInChildren<AT_Floor>(true);
	}

	void Start()
	{
		mIsStarted = true;
	}

	public void Update_UI(DifficultyType diff, int step, bool isMove)
	{
		SetTower(diff, step);
		SetBG(diff, step);

		if (isMove == true)
		{
			SetPosition(diff, step);
		}
	}

	public void SetTower(DifficultyType diff, int step)
	{
		string towerName = (step == 9) ? "img_tower_top" : "img_tower_common";
		ImageManager.LoadImage(texTower, ImageManager.ImageType.Environment, towerName);

		int clearIndex = MonoSingleton<UserInfo>.Instance.ATInfo.GetClearIndex(diff);
		for (int i = 0; i < mFloorUIs.Length; i++ )
		{
			// Example: step 2 numbers the buttons 21, 22 and so on, in the order
			// GetComponentsInChildren returned them.
			int floor = (step * 10) + i + 1;
			mFloorUIs[i].SetFloor(diff, floor, clearIndex);
		}
	}

	public void SetBG(DifficultyType diff, int step)
	{
		string spriteName = AbyssTowerUI.GetBGName(diff, step);
		if (string.IsNullOrEmpty(spriteName) == false)
		{
			ImageManager.LoadImage(texBG, ImageManager.ImageType.Environment, spriteName);
		}

		// The foreground texture is loaded even when it is hidden because step is not 0.
		bool bShowFoward = step == 0;
		string fowardSpriteName = AbyssTowerUI.GetBGFowardName(diff);
		NGUITools.SetActive(texBGFoward.gameObject, bShowFoward);
		ImageManager.LoadImage(texBGFoward, ImageManager.ImageType.Environment, fowardSpriteName);
	}

	public void SetPosition(DifficultyType diff, int step)
	{
		// Example: step 3 with a background height of 1024 puts the segment at y 3072.
		mTrans.localPosition = Vector3.up * step * texBG.height;
	}

	/// <summary>
	/// When able is true, the background returns under this tower at its origin. Otherwise it moves
	/// under the given parent, and Unity's parent setter keeps its world position.
	/// </summary>
	public void SetMoveableBG(bool able, Transform parent = null)
	{
		if( able == true )
		{
			texBG.transform.parent = transform;
			texBG.transform.localPosition = Vector3.zero;
		}
		else
		{
			texBG.transform.parent = parent;
		}
	}

	public void ChangeDiff(DifficultyType diff, int step)
	{
		SetBG(diff, step);

		// Fades the new background in from fully transparent to opaque over 0.5 seconds.
		TweenAlpha tAlpha = TweenAlpha.Begin( texBG.gameObject, 0.5f, 1f );
		tAlpha.from = 0f;
	}
}
