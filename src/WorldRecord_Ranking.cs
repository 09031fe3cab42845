using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ranking tab of the record popup: a region's ranking through a recycled list, asked from the
/// server again once its refresh timer has run out.
/// </summary>
public class WorldRecord_Ranking : MonoBehaviour
{
	[SerializeField] UIRecycle reRoot = null;

	WorldRecord_Ranking_Item[] mShowUIs;
	RegionType mRegion;

	public void Create()
	{
		reRoot.Create(Update_Visible);
		mShowUIs = reRoot.GetComponentsInChildren<WorldRecord_Ranking_Item>(true);
	}

	public void Update_UI(RegionType region)
	{
		mRegion = region;

		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.WORLDCONQUEST_REFRESH_RANK, (int)mRegion))
		{
			Update_Rank();
			return;
		}

		GetWCRankingPacket rank = new GetWCRankingPacket(mRegion);
		MonoSingleton<NetworkManager>.Instance.Send(rank, (Packet packet) =>
		{
			GetWCRankingPacket p = new GetWCRankingPacket(packet, region);
			if (p.ErrorCode == 0)
				Update_Rank();
		});
	}

	void Update_Rank()
	{
		reRoot.SetMaxCount = MonoSingleton<UserInfo>.Instance.WCInfo.GetRankingList(mRegion).Count;
		reRoot.ResetPosition();
	}

	void Update_Visible(GameObject go, int wrapIndex, int realIndex)
	{
		List<S_WorldConquest.RankingData> data = MonoSingleton<UserInfo>.Instance.WCInfo.GetRankingList(mRegion);
		if (realIndex < data.Count)
			mShowUIs[wrapIndex].Set_Ranking(data[realIndex]);
	}
}
