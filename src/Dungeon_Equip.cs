/*
 * Fills the equipment dungeon panel for one sub type. Set_UI restores that sub type's saved
 * difficulty (or 0), loads four table entries into the shared stages, then Update_UI shows the
 * cost, drop list and boss for the chosen difficulty. The arrow buttons cycle the sub type, and
 * entering battle saves the difficulty under that sub type.
 */
using UnityEngine;

public class Dungeon_Equip : MonoBehaviour 
{
	[SerializeField] GameObject goGetItemParent;
	[SerializeField] Card_SimpleInfo scBoss;
	[SerializeField] UILabel lbDungeonName;
	[SerializeField] UILabel lbCost;
	
	Dungeon_Stage[] mStages;
	Campaign_Chapter_DropEquip[] mDropEquips;
	
	EquipDungeonType mDungeonType;
	int mSelectDiff;
	
	DungeonInfo[] mInfoList;
	DungeonInfo mInfo;
		
	void Awake ()
	{
		// Collected once, including inactive ones; Update_GetList pairs slot i with
		// drop_equip_index[i].
		mDropEquips = goGetItemParent.GetComponentsInChildren<Campaign_Chapter_DropEquip>(true);
	}
	
	public void Set_UI(Dungeon_Stage[] stages, int type)
	{
		mStages			= stages;
		mDungeonType 	= (EquipDungeonType)type;
		
		// 최근 기록 난이도 설정, Leave에서 다시 되돌아 온경우이다.
		switch ( mDungeonType )
		{
		case EquipDungeonType.ANCIENT :
			mSelectDiff = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.EQUIP_ANCIENT_DIFF, 0);
			break;
		case EquipDungeonType.CREATION :
			mSelectDiff = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.EQUIP_CREATION_DIFF, 0);
			break;
		default :
			mSelectDiff = 0;
			break;
		}
		
		Update_Stage();
		Update_UI();
	}
	
	void Update_Stage ()
	{
		mInfoList = DungeonTableManager.GetDungeonInfoList(DungeonType.EQUIP, (int)mDungeonType);
		
		if ( mInfoList == null ) return;
		
		for ( int i = 0; i < 4; ++i )
		{
			DungeonInfo info = mInfoList[i];
			mStages[i].SetDungeon(info, OnClick_Stage);
			
			if ( i == 0 ) 
			{
				lbDungeonName.text = info.GetDungeonName;
			}
		}
	}
	
	void Update_UI ()
	{
		// mSelectDiff is kept across sub type changes by the arrow buttons, so the same difficulty
		// row is shown for the new type.
		mInfo = mInfoList[mSelectDiff];
		
		mStages[mSelectDiff].IsOn = true;
		
		lbCost.text = "-" + mInfo.enter_value;
		
		Update_GetList();
		Update_Boss();
	}
	
	void Update_GetList ()
	{
		// ANCIENT lays five drops out as a row of three, 76 apart, over a row of two. CREATION
		// uses a 2x2 grid with the same spacing. Any other type keeps the current positions.
		if ( mDungeonType == EquipDungeonType.ANCIENT )
		{
			mDropEquips[0].transform.localPosition = new Vector3(-76f, 38f, 0f);
			mDropEquips[1].transform.localPosition = new Vector3(0f, 38f, 0f);
			mDropEquips[2].transform.localPosition = new Vector3(76f, 38f, 0f);
			mDropEquips[3].transform.localPosition = new Vector3(-38f, -38f, 0f);
			mDropEquips[4].transform.localPosition = new Vector3(38f, -38f, 0f);
		}
		else if ( mDungeonType == EquipDungeonType.CREATION )
		{
			mDropEquips[0].transform.localPosition = new Vector3(-38f, 38f, 0f);
			mDropEquips[1].transform.localPosition = new Vector3(38f, 38f, 0f);
			mDropEquips[2].transform.localPosition = new Vector3(-38f, -38f, 0f);
			mDropEquips[3].transform.localPosition = new Vector3(38f, -38f, 0f);
		}
		
		for ( int i = 0; i < mDropEquips.Length; ++i )
		{
			int index = mInfo.drop_equip_index[i];
			int tip = mInfo.drop_equip_sub_tip[i];
			
			// SetDropEquip's result decides visibility, so unused drop slots are hidden.
			bool bActive = mDropEquips[i].SetDropEquip(index, tip);
			NGUITools.SetActive(mDropEquips[i].gameObject, bActive);
		}
	}
	
	void Update_Boss ()
	{
		// Cleared first so the boss slot stays empty if either table lookup below fails.
		scBoss.Clear();
		
		// The boss is taken from the last phase. For example, with phase_count 3 it reads
		// enemy_link_index[2], then shows that group's first enemy.
		int bossBattleLink = mInfo.enemy_link_index[mInfo.phase_count - 1];
		DungeonBattleGroupInfo battleGroup = DungeonTableManager.GetDungeonBattleGroupInfo(DungeonType.EQUIP, bossBattleLink);
		
		if ( battleGroup == null ) return;
		
		DungeonBattleInfo battle = DungeonTableManager.GetDungeonBattleInfo(DungeonType.EQUIP, battleGroup.enemy_link_index[0]);
		
		if ( battle == null ) return;
		
		scBoss.SetItem(battle.card_index, battle.level, battle.stat, battle.skill_data);
	}
	
	void OnClick_Stage (int diff)
	{
		if ( mSelectDiff == diff ) return;
		
		mStages[mSelectDiff].IsOn = false;
		mSelectDiff = diff;
		mStages[mSelectDiff].IsOn = true;
		
		Update_UI();
	}
	
	public void OnClick_Prev ()
	{
		// Steps the type up by one and wraps from END back to ANCIENT.
		mDungeonType = (EquipDungeonType)((int)mDungeonType + 1);
		
		if ( mDungeonType == EquipDungeonType.END )
		{
			mDungeonType = EquipDungeonType.ANCIENT;
		}
		
		Update_Stage();
		Update_UI();
	}
	
	public void OnClick_Next ()
	{
		// Steps the type down by one and wraps from NONE to CREATION.
		mDungeonType = (EquipDungeonType)((int)mDungeonType - 1);
		
		if ( mDungeonType == EquipDungeonType.NONE )
		{
			mDungeonType = EquipDungeonType.CREATION;
		}
		
		Update_Stage();
		Update_UI();
	}
	
	public void OnClick_BattleReady ()
	{
		if ( mInfo == null ) return;
		
		BattleReadyUI battleUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleReadyUI, UI_ID.DungeonUI) as BattleReadyUI;
		battleUI.Set_Dungeon(mInfo);
		
		// 퇴장후 다시 입장했을 때를 대비해 난이도 덱을 유지시킨다
		if ( mDungeonType == EquipDungeonType.ANCIENT )
		{
			MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.EQUIP_ANCIENT_DIFF, mSelectDiff);
		}
		else if ( mDungeonType == EquipDungeonType.CREATION )
		{
			MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.EQUIP_CREATION_DIFF, mSelectDiff);
		}
	}
}
