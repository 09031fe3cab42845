/*
 * Transit scene that starts a battle. StartScene sends a campaign or dungeon start request based
 * on TempValue.CurrBattleType. On a successful reply it changes to the adventure or battle scene,
 * or returns to MainScene with dungeon reopen values.
 */
using System.Collections.Generic;
using UnityEngine;

public class TempScene : SceneBase
{
	private static TempScene _instance;

	public static TempScene Instance
	{
		get
		{
			if (null == TempScene._instance)
			{
				return null;
			}
			return TempScene._instance;
		}
	}

	private void Awake()
	{
		Time.timeScale = 1f;
		TempScene._instance = this;
		NGUITools.SetActive(base.gameObject, false);
		// It registers the same way as MainScene and stays hidden until BeginScene.
		MonoSingleton<SceneManager>.Instance.AddScene(SceneManager.SceneType.TempScene, this);
	}

	public override void StartScene()
	{
		if (TempValue.IsAutoPlay)
		{
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI, false);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayStateUI, false);
		}
		if (TempValue.CurrBattleType == BattleType.CAMPAIGN)
		{
			int difficulty = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.DIFFICULTY_CAMPAIGN, 1);
			// FirstOpenType is cast to a chapter number, and FirstOpenType_Extra is a 1-based
			// entry in that chapter. For example, Extra 3 selects chapterList[2]. Extra 0 would
			// index -1 and throw.
			List<CampaignInfo> chapterList = CampaignTable.GetChapterList((DifficultyType)difficulty, (int)TempValue.FirstOpenType);
			CampaignInfo info = chapterList[TempValue.FirstOpenType_Extra - 1];
			StartCampaignPacket sendData = new StartCampaignPacket(info.index, MonoSingleton<UserInfo>.Instance.BaseDeck, false);
			MonoSingleton<NetworkManager>.Instance.Send(sendData, delegate(Packet result)
			{
				// The callback uses the captured info, so resetting TempValue right after sending
				// does not affect it. On success, AutoPlayCount drops by one during auto play.
				StartCampaignPacket startCampaignPacket = new StartCampaignPacket(result, info.index, false);
				if (startCampaignPacket.ErrorCode == 0)
				{
					if (TempValue.IsAutoPlay)
					{
						TempValue.AutoPlayCount--;
					}
					MonoSingleton<AdventureManager>.Instance.Start_Adventure(info, startCampaignPacket.EventList);
					MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.AdventureScene, true, LoadingType.CAMPAIGN);
					MonoSingleton<NetworkManager>.Instance.CheckUserEvent(S_EventListInfo.EventType.GOLD_DOUBLE, TempValue.IsGold_x2, null);
				}
			});
			TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
			TempValue.FirstOpenType_Extra = 0;
		}
		else if (TempValue.CurrBattleType == BattleType.DUNGEON)
		{
			TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
			TempValue.FirstOpenType_Extra = 0;
			StartDungeonPacket sendData = new StartDungeonPacket(TempValue.SelectDungeonInfo.index, (int)TempValue.SelectDungeonInfo.type, (int)TempValue.SelectDungeonInfo.subType, MonoSingleton<UserInfo>.Instance.BaseDeck);
			MonoSingleton<NetworkManager>.Instance.Send(sendData, delegate(Packet result)
			{
				// SelectDungeonInfo is read again when the reply arrives.
				StartDungeonPacket startDungeonPacket = new StartDungeonPacket(result, TempValue.SelectDungeonInfo.type, TempValue.SelectDungeonInfo.subType);
				if (startDungeonPacket.ErrorCode == 0)
				{
					// Dungeon types other than EQUIP, DAILY and STONE keep the LOGIN loading type.
					LoadingType loadingType = LoadingType.LOGIN;
					switch (TempValue.SelectDungeonInfo.type)
					{
					case DungeonType.EQUIP:
						loadingType = LoadingType.EQUIP_DUNGEON;
						break;
					case DungeonType.DAILY:
						loadingType = LoadingType.DAILY_DUNGEON;
						break;
					case DungeonType.STONE:
						loadingType = LoadingType.STONE_DUNGEON;
						break;
					}
					if (startDungeonPacket.Status == 0)
					{
						if (TempValue.IsAutoPlay)
						{
							TempValue.AutoPlayCount--;
						}
						MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BattleScene, true, loadingType);
					}
					else if (startDungeonPacket.Status == 1)
					{
						// Extra is read from IsAutoPlay before auto play is cleared: 2 if auto
						// play was on, 1 if not. MainScene's DUNGEON branch uses this to refetch
						// the daily status, and with 2 it also reopens AutoPlayStateUI. Any status
						// other than 0 or 1 changes nothing.
						MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eDailyDungeon_Change_Info, null, false);
						TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
						TempValue.FirstOpenType_Extra = ((!TempValue.IsAutoPlay) ? 1 : 2);
						TempValue.IsAutoPlay = false;
						MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, loadingType);
					}
				}
			});
		}
	}
}
