using UnityEngine;

/// <summary>
/// Reward tab of the record popup: the player's grade, point and record in the region, and the
/// time left in the season whose end pays the rewards.
/// </summary>
public class WorldRecord_Reward : MonoBehaviour
{
	[SerializeField] UILabel lbGrade = null;
	[SerializeField] UILabel lbPoint = null;
	[SerializeField] UILabel lbRecord = null;
	[SerializeField] UILabel lbRemainTime = null;

	public void Update_UI(RegionType region)
	{
		S_WorldConquest info = MonoSingleton<UserInfo>.Instance.WCInfo;
		S_WorldConquest.WorldConquestData data = info.GetData(region);

		lbGrade.text = data.grade.ToString();
		lbPoint.text = Utility.InsertComma(data.Point);
		lbRecord.text = string.Format("{0} / {1}", data.win, data.lose);
		lbRemainTime.text = System.TimeSpan.FromSeconds(Mathf.Max(0, info.Status.CurrSeasonRemain)).ToString();
	}
}
