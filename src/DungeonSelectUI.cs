/*
 * Dungeon hub screen. Open brings up the quick menu, top bar and chat, then runs one check per
 * dungeon. Each check shows or hides that dungeon's disable overlay, writes the reason into its
 * label and, where there is one, sets a new badge. The click handlers apply tutorial steps and
 * either open a sub-selector directly or send a progress request and switch screens only when the
 * reply has ErrorCode 0. The abyss and hero tower handlers save a date on entry, and the badge
 * checks compare server time against that saved date.
 */
using UnityEngine;

public class DungeonSelectUI : UIBase
{
	[SerializeField]
	private GameObject	goEquipDisable;
	[SerializeField]
	private GameObject	goDailyDisable;
	[SerializeField]
	private GameObject	goStoryDisable;
	[SerializeField]
	private GameObject	goAbyssDisable;
	[SerializeField]
	private GameObject	goHeroDisable;
	[SerializeField]
	private UILabel		lbEquipLimit;
	[SerializeField]
	private UILabel		lbDailyLevelLimit;
	[SerializeField]
	private UILabel		lbStoryLevelLimit;
	[SerializeField]
	private UILabel		lbAbyssLevelLimit;
	[SerializeField]
	private UILabel		lbHeroLevelLimit;
	[SerializeField]
	private GameObject	goNewEC;
	[SerializeField]
	private GameObject	goNewAT;
	[SerializeField]
	private GameObject	goNewHT;

	public override void Open()
	{
		base.Open();

		// QuickMenu
		QuickMenuUI quickMenu = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.DungeonSelectUI) as QuickMenuUI;
		quickMenu.Init_UI(true, true);

		// TopUI
		TopUI topUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI) as TopUI;
		topUI.SendMessage("SetTopUI", UI_ID.DungeonSelectUI, SendMessageOptions.DontRequireReceiver);

		// SimpleChatUI
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);

		CheckEquipDungeon();
		CheckDailyDungeon();
		CheckEmpireConquest();
		CheckAbyssTower();
		CheckHeroTower();
	}

	public override void Event_ESC()
	{
		// Escape closes this screen and always returns to MainUI.
		MonoSingleton<UIManager>.Instance.CloseUI(ID, this.IsCloseDestroy);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.MainUI);
	}

	/****************************************************/

	// 일반 던전 체크
	private void CheckEquipDungeon()
	{
		// A disabled content flag wins over the level limit, so "coming soon" is shown even to
		// players below EQUIP_DUNGEON_LIMIT.
		bool bDraw = (OptionConfig.IsContentsOn(ContentsType.EQUIP_DUGNEON) == false);
		bool bLevel = (MonoSingleton<UserInfo>.Instance.Level < GameInfoTable.EQUIP_DUNGEON_LIMIT);

		if (bDraw)
		{
			NGUITools.SetActive(goEquipDisable, true);
			lbEquipLimit.text = MessageManager.GetMessage(MessageID.eDungeon_Coming_Soon);
		}
		else if (bLevel)
		{
			NGUITools.SetActive(goEquipDisable, true);
			lbEquipLimit.text = MessageManager.GetMessage(MessageID.eDungeon_Level_Limit, GameInfoTable.EQUIP_DUNGEON_LIMIT);
		}
		else
		{
			// The limit label is left as it was once the dungeon is unlocked, because the overlay
			// holding it is hidden.
			NGUITools.SetActive(goEquipDisable, false);
		}
	}

	// 데일리 던전 체크
	private void CheckDailyDungeon()
	{
		bool bLevel = (MonoSingleton<UserInfo>.Instance.Level < GameInfoTable.DAILY_DUNGEON_LIMIT);
		// Daily dungeons are gated by level only; the weekday check happens on click.
		NGUITools.SetActive(goDailyDisable, bLevel);

		if (bLevel)
		{
			lbDailyLevelLimit.text = MessageManager.GetMessage(MessageID.eDungeon_Level_Limit, GameInfoTable.DAILY_DUNGEON_LIMIT);
		}
	}

	// 제국 정벌 체크
	private void CheckEmpireConquest()
	{
		bool bLevel = (MonoSingleton<UserInfo>.Instance.Level < GameInfoTable.EMPIRE_CONQUEST_LIMIT);
		NGUITools.SetActive(goStoryDisable, bLevel);

		if (bLevel)
		{
			lbStoryLevelLimit.text = MessageManager.GetMessage(MessageID.eDungeon_Level_Limit, GameInfoTable.EMPIRE_CONQUEST_LIMIT);
			// The new badge is never shown while the mode is level-locked.
			NGUITools.SetActive(goNewEC, false);
		}
		else
		{
			NGUITools.SetActive(goNewEC, MonoSingleton<UserInfo>.Instance.NewInfo.IsEmpireConquest);
		}
	}

	// 어비스 타워 체크
	private void CheckAbyssTower()
	{
		bool bLimit = false;
		// Order of checks: content flag, then level, then the new badge; bLimit collects the first
		// two for the overlay.
		if (OptionConfig.IsContentsOn(ContentsType.ABYSS_TOWER) == false)
		{
			bLimit = true;
			lbAbyssLevelLimit.text = MessageManager.GetMessage(MessageID.eServiceReady);
			NGUITools.SetActive(goNewAT, false);
		}
		else
		{
			if (MonoSingleton<UserInfo>.Instance.Level < GameInfoTable.ABYSS_TOWER_LIMIT)
			{
				bLimit = true;
				lbAbyssLevelLimit.text = MessageManager.GetMessage(MessageID.eDungeon_Level_Limit, GameInfoTable.ABYSS_TOWER_LIMIT);
				NGUITools.SetActive(goNewAT, false);
			}
			else
			{
				long abyssDate = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.ABYSS_TOWER_ENTER, 0L);
				// The badge shows while server time is later than the saved value, which
				// OnClick_AbyssTower sets to the season end date. With no saved value the default
				// 0 applies, so the badge shows before the first entry.
				NGUITools.SetActive(goNewAT, MonoSingleton<TimeManager>.Instance.ServerTime > abyssDate);
			}
		}

		NGUITools.SetActive(goAbyssDisable, bLimit);
	}

	// 영웅의 탑 체크
	private void CheckHeroTower()
	{
		bool bLimit = false;
		if (OptionConfig.IsContentsOn(ContentsType.HERO_TOWER) == false)
		{
			bLimit = true;
			lbHeroLevelLimit.text = MessageManager.GetMessage(MessageID.eServiceReady);
			NGUITools.SetActive(goNewHT, false);
		}
		else
		{
			if (MonoSingleton<UserInfo>.Instance.Level < GameInfoTable.HERO_TOWER_LIMIT)
			{
				bLimit = true;
				lbHeroLevelLimit.text = MessageManager.GetMessage(MessageID.eDungeon_Level_Limit, GameInfoTable.HERO_TOWER_LIMIT);
				NGUITools.SetActive(goNewHT, false);
			}
			else
			{
				long heroDate = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.HERO_TOWER_ENTER, 0L);
				// Same rule as the abyss tower, against the InitDate saved by OnClick_HeroTower,
				// with 0 when nothing is saved yet.
				NGUITools.SetActive(goNewHT, MonoSingleton<TimeManager>.Instance.ServerTime > heroDate);
			}
		}

		NGUITools.SetActive(goHeroDisable, bLimit);
	}

	/****************************************************/

	// 일반 던전 진입
	public void OnClick_EquipDungeon()
	{
		// The click returns silently when the content flag is off; the level limit is not checked
		// here.
		if (!OptionConfig.IsContentsOn(ContentsType.EQUIP_DUGNEON))
			return;

		// 튜토리얼 확인
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.EquipDungeon))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}

		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EquipDungeonSelectUI);
	}

	// 데일리 던전 진입
	public void OnClick_DailyDungeon()
	{
		// 해당 요일에 던전 있는지 체크
		if (TempValue.TodayDailyType == DailyDungeonType.NONE)
		{
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotOpen_Daily, null, false);
			// The refusal reason is also written into the daily label.
			lbDailyLevelLimit.text = MessageManager.GetMessage(MessageID.eNotOpen_Daily);

			// 튜토리얼 중 차단
			if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.DailyDungeon))
			{
				MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying = false;
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI, false);
			}
		}
		else
		{
			// 바뀌지 않음
			if (TempValue.TodayDailyType == DailyDungeonType.ALL)
			{
				// 튜토리얼 확인
				if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.DailyDungeon))
				{
					MonoSingleton<TutorialManager>.Instance.NextTutorial();
				}

				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DailyDungeonSelectUI);
			}
			// 바뀜
			else
			{
				// 튜토리얼 확인
				if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.DailyDungeon))
				{
					MonoSingleton<TutorialManager>.Instance.NextTutorial();
				}

				// This screen is closed with destroy set to false, and DungeonUI opens straight on
				// today's element.
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DungeonSelectUI, false);

				DungeonUI dungeonUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonUI, UI_ID.DungeonSelectUI) as DungeonUI;
				dungeonUI.SetOpenType(DungeonType.DAILY, (int) TempValue.TodayDailyType);
			}
		}
	}

	// 석화의 마을 진입
	public void OnClick_StoneDungeon()
	{
		// The stone dungeon selector opens with no flag or level check.
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.StoneDungeonSelectUI);
	}

	// 제국 정벌 진입
	public void OnClick_EmpireConquest()
	{
		// 튜토리얼 확인
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.EmpireConquest))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}

		// 정보 요청 후 진입
		GetECProgressDetailPacket ecPkt = new GetECProgressDetailPacket();
		// The tutorial step has already advanced before this request is sent; a nonzero ErrorCode
		// leaves this screen open and does nothing more.
		MonoSingleton<NetworkManager>.Instance.Send(ecPkt, (Packet packet) => {
			GetECProgressDetailPacket pkt = new GetECProgressDetailPacket(packet);
			if (pkt.ErrorCode == 0)
			{
				MonoSingleton<UIManager>.Instance.CloseUI(ID, false);

				EmpireConquestUI empireUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EmpireConquestUI, UI_ID.DungeonSelectUI) as EmpireConquestUI;
				// Only the reply path checks for a null screen before updating it.
				if (empireUI != null)
				{
					empireUI.Update_UI();
				}
			}
		});
	}

	// 어비스 타워 진입
	public void OnClick_AbyssTower()
	{
		// 정보 요청 후 진입
		GetAbyssTowerProgressPacket atPkt = new GetAbyssTowerProgressPacket();
		MonoSingleton<NetworkManager>.Instance.Send(atPkt, (Packet packet) => {
			GetAbyssTowerProgressPacket pkt = new GetAbyssTowerProgressPacket(packet);
			if (pkt.ErrorCode == 0)
			{
				MonoSingleton<UIManager>.Instance.CloseUI(ID, false);

				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AbyssTowerUI, UI_ID.DungeonSelectUI);

				// 확인 했음(시즌 종료 시각으로 저장)
				MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.ABYSS_TOWER_ENTER, MonoSingleton<UserInfo>.Instance.ATInfo.CurrSeasonEndDate);
			}
		});
	}

	// 영웅의 탑 진입
	public void OnClick_HeroTower()
	{
		// Only the content flag is checked at click time, as for the equip dungeon.
		if (!OptionConfig.IsContentsOn(ContentsType.HERO_TOWER))
			return;

		// 튜토리얼 확인
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.HeroTower))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}

		// 정보 요청 후 진입
		GetHeroTowerProgressPacket htPkt = new GetHeroTowerProgressPacket();
		MonoSingleton<NetworkManager>.Instance.Send(htPkt, (Packet packet) => {
			GetHeroTowerProgressPacket pkt = new GetHeroTowerProgressPacket(packet);
			if (pkt.ErrorCode == 0)
			{
				MonoSingleton<UIManager>.Instance.CloseUI(ID, false);
				HeroTowerUI heroUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroTowerUI, UI_ID.DungeonSelectUI) as HeroTowerUI;
				heroUI.Update_Tower();

				// 확인 했음(생성 날짜로 저장)
				MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.HERO_TOWER_ENTER, MonoSingleton<UserInfo>.Instance.HTInfo.InitDate);
			}
		});
	}
}
