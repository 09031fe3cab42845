/*
 * Shows ranking lists per region in a recycling scroll list. Each tab sets mRegion, then reuses
 * the cached list while that region's rank refresh timer still runs, or requests a new one.
 * Update_Rank sets the list length, and Update_Visible fills each recycled row from the cached
 * list on demand.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldRankUI : UIBase {
	[SerializeField]
	private GameObject[] tabOn;


	[SerializeField]
	private UIRecycle reRoot;

	/// <summary>
	/// Row components in child order. UIRecycle's wrapIndex is used as the index into this array.
	/// </summary>
	private WorldRecord_Ranking_Item[] mShowUIs;

	private RegionType mRegion;


	public override void Create()
	{
		base.Create();
		reRoot.Create(Update_Visible);
		mShowUIs = reRoot.GetComponentsInChildren<WorldRecord_Ranking_Item>(true);
	}

	private void Update_Visible(GameObject go, int wrapIndex, int realIndex)
	{
		List<S_WorldConquest.RankingData> data = MonoSingleton<UserInfo>.Instance.WCInfo.GetRankingList(mRegion);

		// Rows past the end of the list are left unchanged.
		if(data.Count > realIndex)
		{
			S_WorldConquest.RankingData temp = data[realIndex];
			WorldRecord_Ranking_Item item = mShowUIs[wrapIndex];
			item.Set_Ranking(temp);
		}
	}

	/// <summary> 해당 탭을 보여준다 </summary>
	public void Set_Tab(RegionType region)
	{
		if(region == RegionType.EAST)
			Toggle_East();
		else if(region == RegionType.WEST)
			Toggle_West();
		else if(region == RegionType.COLOSSEUM)
			Toggle_Colosseum();
	}

	void Update_Tab(RegionType region)
	{
		// The tab index is the region's numeric value minus one, so a value of 2 lights tabOn[1].
		int index = (int)region - 1;
		for(int i = 0 ; i < tabOn.Length ; ++i)
		{
			NGUITools.SetActive(tabOn[i], i == index);
		}
	}

	void Update_UI()
	{
		// 시간 유효 -> 기존 정보로 갱신
		if(MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.WORLDCONQUEST_REFRESH_RANK, (int)mRegion))
		{
			Update_Rank();
		}
		// 기간만료
		else
		{
			GetWCRankingPacket rank = new GetWCRankingPacket(mRegion);
			MonoSingleton<NetworkManager>.Instance.Send(rank, (Packet packet)=>
			{
				GetWCRankingPacket p = new GetWCRankingPacket(packet, mRegion);
				if(p.ErrorCode == 0)
				{
					Update_Rank();
				}
			});
		}
	}


	private void Update_Rank()
	{
		List<S_WorldConquest.RankingData> data = MonoSingleton<UserInfo>.Instance.WCInfo.GetRankingList(mRegion);
		reRoot.SetMaxCount = data.Count;
		reRoot.ResetPosition();
	}


	#region EVENT

	public void Toggle_East()
	{
		mRegion = RegionType.EAST;
		Update_UI();
		Update_Tab(RegionType.EAST);
	}

	public void Toggle_West()
	{
		mRegion = RegionType.WEST;
		Update_UI();
		Update_Tab(RegionType.WEST);
	}

	public void Toggle_Colosseum()
	{
		mRegion = RegionType.COLOSSEUM;
		Update_UI();
		Update_Tab(RegionType.COLOSSEUM);
	}
	#endregion


}
