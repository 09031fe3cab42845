using UnityEngine;

/// <summary>
/// One row of a region's ranking: rank, leader hero, nickname, level, point and wins and losses.
/// </summary>
public class WorldRecord_Ranking_Item : MonoBehaviour
{
	[SerializeField] UILabel lbRanking = null;
	[SerializeField] UITexture texLeader = null;
	[SerializeField] UILabel lbNickName = null;
	[SerializeField] UILabel lbLevel = null;
	[SerializeField] UILabel lbPoint = null;
	[SerializeField] UILabel lbRecord = null;

	public void Set_Ranking(S_WorldConquest.RankingData data)
	{
		lbRanking.text = data.ranking.ToString();
		ImageManager.LoadHeroMiniImage(texLeader, data.leader_index);
		lbNickName.text = data.nick;
		lbLevel.text = data.level.ToString();
		lbPoint.text = Utility.InsertComma(data.point);
		lbRecord.text = string.Format("{0} / {1}", data.win, data.lose);
	}
}
