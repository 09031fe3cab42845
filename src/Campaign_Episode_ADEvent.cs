/*
 * Fills one campaign event panel. Its background image, title and stage label are chosen by event
 * type, and it shows the event's buff icon with a tooltip for that buff.
 */
using UnityEngine;

public class Campaign_Episode_ADEvent : MonoBehaviour
{
	readonly string EVENT_TEXE_NAME = "img_ad_event";

#region Inspector

	[SerializeField] UITexture texBG;
	[SerializeField] UISprite spBuffIcon;

	[SerializeField] UILabel lbTitle;
	[SerializeField] UILabel lbStageNum;
	
#endregion Inspector

	CampaignBuffInfo mBuffInfo;

	public void SetItem(S_CampaignEvent info)
	{
		mBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(info.buff_index);

		string texName = string.Empty;

		// BATTLE_CHANGE events set no texture name and no labels, so the labels keep their
		// previous text.
		if(info.event_type == (int)Campaign_EventType.BATTLE_CHANGE)
		{
		}
		else if(info.event_type == (int)Campaign_EventType.FIND_EPISODE)
		{
			// The background name gets a two-digit suffix; for example, event index 3 gives _03.
			texName = EVENT_TEXE_NAME + string.Format("_{0:00}", info.event_index);
			lbTitle.text = MessageManager.GetMessage(MessageID.eEpisode_Episode);
			lbStageNum.text = info.event_index.ToString();
		}
		else if(info.event_type == (int)Campaign_EventType.FIND_CHAPTER)
		{
			// For chapter events the index points to a campaign entry, and the label reads
			// episode-chapter, such as 2-5.
			CampaignInfo camp = CampaignTable.GetCampaignInfo(info.event_index);

			texName = EVENT_TEXE_NAME + string.Format("_{0:00}", camp.episode_num);
			lbTitle.text = MessageManager.GetMessage(MessageID.eEpisode_Chapter);
			lbStageNum.text = string.Format("{0}-{1}", camp.episode_num, camp.chapter_num);
		}

		ImageManager.LoadImage(texBG, ImageManager.ImageType.Mini_BG, texName);
		spBuffIcon.spriteName = mBuffInfo.iconName;
	}

	void Click_TooltipIcon(Transform tf)
	{
		UITooltip.ShowItemText(mBuffInfo.GetName, mBuffInfo.GetTip, tf);
	}
}
