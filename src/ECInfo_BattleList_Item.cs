/*
 * Shows one conquest battle as a row: owner name, remaining time, entry cost, HP share and whether
 * it is being played. SetBattleList fills everything and registers a per-battle timer callback
 * that keeps the remaining time current; Update_Cost can be rerun alone when the free-entry event
 * changes. Clicks either toggle this row's record view on the info screen or, if UserInfo.Key
 * covers the cost, open the ready screen for the battle.
 */
using System;
using UnityEngine;



public class ECInfo_BattleList_Item : MonoBehaviour
{
	[SerializeField]
	private UILabel		lbName;
	[SerializeField]
	private UILabel		lbRemainTime;
	[SerializeField]
	private UILabel		lbCost;
	[SerializeField]
	private UILabel		lbSupport;

	[SerializeField]
	private UIProgressBar	barHP;
	[SerializeField]
	private UILabel		lbHP;

	[SerializeField]
	private GameObject	goRecordOn;
	[SerializeField]
	private GameObject	goCheck;

	//-----------------------------------------------------------------------------------
	public S_EmpireConquestInfo	GetSInfo	{	get {	return mSInfo;	}	}
	//-----------------------------------------------------------------------------------
	public float			GetECTotalHP	{	get	{	return mECTotalHP;	}	}
	//-----------------------------------------------------------------------------------
	public bool				SetRecord { set { mIsRecordMode = value; NGUITools.SetActive(goRecordOn, value);	} }

	//===================================================================================
	private S_EmpireConquestInfo		mSInfo;

	private int							mEnterItemCount;

	private float							mECTotalHP;

	private bool							mIsRecordMode;

	//===================================================================================
	public void SetBattleList( S_EmpireConquestInfo info, ECStageInfo stageInfo )
	{
		mSInfo	= info;
		SetRecord	= false;
		Update_Cost(stageInfo);

		lbName.text			= info.owner_nick;
		// The support label uses a different message when the battle belongs to the current user.
		lbSupport.text		= MessageManager.GetMessage( (info.owner_uid == MonoSingleton<UserInfo>.Instance.UserIndex) ? (MessageID.popup_conquest_battle_6) : (MessageID.popup_conquest_battle_2) );

		mECTotalHP	= 0;
		// Max HP is the sum over the stage's first five enemy links, skipping any not found in
		// ECBattleTable.
		for( int i = 0; i < 5; i++ )
		{
			ECBattleInfo	ecbInfo	= ECBattleTable.GetECBattleInfo( stageInfo.enemy_link_index[i] );
			if ( ecbInfo != null )
			{
				mECTotalHP	+= ecbInfo.stat.hp;
			}
		}

		
		// HP share: 3000 of 12000 gives 0.25, shown as 25%.
		float	curHPr	= (float)info.total_hp / mECTotalHP;
		barHP.value			= curHPr;
		lbHP.text			= string.Format( "{0:0.#}%", curHPr*100.0f );

		// Registered per battle duid, so the label keeps updating through UpdateRemainTime.
		MonoSingleton<TimeManager>.Instance.SetUpdateCallback( TimerType.EMPIRECONQUEST, info.duid, UpdateRemainTime );	

		NGUITools.SetActive( goCheck, info.isPlaying );
	}
	//-----------------------------------------------------------------------------------
	public void Update_Cost( ECStageInfo stageInfo )
	{
		bool	isEvent		= (MonoSingleton<UserInfo>.Instance.EventList.ContainsKey( S_EventListInfo.EventType.FREE_EC ) );
		if ( isEvent )
		{
			lbCost.text		= MessageManager.GetMessage( MessageID.eEvent_Free );
			// While FREE_EC is active the stored cost is 0, which is what the key check in
			// OnClick_Support compares against.
			mEnterItemCount	= 0;
		}
		else
		{
			lbCost.text		= "-" + stageInfo.enter_item_value;
			mEnterItemCount	= stageInfo.enter_item_value;
		}
	}
	//-----------------------------------------------------------------------------------
	private void UpdateRemainTime( int remain )
	{
		// For 90061 seconds the label reads 25:01:01.
		TimeSpan	ts	= TimeSpan.FromSeconds( remain );
		// Whole days are folded into the hours.
		lbRemainTime.text	= string.Format( "{0}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds );
	}
	//===================================================================================
	public void	OnClick_Record()
	{
		SetRecord		= ! mIsRecordMode;		

		EmpireConquestInfoUI	ui	= MonoSingleton<UIManager>.Instance.GetUI( UI_ID.EmpireConquestInfoUI, false ) as EmpireConquestInfoUI;
		if ( ui != null )
		{
			// The info screen gets the new mode and this row as its source.
			ui.ShowRecord( mIsRecordMode, this );
		}
	}
	//-----------------------------------------------------------------------------------
	public void OnClick_Support()
	{		
		// mEnterItemCount is set in Update_Cost from the stage's entry cost.
		if ( MonoSingleton<UserInfo>.Instance.Key < mEnterItemCount )
		{
			// Short of keys: a notice shows for 2 seconds and no screen opens.
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eNotEnough_Goods, 2.0f );
			return;
		}

		EmpireConquestReadyUI	ui	= MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.EmpireConquestReadyUI ) as EmpireConquestReadyUI;			
		ui.SetUI( mSInfo );
	}
}
