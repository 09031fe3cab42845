/*
 * Shows one of three dungeon panels (daily, equipment, evolution stone), which all reuse a single
 * set of stage buttons gathered at Create. SetOpenType picks the panel and hands it those stages
 * and a sub type.
 */
using UnityEngine;

public class DungeonUI : UIBase
{
	[SerializeField] GameObject goStageRoot;		// 스테이지 루트
	[SerializeField] Dungeon_Daily	scDaily;		// 일일던전
	[SerializeField] Dungeon_Equip	scEquip;		// 장비 던전
	[SerializeField] Dungeon_Stone	scStone;		// 진화석 던전
	
	Dungeon_Stage[] mStages;
	DungeonType mType;
	
	public Dungeon_Daily GetDaily { get { return scDaily; } }
	public DungeonType GetDungeonType { get { return mType; } }
	
	public override void Create ()
	{
		base.Create();
		
		// Inactive children are included, so stages hidden at creation are still collected; every
		// panel indexes this array by difficulty.
		mStages = goStageRoot.GetComponentsInChildren<Dungeon_Stage>(true);
	}
	
	public override void Open()
	{
		base.Open();
		
		QuickMenuUI quicUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.DungeonUI) as QuickMenuUI;
		quicUI.Init_UI(true, true);
		
		Component goTopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI) as Component;
		goTopUI.SendMessage("SetTopUI", UI_ID.DungeonUI, SendMessageOptions.DontRequireReceiver);
		
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);
	}
	
	public override void Event_ESC ()
	{
		// Set before the base ESC handling runs, so that close sees it.
		IsCloseDestroy = true;
		base.Event_ESC ();
	}
	
	public void SetOpenType (DungeonType type, int subType)
	{
		// All panels are hidden first, so a type matching no case leaves none shown while mType
		// still records it.
		NGUITools.SetActive(scDaily.gameObject, false);
		NGUITools.SetActive(scEquip.gameObject, false);
		NGUITools.SetActive(scStone.gameObject, false);
		
		mType = type;
		switch ( type )
		{
		case DungeonType.DAILY :
			NGUITools.SetActive(scDaily.gameObject, true);
			scDaily.Set_UI(mStages, subType);
			break;
		case DungeonType.EQUIP :
			NGUITools.SetActive(scEquip.gameObject, true);
			scEquip.Set_UI(mStages, subType);
			break;
		case DungeonType.STONE :
			NGUITools.SetActive(scStone.gameObject, true);
			scStone.Set_UI(mStages, subType);
			break;
		}
	}
}
