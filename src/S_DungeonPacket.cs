/*
 * Request and reply packets for the dungeon flow: start, retry, end, reward, give up, and the
 * daily dungeon status. Each class has a request constructor that fills JSON values and sets
 * PacketID and ResID, and a reply constructor that wraps the received bytes, reads "error" and
 * applies the result to UserInfo, TimeManager, the UI and achievements. ProgressUID is shared
 * state: the start reply stores it, the reward request sends it, and the reward and give-up
 * replies clear it. Most error paths show a message whose callback returns to the main scene, with
 * the loading type chosen from TempValue.SelectDungeonInfo.type and LOGIN used for any other type.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Starts a dungeon run; the reply spends keys and records the run's ProgressUID.
/// </summary>
public class StartDungeonPacket : Packet
{
	/// <summary>
	/// Only 0 applies the reply; any other value leaves user state unchanged and shows no message.
	/// </summary>
	public int Status;

	public StartDungeonPacket( int index, int type, int sub_type,  int deck_num )
	{
		AddValue("index",		(JSONValue)index);
		AddValue("type",		(JSONValue)type);
		AddValue("sub_type",	(JSONValue)sub_type);
		AddValue("deck_num",	(JSONValue)deck_num);
		// "a" tells the server whether auto play is on, as 1 or 0.
		AddValue("a",			(JSONValue)(TempValue.IsAutoPlay ? 1 : 0));

		PacketID = PacketType.Req_Start_Dungeon;
		ResID = PacketType.Res_Start_Dungeon;
	}

	/// <summary>
	/// dungeonType and sub_type come from the caller and are used only to name the analytics event.
	/// </summary>
	public StartDungeonPacket( Packet packet, DungeonType dungeonType, int sub_type )
		: base( packet.DataByte, packet.PacketID )
	{
		ErrorCode = GetValueToInt("error");
		if (ErrorCode == 0)
		{
			Status = GetValueToInt("status");
			if (Status == 0)
			{
				// The sub type is named through the enum matching the dungeon type; any other
				// dungeon type falls back to the number itself, e.g. 3 becomes "3".
				string subTypeName = string.Empty;
				switch (dungeonType) {
				case DungeonType.DAILY:
					subTypeName = ((DailyDungeonType)sub_type).ToString();
					break;
				case DungeonType.EQUIP:
					subTypeName = ((EquipDungeonType)sub_type).ToString();
					break;
				case DungeonType.STONE:
					subTypeName = ((StoneDungeonType)sub_type).ToString();
					break;
				default:
					subTypeName = sub_type.ToString();
					break;
				}
				GameAnalytics.traceEvent("입장", "던전", dungeonType.ToString(), subTypeName, 1);
				// use_bp is the amount spent, shown on TopUI as a negative delta, while total_bp
				// overwrites the absolute key count.
				int useKey			= GetValueToInt("use_bp");
				int totalKey		= GetValueToInt("total_bp");
				int remainTime		= GetValueToInt("eta_bp");

				MonoSingleton<UserInfo>.Instance.Key = totalKey;
				// Timer 1006 is the key timer, also restarted in ParsingGoods; e.g. eta_bp 600
				// with PauseTime 20 leaves 580.
				MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006, remainTime - packet.PauseTime);

				TopUI ui	= MonoSingleton<UIManager>.Instance.GetUI( UI_ID.TopUI ) as TopUI;
				ui.ValueChange( ItemIndexType.KEY, -useKey );

				// Kept until RequestDungeonRewardPacket sends it back with the reward request.
				MonoSingleton<UserInfo>.Instance.ProgressUID = GetValueToLong( "puid" );
			}
		}
		else
		{
			// In the main scene only the message is shown; elsewhere the callback also turns off
			// auto play before leaving the battle.
			if ( MonoSingleton<SceneManager>.Instance.GetCurrScene == SceneManager.SceneType.MainScene )
			{
                ShowErrorMessage();
			}
			else
			{
				ShowErrorMessage( (ok) => {
					if (TempValue.IsAutoPlay)
					{
						TempValue.IsAutoPlay = false;
						MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI);
					}
					LoadingType type = LoadingType.LOGIN;
					switch (TempValue.SelectDungeonInfo.type)
					{
					case DungeonType.EQUIP:
						type = LoadingType.EQUIP_DUNGEON;
						break;
					case DungeonType.DAILY:
						type = LoadingType.DAILY_DUNGEON;
						break;
					case DungeonType.STONE:
						type = LoadingType.STONE_DUNGEON;
						break;
					}
					TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
					MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, type);
				});
			}
		}
	}
}

/// <summary>
/// Continues a failed run by spending an item; the request carries no values.
/// </summary>
public class RetryDungeonPacket : Packet
{
	public RetryDungeonPacket()
	{
		PacketID = PacketType.Req_Retry_Dungeon;
		ResID = PacketType.Res_Retry_Dungeon;
	}

	public RetryDungeonPacket( Packet packet ) : base( packet.DataByte, packet.PacketID )
	{
		ErrorCode = GetValueToInt("error");
		if (ErrorCode == 0)
		{
			// The server reports which item was used, how many were spent and how many remain.
			int useItemIndex	= GetValueToInt("uii");
			int useItemCount	= GetValueToInt("uiq");
			int totalItemCount	= GetValueToInt("tiq");

			// The remaining total is written as an absolute count, and the amount spent is passed
			// to TopUI as a negative delta.
			MonoSingleton<UserInfo>.Instance.SetItemCount(true, useItemIndex, totalItemCount);

			TopUI ui	= MonoSingleton<UIManager>.Instance.GetUI( UI_ID.TopUI ) as TopUI;
			// Unlike the start reply, a missing TopUI is tolerated here.
			if (ui != null)
				ui.ValueChange( (ItemIndexType)useItemIndex, -useItemCount );
			// Analytics are sent only for item index 1002; equip dungeon sub types other than
			// ANCIENT and CREATION send nothing.
			if (useItemIndex == 1002)
			{
				switch (TempValue.SelectDungeonInfo.type)
				{
				case DungeonType.DAILY:
					GameAnalytics.traceEvent("다이아몬드 사용", "이어하기", "요일던전", string.Empty, useItemCount);
					break;
				case DungeonType.EQUIP:
					EquipDungeonType subType = (EquipDungeonType)TempValue.SelectDungeonInfo.subType;
					switch (subType)
					{
					case EquipDungeonType.ANCIENT:
						GameAnalytics.traceEvent("다이아몬드 사용", "이어하기", "고대의 신전", string.Empty, useItemCount);
						break;
					case EquipDungeonType.CREATION:
						GameAnalytics.traceEvent("다이아몬드 사용", "이어하기", "창조의 신전", string.Empty, useItemCount);
						break;
					}
					break;
				case DungeonType.STONE:
					GameAnalytics.traceEvent("다이아몬드 사용", "이어하기", "성장의 돌 던전", string.Empty, useItemCount);
					break;
				}
			}
		}
		else
		{
			// This error path returns to the main scene but, unlike the start, end and reward
			// replies, leaves auto play running.
			ShowErrorMessage( (ok) => {
				LoadingType type = LoadingType.LOGIN;
				switch (TempValue.SelectDungeonInfo.type)
				{
				case DungeonType.EQUIP:
					type = LoadingType.EQUIP_DUNGEON;
					break;
				case DungeonType.DAILY:
					type = LoadingType.DAILY_DUNGEON;
					break;
				case DungeonType.STONE:
					type = LoadingType.STONE_DUNGEON;
					break;
				
				}
				TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, type);
			});
		}
	}
}

/// <summary>
/// Collects a finished run's rewards and applies them to the user, auto play totals and
/// achievements.
/// </summary>
public class RequestDungeonRewardPacket : Packet
{
	public int GetGold { get; private set; }
	public int GetExp { get; private set; }
	public bool IsLevelUp { get; private set; }

	/// <summary>
	/// One flag per card slot, in the order of the reply's "cards" array.
	/// </summary>
	public bool[] IsCardLevelUp { get; private set; }

	public List<BattleResultUI.BattleItemData> GetItemList { get; private set; }

	/// <summary>
	/// These stay 0 when the reply has no "get_mil" key.
	/// </summary>
	public int GetMileage;
	public int TodayFreeMileage;
	public int TodayFreeMaxMileage;

	public RequestDungeonRewardPacket()
	{
		// Sends the ProgressUID stored by the start reply.
		AddValue("puid",		(JSONValue)MonoSingleton<UserInfo>.Instance.ProgressUID);

		PacketID = PacketType.Req_Request_Dungeon_Reward;
		ResID = PacketType.Res_Request_Dungeon_Reward;
	}

	public RequestDungeonRewardPacket( Packet packet ) : base( packet.DataByte, packet.PacketID )
	{
		// Cleared before the error check, so a failed reward request also ends the run.
		MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
		ErrorCode = GetValueToInt("error");
		if (ErrorCode == 0)
		{
			// The list must exist before the parsers run, since the item, equipment and event
			// parsers append to it and SetAutoState reads it afterwards.
			GetItemList = new List<BattleResultUI.BattleItemData>();

			ParsingGoods( packet.PauseTime );
			ParsingItem();
			ParsingEquip();
			ParsingCardInfo();
			
			//마일리지
			Parsing_Mileage();
			Parsing_EventReward();
			if (TempValue.IsAutoPlay)
			{
				SetAutoState();
			}
			UpdateAchievement( );
		}
		else
		{
			ShowErrorMessage( (ok) => {
				if (TempValue.IsAutoPlay)
				{
					TempValue.IsAutoPlay = false;
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI);
				}
				LoadingType type = LoadingType.LOGIN;
				switch (TempValue.SelectDungeonInfo.type)
				{
				case DungeonType.EQUIP:
					type = LoadingType.EQUIP_DUNGEON;
					break;
				case DungeonType.DAILY:
					type = LoadingType.DAILY_DUNGEON;
					break;
				case DungeonType.STONE:
					type = LoadingType.STONE_DUNGEON;
					break;
				}
				TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, type);
			});
		}
	}

	/// <summary>
	/// Reads gold, experience, level and the three stamina totals, then restarts their timers.
	/// </summary>
	void ParsingGoods(long pauseTime)
	{
		GetGold					= GetValueToInt( "get_gold" );
		GetExp					= GetValueToInt( "get_exp" );

		if (TempValue.IsAutoPlay)
		{
			// Auto play sums gold and experience across consecutive runs.
			MonoSingleton<AutoPlayManager>.Instance.GetGold	+= GetGold;
			MonoSingleton<AutoPlayManager>.Instance.GetExp	+= GetExp;
		}

		int totalExp			= GetValueToInt( "user_exp" );
		int maxLevel			= GetValueToInt( "user_level" );
		int remainEnergyTime	= GetValueToInt( "eta_cp" );
		int remainKeyTime		= GetValueToInt( "eta_bp" );
		int remainSwordTime		= GetValueToInt( "eta_kp" );

		MonoSingleton<UserInfo>.Instance.TotalExp 	= totalExp;
		// Compared before Level is overwritten, e.g. Level 9 and user_level 10 give true;
		// reversing these two lines would always give false.
		IsLevelUp					= MonoSingleton<UserInfo>.Instance.Level < maxLevel;
		MonoSingleton<UserInfo>.Instance.Level		= maxLevel;

		MonoSingleton<UserInfo>.Instance.Energy		= GetValueToInt( "total_cp" );
		MonoSingleton<UserInfo>.Instance.Key		= GetValueToInt( "total_bp" );
		MonoSingleton<UserInfo>.Instance.Sword		= GetValueToInt( "total_kp" );

		MonoSingleton<UserInfo>.Instance.Gold		= GetValueToInt( "user_gold" );

		
		// Timers 1005, 1006 and 1007 pair with the cp, bp and kp values read above, each shortened
		// by the paused time.
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005, remainEnergyTime - pauseTime);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006, remainKeyTime - pauseTime);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007, remainSwordTime - pauseTime);

		if (IsLevelUp)
		{
			// The level-up effect plays only when TopUI is returned and already open.
			var ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
			if (ui != null && ui.IsOpen)
			{
				ui.LevelUp();
			}
		}
	}

	void ParsingItem()
	{
		// An index of 0 or below means the run dropped no item.
		int index = GetValueToInt("item_index");
		if (index > 0)
		{
			BattleResultUI.BattleItemData data = new BattleResultUI.BattleItemData();
			data.eventType		= Adventure_EventType.eNone;
			data.isHidden		= false;
			data.itemIndex		= index;
			data.itemCount		= GetValueToInt("item_quantity");

			GetItemList.Add(data);
			// Stamina items go into the result list but not into the inventory count; their totals
			// are already set in ParsingGoods.
			if ( MonoSingleton<UserInfo>.Instance.IsStamina( data.itemIndex ) == false )
				MonoSingleton<UserInfo>.Instance.SetItemCount(false, data.itemIndex, data.itemCount );
		}
	}

	/// <summary>
	/// Each entry in "equipments" becomes one result row with count 1.
	/// </summary>
	void ParsingEquip()
	{
		var equipOption = GetJSONArray("equipments");
		if (equipOption != null)
		{
			for (int i = 0; i < equipOption.Length; ++i)
			{
				BattleResultUI.BattleItemData data = new BattleResultUI.BattleItemData();
				data.eventType		= Adventure_EventType.eEquip;
				data.isHidden		= false;

				JSONObject obj = equipOption[i].Obj;

				data.itemIndex		= obj.GetInt("ei");
				data.itemCount		= 1;

				S_EquipInfo equip = new S_EquipInfo();
				equip.CreateEquip( obj, 1 );
				data.sEquip			= equip;

				// Only equipment with a uid above 0 is added to the user's collection, but every
				// entry is still shown in the results.
				if (equip.uid > 0)
					MonoSingleton<UserInfo>.Instance.AddEquip( equip );
				GetItemList.Add(data);	
			}
		}
	}

	/// <summary>
	/// Updates experience and level of cards already known to UserInfo and records which slots
	/// levelled up.
	/// </summary>
	void ParsingCardInfo()
	{
		bool isHeroFound = false;
		// Always allocated with five slots, so it is non-null even when the reply has no "cards".
		IsCardLevelUp = new bool[5];

		var heros = GetJSONArray("cards");
		if (heros != null)
		{
			for (int i = 0; i < heros.Length; ++i)
			{
				IsCardLevelUp[i] = false;

				var obj = heros[i].Obj;
				
				long user_card_uid	= obj.GetLong("cu");
				int card_level		= obj.GetInt("cl");
				int accum_exp		= obj.GetInt("ce");

				var info = MonoSingleton<UserInfo>.Instance.GetCard( user_card_uid );
				// Cards unknown to UserInfo are skipped and their flags stay false.
				if (info != null)
				{
					info.AccumExp = accum_exp;
					if (info.RefreshLevel( card_level ))
					{
						isHeroFound = true;
						IsCardLevelUp[i] = true;
					}
				}
			}
            
			// The hero achievement check runs once, and only if at least one card levelled up.
			if (isHeroFound)
				MonoSingleton<AchManager>.Instance.Check_HaveHero();
		}
	}

	void Parsing_Mileage()
	{
		// The key "get_mil" decides whether any mileage values are read.
		if ( ContainsKey("get_mil") )
		{
			GetMileage = GetValueToInt( "get_mil" );
			TodayFreeMileage = GetValueToInt( "today_free_mil" );
			TodayFreeMaxMileage = GetValueToInt( "today_free_max_mil" );
			MonoSingleton<UserInfo>.Instance.Mileage = GetValueToInt( "total_mil" );
		}
	}

	/// <summary>
	/// Adds an event reward row when the reply carries a positive eii.
	/// </summary>
	void Parsing_EventReward()
	{
		//보물찾기 이벤트 보상 처리
		int item_index = GetValueToInt("eii", false);
		if ( item_index > 0 )
		{
			BattleResultUI.BattleItemData data = new BattleResultUI.BattleItemData();
			data.eventType		= Adventure_EventType.eEvent;
			data.isHidden		= false;
			data.itemIndex		= item_index;
			data.itemCount		= GetValueToInt("eiq");

			GetItemList.Add(data);
			// Item 9902 also shows a notice for 2.0f.
			if ( item_index == 9902 )
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_LuckyBox_Found_Box, 2.0f);
			}
			// Unlike ParsingItem, this count is written without the stamina check.
			MonoSingleton<UserInfo>.Instance.SetItemCount(false, item_index, data.itemCount );
		}
	}

	/// <summary>
	/// Copies every result row into an EventData, equipment included, so AutoPlayManager keeps its
	/// own list of gains.
	/// </summary>
	void SetAutoState()
	{
		for (int i = 0; i < GetItemList.Count; ++i)
		{
			var data = GetItemList[i];

			var eventData		= new EventData();
			eventData.eventType	= data.eventType;
			eventData.eventValue	= data.itemIndex;
			eventData.getCount		= data.itemCount;
           
			eventData.sEquip = data.sEquip;
                
			MonoSingleton<AutoPlayManager>.Instance.AddGetItem( eventData );
		}
	}

	/// <summary>
	/// Counts the clear toward achievements using the dungeon the player selected, not anything in
	/// the reply.
	/// </summary>
	void UpdateAchievement()
	{
		switch (TempValue.SelectDungeonInfo.type)
		{
		case DungeonType.DAILY:
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 4, AchievementEventType.eHC_4D_CLEAR_DAILY_DUNGEON, 1);

			DailyDungeonType type = (DailyDungeonType)TempValue.SelectDungeonInfo.subType;
			switch (type)
			{
			case DailyDungeonType.FIRE:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_CLEAR_FIRE_DUNGEON, 1);
				break;
			case DailyDungeonType.WATER:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_CLEAR_WATER_DUNGEON, 1);
				break;
			case DailyDungeonType.WIND:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_CLEAR_WIND_DUNGEON, 1);
				break;
			case DailyDungeonType.EARTH:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_CLEAR_EARTH_DUNGEON, 1);
				break;
			}
			break;
		case DungeonType.STONE:
			StoneDungeonType subType = (StoneDungeonType)TempValue.SelectDungeonInfo.subType;
			switch (subType)
			{
			case StoneDungeonType.RED:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CLEAR_RED_DUNGEON, 1);
				break;
			case StoneDungeonType.BLUE:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CLEAR_BLUE_DUNGEON, 1);
				break;
			case StoneDungeonType.BLACK:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CLEAR_BLACK_DUNGEON, 1);
				break;
			case StoneDungeonType.WHITE:	
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CLEAR_WHITE_DUNGEON, 1);
				break;
			}

			// Difficulty 1 also counts toward the two-day challenge; the seven-day challenge
			// counts every stone clear.
			if (TempValue.SelectDungeonInfo.diff == 1)
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 2, AchievementEventType.eHC_2D_CLEAR_STONE_DUNGEON, 1);

			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 7, AchievementEventType.eHC_7D_CLEAR_STONE_DUNGEON, 1);
			break;
		case DungeonType.EQUIP:
			EquipDungeonType subType2 = (EquipDungeonType)TempValue.SelectDungeonInfo.subType;
			switch (subType2)
			{
			case EquipDungeonType.ANCIENT:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CLEAR_ANCIENT_DUNGEON, 1) ;
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_CLEAR_ANCIENT_DUNGEON, 1);
				MonoSingleton<GPGSManager>.Instance.Achievement_Increment("YOUR_ACHIEVEMENT_ID_ANCIENT_10", 1);
				MonoSingleton<GPGSManager>.Instance.Achievement_Increment("YOUR_ACHIEVEMENT_ID_ANCIENT_50", 1);
				// Difficulty 1 updates both EASY counters, 2 updates NORMAL1, 3 updates both HARD
				// counters; other values update none.
				if (TempValue.SelectDungeonInfo.diff == 1)
				{
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_ANCIENT_EASY2, 1) ;
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_ANCIENT_EASY1, 1) ;
				}
				else if (TempValue.SelectDungeonInfo.diff == 2)
				{
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_ANCIENT_NORMAL1, 1);
				} 
				else if (TempValue.SelectDungeonInfo.diff == 3)
				{
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_ANCIENT_HARD2, 1);
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_ANCIENT_HARD1, 1) ;
				}
				break;
			case EquipDungeonType.CREATION:
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CLEAR_CREATION_DUNGEON, 1) ;
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_CLEAR_CREATION_DUNGEON, 1);
				MonoSingleton<GPGSManager>.Instance.Achievement_Increment("YOUR_ACHIEVEMENT_ID_CREATION_10", 1);
				MonoSingleton<GPGSManager>.Instance.Achievement_Increment("YOUR_ACHIEVEMENT_ID_CREATION_50", 1);

				if (TempValue.SelectDungeonInfo.diff == 1)
				{
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_CREATION_EASY2, 1) ;
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_CREATION_EASY1, 1) ;
				}
				else if (TempValue.SelectDungeonInfo.diff == 2)
				{
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_CREATION_NORMAL1, 1) ;
				} 
				else if (TempValue.SelectDungeonInfo.diff == 3)
				{
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_CREATION_HARD2, 1) ;
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_CLEAR_CREATION_HARD1, 1) ;
				}
				break;
			}
			break;
		}
	}
}

/// <summary>
/// Abandons the current run.
/// </summary>
public class GiveupDungeonPacket : Packet
{
	public GiveupDungeonPacket()
	{
		// IsGiveUp is set when the request is built, before any reply arrives.
		MonoSingleton<BattleManager>.Instance.IsGiveUp = true;
		PacketID = PacketType.Req_Giveup_Dungeon;
		ResID = PacketType.Res_Giveup_Dungeon;
	}

	public GiveupDungeonPacket( Packet packet ) : base( packet.DataByte, packet.PacketID )
	{
		// Cleared before the error check, so the run ends even if the server reports an error.
		MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
		ErrorCode = GetValueToInt("error");
		if (ErrorCode != 0)
		{
			ShowErrorMessage( (ok) => {
				LoadingType type = LoadingType.LOGIN;
				switch (TempValue.SelectDungeonInfo.type)
				{
				case DungeonType.EQUIP:
					type = LoadingType.EQUIP_DUNGEON;
					break;
				case DungeonType.DAILY:
					type = LoadingType.DAILY_DUNGEON;
					break;
				case DungeonType.STONE:
					type = LoadingType.STONE_DUNGEON;
					break;
				}
				TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, type);
			});
		}
	}
}

/// <summary>
/// Asks for today's daily dungeon type and the time until it changes.
/// </summary>
public class GetDailyDungeonStatusPacket : Packet
{
	public GetDailyDungeonStatusPacket()
	{
		PacketID = PacketType.Req_Get_DailyDungeon_Status;
		ResID = PacketType.Res_Get_DailyDungeon_Status;
	}

	public GetDailyDungeonStatusPacket( Packet packet, bool isLoading = false) : base( packet.DataByte, packet.PacketID )
	{
		ErrorCode = GetValueToInt("error");
		if (ErrorCode == 0)
		{
			TempValue.TodayDailyType = (DailyDungeonType)GetValueToInt("tdt");
			int endTime = GetValueToInt("ee");

			// The change timer runs for ee minus the paused time, e.g. 300 minus 5 gives 295.
			MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.DAILYDUNGEON_CHANGE, 0, endTime - packet.PauseTime);
		}
		else
		{
			// During loading an error resets the app through the message callback; otherwise only
			// the message is shown.
			if (isLoading)
				ShowErrorMessage( MonoSingleton<GameManager>.Instance.ResetApp );
            else
                ShowErrorMessage();
		}
	}
}

/// <summary>
/// Reports a finished dungeon phase; the reply is only checked for an error.
/// </summary>
public class EndDungeonPacket : Packet
{
	public EndDungeonPacket(int phase, bool result, int[] hp)
	{
		AddValue("phase",		(JSONValue)phase );
		// result is sent as 1 for true and 0 for false.
		AddValue("result",		(JSONValue)(result ? 1 : 0) );
		for (int i = 0; i < 5; ++i)
		{
			// hp[0] to hp[4] become rh1 to rh5, e.g. hp[2] is sent as rh3.
			string name = string.Format("rh{0}", i+1);
			AddValue(name,		(JSONValue)(int)hp[i] );
		}

		PacketID = PacketType.Req_End_Dungeon;
		ResID = PacketType.Res_End_Dungeon;
	}

	public EndDungeonPacket( Packet packet ) : base( packet.DataByte, packet.PacketID )
	{
		ErrorCode = GetValueToInt("error");
		if (ErrorCode != 0)
		{
			ShowErrorMessage( (ok) => {
				if (TempValue.IsAutoPlay)
				{
					TempValue.IsAutoPlay = false;
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI);
				}
				LoadingType type = LoadingType.LOGIN;
				switch (TempValue.SelectDungeonInfo.type)
				{
				case DungeonType.EQUIP:
					type = LoadingType.EQUIP_DUNGEON;
					break;
				case DungeonType.DAILY:
					type = LoadingType.DAILY_DUNGEON;
					break;
				case DungeonType.STONE:
					type = LoadingType.STONE_DUNGEON;
					break;
				}
				TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, type);
			});
		}
	}
}
