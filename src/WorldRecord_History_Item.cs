using UnityEngine;

/// <summary>
/// One match of a region's history: the opponent, the point won or lost, and the revenge button
/// for a match that was lost and not yet avenged.
/// </summary>
public class WorldRecord_History_Item : MonoBehaviour
{
	[SerializeField] UITexture texLeader = null;
	[SerializeField] UILabel lbNickName = null;
	[SerializeField] UILabel lbLevel = null;
	[SerializeField] UILabel lbPoint = null;
	[SerializeField] GameObject goWin = null;
	[SerializeField] GameObject goLose = null;
	[SerializeField] UIButton btnRevenge = null;

	S_WorldConquest.HistoryData mData;
	System.Action<S_WorldConquest.HistoryData> mRevengeCallback;

	public void Set_History(S_WorldConquest.HistoryData data, System.Action<S_WorldConquest.HistoryData> revengeCallback)
	{
		mData = data;
		mRevengeCallback = revengeCallback;

		bool isWin = data.result == (int)S_WorldConquest.ResultType.WIN;
		ImageManager.LoadHeroMiniImage(texLeader, data.leader_index);
		lbNickName.text = data.nick;
		lbLevel.text = data.level.ToString();
		lbPoint.text = data.point.ToString();
		NGUITools.SetActive(goWin, isWin);
		NGUITools.SetActive(goLose, !isWin);
		NGUITools.SetActive(btnRevenge.gameObject, !isWin && !data.revenge);
	}

	public void Click_Revenge()
	{
		if (mRevengeCallback != null)
			mRevengeCallback(mData);
	}
}
