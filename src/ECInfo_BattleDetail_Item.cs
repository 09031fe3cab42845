/*
 * Shows one user's rank, nickname and point share in a battle detail row, and on click opens that
 * user's status screen for the stored battle id.
 */
using UnityEngine;


public class ECInfo_BattleDetail_Item : MonoBehaviour
{
	[SerializeField]
	private UILabel		lbRank;
	[SerializeField]
	private UILabel		lbName;
	[SerializeField]
	private UILabel		lbPoint;
	[SerializeField]
	private GameObject	goAttacking;


	private S_ECDetailUserInfo	mDetailInfo;
	private long				mDUID;

	//===================================================================================
	public void SetDetail( S_ECDetailUserInfo info, long duid, int rank, float totalHP, bool isAttacking)
	{
		mDetailInfo	= info;
		mDUID		= duid;
		lbRank.text	= rank.ToString();
		lbName.text	= info.nick;

		// Share is points over total HP, capped at 100% but not bounded below; 2500 of 10000 shows
		// 25%.
		float	point	= (float)info.total_point / totalHP;
		if ( point > 1.0f )	point = 1.0f;
		lbPoint.text	= string.Format( "{0} ({1:0.#}%)", Utility.InsertComma(info.total_point), point * 100 );
		

		NGUITools.SetActive(goAttacking, isAttacking);
	}
	//-----------------------------------------------------------------------------------
	public void OnClick_BattleInfo()
	{
		EmpireConquestStatusUI	ui	= MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.EmpireConquestStatusUI ) as EmpireConquestStatusUI;
		ui.SetUI( mDUID, mDetailInfo );
	}
	
}
