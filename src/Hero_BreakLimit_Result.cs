using UnityEngine;

public class Hero_BreakLimit_Result : MonoBehaviour {
	[SerializeField] UILabel		lbPrevCount;	// 진화 전 단계
	[SerializeField] UILabel		lbPrevBonus;	// 진화 전 보너스
	[SerializeField] UILabel		lbNextCount;	// 진화 후 단계
	[SerializeField] UILabel		lbNextBonus;	// 진화 후 보너스

	/// <summary>
	/// breakLimitCount is the count before the raise; the next bonus is taken from info at that
	/// index, or 0% when info is null.
	/// </summary>
	public void SetResult( int breakLimitCount, int bonusStat, BreakLimitInfo info ) {
		lbPrevCount.text		= breakLimitCount.ToString( );
		lbNextCount.text		= ( breakLimitCount + 1 ).ToString( );
		lbPrevBonus.text		= bonusStat.ToString() + "%";
		int statUp				= info != null ? info.stat_up_values[ breakLimitCount ] : 0;
		lbNextBonus.text		= statUp.ToString() + "%";
	}
}
