/*
 * Plays the banner for a special adventure found during a campaign. It looks up the entry and,
 * with the UI locked, shows its type icon and localized name and description for five seconds. It
 * then stops the animator and particles. Next it shrinks, moves and fades the banner toward the
 * result screen's special-adventure button, then tells that screen to show it.
 */
using UnityEngine;
using System.Collections;

public class AdventureResult_SpecialEvent : MonoBehaviour
{
	[SerializeField] private UILabel lbSpecialName;
	[SerializeField] private UILabel lbSpecialDesc;
	[SerializeField] private UISprite spIcon;
	[SerializeField] private ParticleSystem[] partilces;
	[SerializeField] private Animator anim;

	private CampaignSpcAdvInfo mInfo;
	
	public IEnumerator ShowSpecialAdventure(AdventureResultUI uiResult, int eventIndex)
	{
		mInfo = CampaignSpcAdvTable.GetCampaignSpcAdvInfo(eventIndex);
		// An unknown index ends the coroutine at once, without locking or showing anything.
		if (mInfo != null) {
			// Block UI until closing is complete.
			UIManager.Instance.Lock("SpecialEvent");
			
			SetResultIcon();
			SetResultName();
			yield return new WaitForSeconds(5.0f);
			
			anim.enabled = false;
			CloseParticle();
			
			// Scale, move and fade run together over the same 0.33 seconds that the wait below
			// covers.
			TweenScale.Begin(gameObject, 0.33f, Vector3.one * 0.15f);
			TweenPosition.Begin(gameObject, 0.33f, uiResult.GetSpecialAdvBtnPos, true);
			TweenAlpha.Begin(gameObject, 0.33f, 0.0f);
			
			yield return new WaitForSeconds(0.33f);
			
			uiResult.Show_SpecialAdv();
			UIManager.Instance.UnLock("SpecialEvent");
		}
	}
	
	private void SetResultIcon()
	{
		// Types without a case leave the sprite unchanged.
		switch(mInfo.type) {
		case CampaignSpcAdvInfo.SpcAdvType.GOLD:
			spIcon.spriteName = "icon_sadv_gold";
			break;
			
		case CampaignSpcAdvInfo.SpcAdvType.XP:
			spIcon.spriteName = "icon_sadv_xp";
			break;
			
		case CampaignSpcAdvInfo.SpcAdvType.STONE:
			spIcon.spriteName = "icon_sadv_growth";
			break;
			
		case CampaignSpcAdvInfo.SpcAdvType.BUFF:
			spIcon.spriteName = "icon_sadv_buff";
			break;
			
		case CampaignSpcAdvInfo.SpcAdvType.EQUIP:
			spIcon.spriteName = "icon_sadv_equip";
			break;
		}		
	}
	
	private void SetResultName()
	{
		lbSpecialName.text = MessageManager.GetMessage(MessageID.eEpisode_Find_SpecialAdv, new object[] {mInfo.GetName});
		// Difficulty names are read from consecutive message IDs starting at 104001 for difficulty
		// 1, so difficulty 3 reads 104003.
		string difficulty = MessageManager.GetMessage((MessageID)(104001 + mInfo.difficulty - 1));
		lbSpecialDesc.text = MessageManager.GetMessage(MessageID.eEpisode_Find_SpecialAdv_Desc, new object[] {mInfo.episode_num, difficulty, mInfo.GetName});
	}

	private void CloseParticle()
	{
		for(int cnt = 0; cnt < partilces.Length; cnt++) {
			partilces[cnt].Stop(true);
		}
	}
}
