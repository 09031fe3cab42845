/*
 * Lobby scene root that registers itself with SceneManager on Awake and is then run through
 * SceneManager's change sequence. Load_CR, which that sequence awaits, starts lobby music and
 * holds the change until a CheckNewPacket reply arrives. StartScene reads TempValue.FirstOpenType
 * and FirstOpenType_Extra, which other scenes set before returning here, to choose the first UI to
 * open. Most branches then reset them to HOME and 0.
 */
using System.Collections;
using UnityEngine;

public class MainScene : SceneBase
{
	/// <summary>
	/// Holds the most recently awakened MainScene. Instance returns null if none has awakened or,
	/// by Unity's null comparison, if it was destroyed.
	/// </summary>
	private static MainScene _instance;

	public static MainScene Instance
	{
		get
		{
			if (_instance == null)
			{
				return null;
			}
			return _instance;
		}
	}

	private void Awake()
	{
		Time.timeScale = 1f;
		MainScene._instance = this;
		// The object stays hidden until SceneManager calls BeginScene. Registering under this key
		// is what ends ChangeScene_CR's wait for the scene, and if it is the first scene
		// registered, AddScene switches to it straight away.
		NGUITools.SetActive(base.gameObject, false);
		MonoSingleton<SceneManager>.Instance.AddScene(SceneManager.SceneType.MainScene, this);
	}

	public override IEnumerator Load_CR()
	{
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_lobby);
		// The callback sets isRecvNew, and the loop yields one frame at a time until then, so the
		// scene change cannot reach StartScene before the server replies.
		bool isRecvNew = false;
		CheckNewPacket sendData = new CheckNewPacket();
		MonoSingleton<NetworkManager>.Instance.Send(sendData, delegate(Packet result)
		{
			isRecvNew = true;
			CheckNewPacket checkNewPacket = new CheckNewPacket(result);
		});
		while (!isRecvNew)
		{
			yield return null;
		}
		if (TempValue.IsFirstStart)
		{
			yield return base.StartCoroutine(MonoSingleton<WebViewManager>.Instance.LoadEventWebURL());
		}
	}

	public override void StartScene()
	{
		TempValue.IsAutoPlay = false;
		if (TempValue.FirstOpenType == TempValue.OpenUIType.HOME)
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.MainUI, UI_ID.None);
			TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
			TempValue.FirstOpenType_Extra = 0;
		}
		else if ((int)TempValue.FirstOpenType > 0 && (int)TempValue.FirstOpenType < 10)
		{
			int index = (int)TempValue.FirstOpenType;
			CampaignUI campaignUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CampaignUI, UI_ID.MainUI) as CampaignUI;
			campaignUI.Force_Open(index);
		}
		else if ((int)TempValue.FirstOpenType > 10 && (int)TempValue.FirstOpenType < 20)
		{
			int index2 = (int)TempValue.FirstOpenType - 10;
			CampaignUI campaignUI2 = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CampaignUI, UI_ID.MainUI) as CampaignUI;
			campaignUI2.Force_Open(index2);
		}
		else if (TempValue.FirstOpenType == TempValue.OpenUIType.DUNGEON)
		{
			// TempScene sets Extra to 1 or 2 when a dungeon start returns status 1. Any positive
			// value refetches the daily status, and 2 also opens AutoPlayStateUI. If Extra is 0,
			// DungeonUI opens on SelectDungeonInfo.
			if (TempValue.FirstOpenType_Extra > 0)
			{
				if (TempValue.FirstOpenType_Extra > 1)
				{
					MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AutoPlayStateUI, UI_ID.None);
				}
				GetDailyDungeonStatusPacket sendData = new GetDailyDungeonStatusPacket();
				MonoSingleton<NetworkManager>.Instance.Send(sendData, delegate(Packet result)
				{
					GetDailyDungeonStatusPacket getDailyDungeonStatusPacket = new GetDailyDungeonStatusPacket(result, false);
					if (getDailyDungeonStatusPacket.ErrorCode == 0)
					{
						// A daily type of NONE opens the selection UI; any other type opens
						// DungeonUI on that daily type.
						if (TempValue.TodayDailyType == DailyDungeonType.NONE)
						{
							MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonSelectUI, UI_ID.MainUI);
						}
						else
						{
							DungeonUI dungeonUI2 = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonUI, UI_ID.DungeonSelectUI) as DungeonUI;
							dungeonUI2.SetOpenType(DungeonType.DAILY, (int)TempValue.TodayDailyType);
						}
					}
				});
			}
			else
			{
				DungeonUI dungeonUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonUI, UI_ID.DungeonSelectUI) as DungeonUI;
				dungeonUI.SetOpenType(TempValue.SelectDungeonInfo.type, (int)TempValue.SelectDungeonInfo.subType);
			}
			// This reset runs right after sending, before the reply arrives. The callback does not
			// read these fields.
			TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
			TempValue.FirstOpenType_Extra = 0;
		}
		else if (TempValue.FirstOpenType == TempValue.OpenUIType.WORLD_CONQUEST)
		{
			// The second OpenUI argument depends on the region: ColosseumBattleUI for COLOSSEUM,
			// WorldBattleUI for any other region.
			UI_ID open_UI = (MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion != RegionType.COLOSSEUM) ? UI_ID.WorldBattleUI : UI_ID.ColosseumBattleUI;
			WorldBattleUI worldBattleUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldBattleUI, open_UI) as WorldBattleUI;
			worldBattleUI.Set_OpenType(MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion);
			if (MonoSingleton<UserInfo>.Instance.WCInfo.IsRevenge)
			{
				WorldRecordUI worldRecordUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldRecordUI, UI_ID.None) as WorldRecordUI;
				worldRecordUI.Set_Tab(0, MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion);
			}
			TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
			TempValue.FirstOpenType_Extra = 0;
		}
		else if (TempValue.FirstOpenType == TempValue.OpenUIType.EMPIRE_CONQUEST)
		{
			GetECProgressDetailPacket sendData2 = new GetECProgressDetailPacket();
			MonoSingleton<NetworkManager>.Instance.Send(sendData2, delegate(Packet result)
			{
				GetECProgressDetailPacket getECProgressDetailPacket = new GetECProgressDetailPacket(result);
				// If the reply has a nonzero error code, no UI is opened.
				if (getECProgressDetailPacket.ErrorCode == 0)
				{
					EmpireConquestUI empireConquestUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EmpireConquestUI, UI_ID.DungeonSelectUI) as EmpireConquestUI;
					if (empireConquestUI != null)
					{
						empireConquestUI.Update_UI();
					}
				}
			});
			TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
			TempValue.FirstOpenType_Extra = 0;
		}
		else if (TempValue.FirstOpenType == TempValue.OpenUIType.ABYSS_TOWER)
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AbyssTowerUI, UI_ID.DungeonSelectUI);
			TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
			TempValue.FirstOpenType_Extra = 0;
		}
		else if (TempValue.FirstOpenType == TempValue.OpenUIType.HERO_TOWER)
		{
			GetHeroTowerProgressPacket sendData3 = new GetHeroTowerProgressPacket();
			MonoSingleton<NetworkManager>.Instance.Send(sendData3, delegate(Packet result)
			{
				GetHeroTowerProgressPacket getHeroTowerProgressPacket = new GetHeroTowerProgressPacket(result);
				if (getHeroTowerProgressPacket.ErrorCode == 0)
				{
					HeroTowerUI heroTowerUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroTowerUI, UI_ID.DungeonSelectUI) as HeroTowerUI;
					heroTowerUI.Update_Tower();
				}
			});
			TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
			TempValue.FirstOpenType_Extra = 0;
		}
		MonoSingleton<ChattingManager>.Instance.Initialize();
	}

	public override void EndScene()
	{
		// All UI is removed before the base class deactivates the object.
		MonoSingleton<UIManager>.Instance.DeleteAllUI();
		base.EndScene();
	}
}
