/*
 * Manages the episode list and the campaign event panels. Init_UI caches both sets of slots.
 * Update_UI fills the first slots with one difficulty's episodes, and later calls that refresh
 * special icons or the tab layout touch only those slots. Update_Event_UI fills one panel per
 * active event and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class Campaign_Episode : MonoBehaviour
{
	#region Inspector

	[SerializeField] GameObject goEpidoseRoot;
	[SerializeField] GameObject goEventRoot;

	#endregion Inspector

	Campaign_Episode_Item[] episodeList;
	Campaign_Episode_ADEvent[] adEvents;
	int mEpisodeCount = 0;

	public Campaign_Episode_Item GetEpisodeItem(int episode_num)
	{
		// Episode numbers start at 1, so episode 1 is slot 0.
		return episodeList [episode_num - 1];
	}
	
	public void Init_UI()
	{
		episodeList = goEpidoseRoot.GetComponentsInChildren<Campaign_Episode_Item>(true);
		adEvents = goEventRoot.GetComponentsInChildren<Campaign_Episode_ADEvent>(true);
	}

	public void Update_UI(DifficultyType currDiff, int passNum)
	{
		List<CampaignInfo> list = CampaignTable.GetEpisodeList(currDiff);

		if(list == null)
			return;

		// Only the first mEpisodeCount slots get data, and the special icon refresh and the tab's
		// slide are limited to them.
		mEpisodeCount = list.Count;

		for(int i = 0; i < mEpisodeCount; ++i)
		{
			CampaignInfo episode = list[i];
			episodeList[i].SetItem(episode, currDiff, passNum);
		}
	}

	public void Update_Event_UI()
	{
		int index = 0;

		// Events fill panels in the dictionary's enumeration order. The number of events must not
		// exceed the number of panels.
		foreach(KeyValuePair<long, S_CampaignEvent> item in UserInfo.Instance.CampaignEventList)
		{
			adEvents[index].SetItem(item.Value);
			NGUITools.SetActive(adEvents[index].gameObject, true);
			index++;
		}

		for(; index < adEvents.Length; ++index)
		{
			NGUITools.SetActive(adEvents[index].gameObject, false);
		}
	}

	public void Update_SpecialCampaign()
	{
		for(int i = 0; i < mEpisodeCount; ++i)
		{
			episodeList[i].SetSpecialCampaign();
		}
	}

	public void Update_TabUI(bool isEpisode)
	{
		for(int i = 0; i < mEpisodeCount; ++i)
		{
			episodeList[i].ExtendUI(isEpisode);
		}
	}
}
