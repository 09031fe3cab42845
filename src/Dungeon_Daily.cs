/*
 * Fills the daily dungeon panel for one daily type. Set_UI starts the refresh countdown, restores
 * the last saved difficulty, loads the table entries into the shared stage buttons, then shows the
 * cost of the selected one. Clicking a stage moves the highlight and cost, and entering battle
 * saves the difficulty.
 */
using UnityEngine;
using System;

public class Dungeon_Daily : MonoBehaviour 
{
	[SerializeField] UILabel lbChangeTime;
	[SerializeField] UISprite spReward;
	[SerializeField] UILabel lbDungeonName;
	[SerializeField] UILabel lbCost;
	
	Dungeon_Stage[] mStages;
	DailyDungeonType mDungeonType;
	
	int mSelectDiff;
	
	DungeonInfo[] mInfoList;
	DungeonInfo mInfo;
	
	public void Set_UI(Dungeon_Stage[] stages, int type)
	{
		Link_UpdateCallback();
		
		mStages			= stages;
		mDungeonType 	= (DailyDungeonType)type;
		
		// 최근 기록 난이도 설정, Leave에서 다시 되돌아 온경우이다.
		mSelectDiff = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.DAILY_DIFF, 0);
		
		// Update_Stage must run first, because it loads mInfoList, which Update_UI indexes by
		// mSelectDiff.
		Update_Stage();
		Update_UI();
		
	}
	
	void Update_Stage ()
	{
		mInfoList = DungeonTableManager.GetDungeonInfoList(DungeonType.DAILY, (int)mDungeonType);
		
		if ( mInfoList == null ) return;
		
		// Expects at least four table entries and four stages. The first entry also supplies the
		// panel's dungeon name and reward icon.
		for ( int i = 0; i < 4; ++i )
		{
			DungeonInfo info = mInfoList[i];
			mStages[i].SetDungeon(info, OnClick_Stage);
			
			if ( i == 0 )
			{
				lbDungeonName.text = info.GetDungeonName;
				ItemInfo item = ItemTable.GetItemInfo(info.reward_item_index);
				if ( item != null ) 
				{
					spReward.spriteName = item.icon_name;
				}
			}
		}
	}
	
	void Update_UI ()
	{
		mInfo = mInfoList[mSelectDiff];
		
		// This only turns the chosen stage on. Turning the previous one off is done in
		// OnClick_Stage.
		mStages[mSelectDiff].IsOn = true;
		
		lbCost.text = "-" + mInfo.enter_value;
	}
	
	public void Link_UpdateCallback()
	{
		// 일일 던전 리프레시 시간 운영
		MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.DAILYDUNGEON_CHANGE, 0, (remainTime) =>
		{
			TimeSpan time = TimeSpan.FromSeconds(remainTime);
			// Hours is the hour part within a day, so 3725 seconds shows 01:02:05, and a day or
			// more drops the days.
			lbChangeTime.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
		});
	}
	
	void OnClick_Stage (int diff)
	{
		// Re-clicking the selected stage does nothing; otherwise the old highlight is cleared
		// before the new one is set.
		if ( mSelectDiff == diff ) return;
		
		mStages[mSelectDiff].IsOn = false;
		mSelectDiff = diff;
		mStages[mSelectDiff].IsOn = true;
		
		Update_UI();
	}
	
	public void OnClick_BattleReady ()
	{
		if ( mInfo == null ) return;
		
		BattleReadyUI battleUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleReadyUI, UI_ID.DungeonUI) as BattleReadyUI;
		battleUI.Set_Dungeon(mInfo);
		
		// 퇴장후 다시 입장했을 때를 대비해 난이도 덱을 유지시킨다
		MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.DAILY_DIFF, mSelectDiff);
	}
}
