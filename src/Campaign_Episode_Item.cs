/*
 * Shows one episode entry: its title, a lock overlay, one strip of a shared background sheet, and
 * a special-stage icon when the episode has one. It also slides the entry into a stacked position
 * or back for the tab view. The last slide direction is remembered and decides whether the lock
 * can be skipped on the next SetItem.
 */
using UnityEngine;

public class Campaign_Episode_Item : MonoBehaviour
{
	readonly string TITLE_TEX_NAME = "img_chapter";

	#region Inspector
	
	[SerializeField] UITexture texBG;
	[SerializeField] UILabel lbName;
	
	[SerializeField] UISprite spSpecialIcon;

	[SerializeField] GameObject goLock;

	#endregion Inspector

	CampaignInfo mEpisodeInfo;
	bool mIsExtend;

	public CampaignInfo GetEpisodeInfo {get{return mEpisodeInfo;}}

	public void SetItem(CampaignInfo info, DifficultyType diffType, int passNum)
	{
		mEpisodeInfo = info;

		string title = MessageManager.GetMessage(info.title_ID);

		lbName.text = title;
		
		// While the entry is extended, the episode that matches passNum shows as unlocked whatever
		// the progress; all others follow IsActiveEpisode.
		if(mIsExtend == true && passNum == info.episode_num)
		{
			NGUITools.SetActive(goLock, false);
		}
		else
		{
			bool isLock = !UserInfo.Instance.IsActiveEpisode(diffType, info.episode_num);
			NGUITools.SetActive(goLock, isLock);
		}

		// Nine episodes share one sheet: episodes 1 to 9 use _00, and episodes 10 to 18 use _01.
		string texName = TITLE_TEX_NAME + string.Format("_{0:00}", (info.episode_num - 1) / 9);
		ImageManager.LoadImage(texBG, ImageManager.ImageType.Mini_BG, texName );

		float uvHeight = 1f / 9f;
		// Each episode takes one ninth of the sheet's height, counted from the top. Episode 1 uses
		// y from 8/9 to 1, and episode 9 uses y from 0 to 1/9.
		texBG.uvRect = new Rect(0f, 1f - (uvHeight * info.episode_num) , 1f, uvHeight);

		SetSpecialCampaign();
	}

	public void SetSpecialCampaign()
	{
		S_SpecialAdventure sSpecialInfo = UserInfo.Instance.SpecialAdventureList.Find(x => x.GetSpecialInfo != null 
		                                                                              	&& x.GetSpecialInfo.episode_num == mEpisodeInfo.episode_num
		                                                                              	&& x.GetSpecialInfo.difficulty == mEpisodeInfo.difficulty);
		if(sSpecialInfo != null)
		{
			NGUITools.SetActive(spSpecialIcon.gameObject, true);
			spSpecialIcon.spriteName = sSpecialInfo.GetSpecialInfo.GetIconName;
		}
		else
		{
			NGUITools.SetActive(spSpecialIcon.gameObject, false);
		}
	}

	public void ExtendUI(bool isEpisode)
	{
		// When isEpisode is true, entries stack: episode 3 slides to y -124 (two rows of 62) over
		// 0.5s. When false, each entry slides back to the origin from where it currently is.
		mIsExtend = !isEpisode;

		if(isEpisode == true)
		{
			TweenPosition tween = TweenPosition.Begin(gameObject, 0.5f, Vector3.down * (mEpisodeInfo.episode_num - 1) * 62f);
			tween.method = UITweener.Method.EaseInOut;
		}
		else
		{
			TweenPosition tween = TweenPosition.Begin(gameObject, 0.5f, Vector3.zero);
			tween.method = UITweener.Method.EaseInOut;
			tween.from = transform.localPosition;
		}
	}
}
