/*
 * Drives the stone dungeon screen: it fills four Dungeon_Stage cards with the difficulties of one
 * stone dungeon type, keeps one selected, and shows that difficulty's entry cost and boss. Set_UI
 * restores the last saved selection, Prev and Next cycle the dungeon type, and a card click
 * changes the selection. Update_Stage must run before Update_UI, because SetDungeon clears every
 * card's highlight and Update_UI switches the selected one back on.
 */
using UnityEngine;


public class Dungeon_Stone : MonoBehaviour
{	// Inspector
	[SerializeField]
	private Card_SimpleInfo		scBoss;
	[SerializeField]
	private UISprite			spReward;
	[SerializeField]
	private UILabel				lbDungeonName;
	[SerializeField]
	private UILabel				lbCost;

	private Dungeon_Stage[]		mStages;		// 1 ~ 4
	private StoneDungeonType	mDungeonType;	
	private int					mSelectDiff;	// 0 ~ 3
	private DungeonInfo[]		mInfoList;		// 각각의 스테이지 정보
	private DungeonInfo			mInfo;

	//===================================================================================
	public void Set_UI( Dungeon_Stage[] stages, int type )
	{
		mStages		= stages;
		mDungeonType	= (StoneDungeonType)type;
		mSelectDiff	= MonoSingleton<SaveDataManager>.Instance.GetUserData( SaveDataType.STONE_DIFF, 0 );
		Update_Stage();	// Stage Update
		Update_UI();	// 보스모습 리워드 등
	}	
	//-----------------------------------------------------------------------------------
	private void Update_Stage()
	{
		mInfoList	= DungeonTableManager.GetDungeonInfoList( DungeonType.STONE, (int)mDungeonType );
		// With no list the cards keep their old data, and Update_UI clears the selected info.
		if ( mInfoList == null )
			return;		

		// Exactly four cards are filled, so the list and mStages must each hold at least four
		// entries; the first entry also supplies the name and reward icon for the whole type.
		for( int i = 0; i < 4; i++ )
		{
			DungeonInfo	info	= mInfoList[i];
			mStages[i].SetDungeon( info, OnClick_Stage );

			if ( i == 0 )
			{
				lbDungeonName.text	= info.GetDungeonName;
				ItemInfo	itemInfo	= ItemTable.GetItemInfo( info.reward_item_index );
				if ( itemInfo != null )
					spReward.spriteName	= itemInfo.icon_name;
			}
		}
	}
	//-----------------------------------------------------------------------------------
	private void Update_UI()
	{
		if ( mInfoList == null )
		{
			mInfo	= null;
			return;
		}
		// mSelectDiff indexes both arrays directly and must stay within 0 to 3; an enter_value of
		// 10 shows as -10.
		mInfo	= mInfoList[ mSelectDiff ];
		mStages[ mSelectDiff ].IsOn	= true;	

		lbCost.text	= "-" + mInfo.enter_value;

		Update_Boss();
	}
	//-----------------------------------------------------------------------------------
	private void Update_Boss()
	{
		scBoss.Clear();
		int	phaseCount	= mInfo.phase_count;
		// The boss comes from the final phase: with phase_count 3 the link at index 2 is used,
		// then the first battle of that group; a failed lookup leaves the boss card cleared.
		int	linkIndex	= mInfo.enemy_link_index[ phaseCount-1 ];
		DungeonBattleGroupInfo	groupInfo	= DungeonTableManager.GetDungeonBattleGroupInfo( DungeonType.STONE, linkIndex );
		if ( groupInfo == null )
			return;

		DungeonBattleInfo	battleInfo	= DungeonTableManager.GetDungeonBattleInfo( DungeonType.STONE, groupInfo.enemy_link_index[0] );
		if ( battleInfo == null )
			return;

		scBoss.SetItem( battleInfo.card_index, battleInfo.level, battleInfo.stat, battleInfo.skill_data );
	}
	//===================================================================================
	private void OnClick_Stage( int diff )
	{
		// Clicking the card already selected does nothing; otherwise the old card is switched off
		// before the new index is stored.
		if ( mSelectDiff == diff )
			return;

		mStages[ mSelectDiff ].IsOn	= false;
		mSelectDiff	= diff;
		mStages[ mSelectDiff ].IsOn	= true;	

		Update_UI();
	}
	//-----------------------------------------------------------------------------------
	public void OnClick_Prev()
	{
		mDungeonType	= (StoneDungeonType)( (int)mDungeonType -1 );
		// Value 0 lies before the first type, so stepping back from the first wraps to WHITE; the
		// selected difficulty is kept.
		if ( (int)mDungeonType == 0 )
			mDungeonType	= StoneDungeonType.WHITE;

		Update_Stage();	// Stage Update
		Update_UI();
	}
	//-----------------------------------------------------------------------------------
	public void OnClick_Next()
	{
		mDungeonType	= (StoneDungeonType)( (int)mDungeonType +1 );
		// END lies past the last type, so stepping forward from the last wraps to RED.
		if ( mDungeonType == StoneDungeonType.END )
			mDungeonType	= StoneDungeonType.RED;

		Update_Stage();	// Stage Update
		Update_UI();
	}
	//-----------------------------------------------------------------------------------
	public void OnClick_BattleReady()
	{		
		if ( mInfo == null )
			return;

		BattleReadyUI	ui	= MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.BattleReadyUI, UI_ID.DungeonUI ) as BattleReadyUI;
		ui.Set_Dungeon( mInfo );

		// The difficulty is saved only when a battle is opened, so Set_UI restores the last one
		// played, not the last one clicked.
		MonoSingleton<SaveDataManager>.Instance.SetUserData( SaveDataType.STONE_DIFF, mSelectDiff );

	}
}
