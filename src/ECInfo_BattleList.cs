/*
 * Lists the ongoing conquest battles of one stage and the player's own situation there.
 * GetEmpireConquestList or OnClick_Refresh fetch the stage's battles from the server;
 * Update_BattleList drops battles whose timer no longer runs and fills pooled rows, and
 * SetMyBattle shows at most one of three panels: the player's own battle, a note that the player
 * fights in another stage, or a challenge panel. A challenge goes through OpenMyBattle, which sets
 * the new battle's HP and animates its panel in. The fetched list, own battle and stage are shared
 * state the later calls read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ECInfo_BattleList : MonoBehaviour
{
	[SerializeField]
	private GameObject					goMyBattleRoot;
	[SerializeField]
	private GameObject					goNowPlaying;
	[SerializeField]
	private ECInfo_Challenge			scChallenge;
	[SerializeField]
	private ECInfo_BattleList_Item		scMyBattle;
	[SerializeField]
	private GameObject					goOpenEffect;
	[SerializeField]
	private SwitchAnimation				animMyOpen;
	[SerializeField]
	private UILabel						lbNowPlaying;

	[SerializeField]
	private UISprite					spSortUpDown;
	[SerializeField]
	private UIScrollView				svFriendBattle;
	[SerializeField]
	private UIGrid						gridFriendBattle;
	[SerializeField]
	private GameObject					prefEmpireBattleItem;



	private ECStageInfo					mStageInfo;
	private List<S_EmpireConquestInfo>	mECList;
	private S_EmpireConquestInfo		mMyBattleInfo;

	private bool						mIsSortUp		= true;
	private List<ECInfo_BattleList_Item> mBattleList	= new List<ECInfo_BattleList_Item>();

	//===================================================================================
	public void Init()
	{
		// Everything stays hidden until data arrives; the sort arrow is flipped horizontally when
		// sorting up.
		NGUITools.SetActive( goNowPlaying, false );
		NGUITools.SetActive( scChallenge.gameObject, false );
		NGUITools.SetActive( scMyBattle.gameObject, false );
		for ( int i = 0; i < mBattleList.Count; i++ )
		{
			NGUITools.SetActive( mBattleList[i].gameObject, false );
		}

		mIsSortUp	= MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.EMPIRE_SORT_UP, true);
		spSortUpDown.flip = (mIsSortUp) ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
	}	
	//-----------------------------------------------------------------------------------
	public void	GetEmpireConquestList(ECStageInfo stageInfo, Action callback = null)
	{
		mStageInfo	= stageInfo;
		GetAllECProgressPacket req_packet	= new GetAllECProgressPacket( true, stageInfo.index );
		MonoSingleton<NetworkManager>.Instance.Send( req_packet, (Packet packet)=> 
			{				
				GetAllECProgressPacket	rev_packet	= new GetAllECProgressPacket(packet,true);
				// On an error code nothing is updated and the callback is not invoked.
				if ( rev_packet.ErrorCode == (int)ERROR_CODE.SUCCESS )
				{
					mECList			= rev_packet.ECList;
					mMyBattleInfo	= rev_packet.MyEC;
					Update_BattleList();
					SetMyBattle(false);					

					if ( callback != null )
						callback();
				}
			} );
	}	
	//-----------------------------------------------------------------------------------
	public void Update_BattleList()
	{	
		// A battle counts as live only while TimeManager holds an EMPIRECONQUEST timer for its
		// duid; expired ones are removed from mECList itself, which must already hold a fetched
		// list.
		mECList.RemoveAll( x => MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.EMPIRECONQUEST, x.duid) == false );
		if ( mMyBattleInfo != null 
			 && MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.EMPIRECONQUEST, mMyBattleInfo.duid) == false )
		{
			// If the player's own battle expired, MyStage is reset to 0 so SetMyBattle no longer
			// treats the player as engaged.
			MonoSingleton<UserInfo>.Instance.ECInfo.MyStage	= 0;
			mMyBattleInfo = null;
		}

		int	i	= 0;
		for(; i<mECList.Count; i++ )
		{
			S_EmpireConquestInfo	info	= mECList[i];
			ECInfo_BattleList_Item	newItem	= null;			
			// Rows are pooled: created only when needed, surplus ones hidden, never destroyed.
			if ( i >= mBattleList.Count )
			{
				GameObject go	= UIInvert.AddChild( gridFriendBattle.gameObject, prefEmpireBattleItem );
				newItem	= go.GetComponent<ECInfo_BattleList_Item>();
				mBattleList.Add( newItem );
			}
			else
			{
				newItem	= mBattleList[i];
			}

			NGUITools.SetActive( newItem.gameObject, true );
			newItem.SetBattleList( info, mStageInfo );
			// Each row's object name carries its remain_expire, and the grid sorting below is
			// chosen from mIsSortUp before Reposition.
			newItem.gameObject.name	= string.Format("{0}", info.remain_expire);
		}

		for(; i<mBattleList.Count; i++ )
		{
			NGUITools.SetActive( mBattleList[i].gameObject, false );
		}		

		gridFriendBattle.sorting	= (mIsSortUp) ? UIGrid.Sorting.Ascending : UIGrid.Sorting.Descending;
		gridFriendBattle.Reposition();
		svFriendBattle.ResetPosition();
	}
	//-----------------------------------------------------------------------------------
	private void	SetMyBattle(bool showOpenAnimation)
	{
		NGUITools.SetActive( goNowPlaying, 	false );
		NGUITools.SetActive( scChallenge.gameObject, false );
		NGUITools.SetActive( scMyBattle.gameObject, false );	

		if ( mMyBattleInfo != null )
		{
			NGUITools.SetActive( goOpenEffect, showOpenAnimation );
			scMyBattle.SetBattleList( mMyBattleInfo, mStageInfo );
			NGUITools.SetActive( scMyBattle.gameObject, true );
		}
		else
		{	
			// No battle of the player's came back, yet MyStage points at this stage, so the record
			// is cleared and the conquest map's current area refreshed.
			if ( MonoSingleton<UserInfo>.Instance.ECInfo.MyStage == mStageInfo.index )
			{
				MonoSingleton<UserInfo>.Instance.ECInfo.MyStage	= 0;
				EmpireConquestUI	ui	= MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestUI, false) as EmpireConquestUI;
				if ( ui != null )
				{
					ui.Update_CurrentArea();
				}
			}

			// MyStage above 0 now means the player fights in another stage; if ECStageTable lacks
			// it, no panel is shown.
			if ( MonoSingleton<UserInfo>.Instance.ECInfo.MyStage > 0 )
			{
				ECStageInfo	otherStage	= ECStageTable.GetECStageInfo( MonoSingleton<UserInfo>.Instance.ECInfo.MyStage );
				if ( otherStage != null )
				{
					lbNowPlaying.text	= MessageManager.GetMessage( MessageID.eEC_Now_Playing_Info, otherStage.GetStageName );
					NGUITools.SetActive( goNowPlaying, true);
				}
			}
			else
			{
				// With MyStage 0 the challenge panel is offered, and its callback OpenMyBattle
				// shows the new battle.
				NGUITools.SetActive( scChallenge.gameObject, true );
				scChallenge.SetUI( mStageInfo, OpenMyBattle );			
			}			
		}
	}
	//-----------------------------------------------------------------------------------
	private void OpenMyBattle( S_EmpireConquestInfo info )
	{
		mMyBattleInfo	= info;
		// The new battle starts at the summed HP of the stage's first five enemy links, so its row
		// reads 100%; enemy_link_index must hold at least five entries.
		info.total_hp	= 0;
		for( int i = 0; i < 5; i++ )
		{
			ECBattleInfo	ecbInfo	= ECBattleTable.GetECBattleInfo( mStageInfo.enemy_link_index[i] );
			if ( ecbInfo != null )
			{
				info.total_hp	+= ecbInfo.stat.hp;
			}
		}



		StartCoroutine( OpenMyBattle_CR() );
	}
	//-----------------------------------------------------------------------------------
	IEnumerator OpenMyBattle_CR()
	{
		// The ECInfo lock spans both delays, 0.4 seconds in all, and is released with the same
		// key.
		MonoSingleton<UIManager>.Instance.Lock("ECInfo");
		yield return new WaitForSeconds(0.1f);
		SetMyBattle(true);
		animMyOpen.Play("ec_info_mybattle_open");
		yield return new WaitForSeconds(0.3f);
		NGUITools.SetActive(goOpenEffect, true);
		MonoSingleton<UIManager>.Instance.UnLock("ECInfo");
	}

	//===================================================================================
	public void OnClick_Move()
	{
		EmpireConquestInfoUI	ui	= MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestInfoUI, false) as EmpireConquestInfoUI;
		if ( ui != null )
		{
			ui.ChangeStage( MonoSingleton<UserInfo>.Instance.ECInfo.MyStage );
		}
	}
	//-----------------------------------------------------------------------------------
	public void OnClick_Refresh()
	{
		// Reuses the stage from the last GetEmpireConquestList call, which must have run first.
		GetAllECProgressPacket	req_packet	= new GetAllECProgressPacket(true, mStageInfo.index );
		MonoSingleton<NetworkManager>.Instance.Send( req_packet, (Packet packet)=> 
			{				
				GetAllECProgressPacket	rev_packet	= new GetAllECProgressPacket(packet,true);
				if ( rev_packet.ErrorCode == (int)ERROR_CODE.SUCCESS )
				{
					mECList			= rev_packet.ECList;
					mMyBattleInfo	= rev_packet.MyEC;
					StartCoroutine( Refresh_CR() );
				}
			} );
	}
	//-----------------------------------------------------------------------------------
	IEnumerator Refresh_CR()
	{
		EmpireConquestInfoUI	ui	= MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestInfoUI,false) as EmpireConquestInfoUI;
		if ( ui != null )
		{
			// The list is rebuilt only after PlayChange finishes, or at once when the info screen
			// is not open.
			yield return ui.PlayChange();
		}

		Update_BattleList();
		SetMyBattle(false);		
	}
	//-----------------------------------------------------------------------------------
	public void OnClick_SortUpDown()
	{
		mIsSortUp = !mIsSortUp;
		spSortUpDown.flip = (mIsSortUp) ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
		// The direction is stored as 1 or 0 and the list re-sorted at once, which needs a fetched
		// list.
		MonoSingleton<SaveDataManager>.Instance.SetData( SaveDataType.EMPIRE_SORT_UP, (mIsSortUp) ? 1 : 0 );
		Update_BattleList();
	}
	//-----------------------------------------------------------------------------------
	public void Update_Cost()
	{
		scMyBattle.Update_Cost( mStageInfo );
		// Hidden pooled rows are updated too, so they show the right cost when reused.
		for( int i = 0; i < mBattleList.Count; i++ )
		{
			mBattleList[i].Update_Cost( mStageInfo );
		}
	}
}
