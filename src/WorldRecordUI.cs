/*
 * Switches among the history, ranking and reward sub-panels for one region. Set_Tab stores the
 * region first, because each Toggle_ method passes mSelectRegion to the panel it shows.
 */
using UnityEngine;

public class WorldRecordUI : UIBase {
	[SerializeField]
	private WorldRecord_History scHistory;
	[SerializeField]
	private WorldRecord_Ranking scRanking;
	[SerializeField]
	private WorldRecord_Reward scReward;
	
	[SerializeField]
	private GameObject[] tabOn;
	
	
	private RegionType mSelectRegion;
	
	
	public override void Create()
	{
		base.Create();
		
		// Only the ranking panel gets a Create call here.
		scRanking.Create();
	}
	
	
	public void Set_Tab(int tab, RegionType region)
	{
		mSelectRegion = region;
		
		if(tab == 0)
			Toggle_History();
		else if(tab == 1)
			Toggle_Ranking();
		else if(tab == 2)
			Toggle_Reward();
		
		// The chosen Toggle_ method has already set the tab markers. This call repeats that, and
		// for a tab outside 0 to 2 it turns every marker off.
		Update_Tab(tab);
	}
	
	void Update_Tab(int tab)
	{
		for(int i = 0 ; i < tabOn.Length ; ++i)
		{
			NGUITools.SetActive(tabOn[i], i == tab);
		}
	}
	
	public void Toggle_History()
	{
		NGUITools.SetActive(scHistory.gameObject, true);
		NGUITools.SetActive(scRanking.gameObject, false);
		NGUITools.SetActive(scReward.gameObject, false);
		
		scHistory.Update_UI(mSelectRegion);
		Update_Tab(0);
	}
	
	public void Toggle_Ranking()
	{
		NGUITools.SetActive(scHistory.gameObject, false);
		NGUITools.SetActive(scRanking.gameObject, true);
		NGUITools.SetActive(scReward.gameObject, false);

		scRanking.Update_UI(mSelectRegion);
		Update_Tab(1);
	}
	
	public void Toggle_Reward()
	{
		NGUITools.SetActive(scHistory.gameObject, false);
		NGUITools.SetActive(scRanking.gameObject, false);
		NGUITools.SetActive(scReward.gameObject, true);

		scReward.Update_UI(mSelectRegion);
		Update_Tab(2);
	}
}
