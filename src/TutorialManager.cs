using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the tutorials of TutorialTable on the TutorialUI overlay. A step that asks the player to
/// act (Touch, Long_Touch, Waiting) goes on only when the screen it names calls NextTutorial; the
/// overlay's own steps (Talk, Focus, Popup) go on through StepProcess. The finished tutorials come
/// from the main reply (UserInfo.TutorialList) and each one is sent back with TutorialPacket.
/// </summary>
public class TutorialManager : MonoSingleton<TutorialManager>
{
	public bool IsTutorialPlaying = false;
	public bool IsTutorialWaiting = false;
	public int GiftHeroIndex = 0;

	/// <summary>
	/// The tutorial each one waits for, in the order the main screen starts them.
	/// </summary>
	static readonly Dictionary<TutorialType, TutorialType> mPrevTutorial = new Dictionary<TutorialType, TutorialType>
	{
		{ TutorialType.SetDeck,				TutorialType.Intro },
		{ TutorialType.SetDeck_End,			TutorialType.SetDeck },
		{ TutorialType.EmployHero,			TutorialType.SetDeck_End },
		{ TutorialType.EmployHero_Luxury,	TutorialType.EmployHero },
		{ TutorialType.EmployHero_SetDeck,	TutorialType.EmployHero_Luxury },
		{ TutorialType.EmployHero_End,		TutorialType.EmployHero_SetDeck },
		{ TutorialType.UpgradeHero,			TutorialType.EmployHero_End },
		{ TutorialType.UpgradeHero_End,		TutorialType.UpgradeHero },
		{ TutorialType.MountingEquip,		TutorialType.UpgradeHero_End },
		{ TutorialType.UpgradeEquip,		TutorialType.MountingEquip },
		{ TutorialType.XPBooster,			TutorialType.UpgradeEquip },
		{ TutorialType.GiftHero,			TutorialType.XPBooster },
		{ TutorialType.HeroDetail,			TutorialType.GiftHero },
		{ TutorialType.HiddenShop,			TutorialType.HeroDetail },
		{ TutorialType.EquipDungeon,		TutorialType.HeroDetail },
		{ TutorialType.DailyDungeon,		TutorialType.HeroDetail },
		{ TutorialType.WorldConquest,		TutorialType.HeroDetail },
		{ TutorialType.EmpireConquest,		TutorialType.HeroDetail },
		{ TutorialType.HeroTower,			TutorialType.HeroDetail },
		{ TutorialType.AllOpen,				TutorialType.SetDeck_End },
		{ TutorialType.HiddenShop_Start,	TutorialType.SetDeck_End },
		{ TutorialType.FindEvent,			TutorialType.SetDeck_End },
		{ TutorialType.SpecialEvent,		TutorialType.SetDeck_End },
	};

	/// <summary>
	/// What a tutorial asks the server to give before its first step (once an account).
	/// </summary>
	static readonly Dictionary<TutorialType, TutorialRequestType> mRequest = new Dictionary<TutorialType, TutorialRequestType>
	{
		{ TutorialType.EmployHero,				TutorialRequestType.Request_EmployScroll },
		{ TutorialType.EmployHero_Luxury_Main,	TutorialRequestType.Request_Luxury_EmployScroll },
		{ TutorialType.UpgradeHero,				TutorialRequestType.Request_Hero },
		{ TutorialType.MountingEquip,			TutorialRequestType.Request_Equip },
		{ TutorialType.GiftHero,				TutorialRequestType.Request_Gift_Hero },
	};

	int mCurrStep = -1;

	TutorialInfo CurrInfo
	{
		get { return IsTutorialPlaying ? TutorialTable.GetTutorialInfo(mCurrStep) : null; }
	}

	/// <summary>
	/// True while the current step belongs to one of these tutorials.
	/// </summary>
	public bool IsPlaying(params TutorialType[] types)
	{
		TutorialInfo info = CurrInfo;
		if (info == null)
			return false;

		for (int i = 0; i < types.Length; ++i)
		{
			if (types[i] == info.tutorialType)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Whether the tutorial may start now: none is playing, it is not finished yet, the one before
	/// it is, and the account has the level its content opens at.
	/// </summary>
	public bool CheckTutorialCondition(TutorialType type)
	{
		if (IsTutorialPlaying)
			return false;

		List<TutorialType> endList = MonoSingleton<UserInfo>.Instance.TutorialList;
		if (endList.Contains(type))
			return false;

		TutorialType prev;
		if (mPrevTutorial.TryGetValue(type, out prev) && endList.Contains(prev) == false)
			return false;

		return MonoSingleton<UserInfo>.Instance.Level >= OpenLevel(type);
	}

	/// <summary>
	/// The level at which the game opens a content (GameInfoTable's limits), which its tutorial
	/// waits for; 0 for the others.
	/// </summary>
	static int OpenLevel(TutorialType type)
	{
		switch (type)
		{
		case TutorialType.EquipDungeon:		return GameInfoTable.EQUIP_DUNGEON_LIMIT;
		case TutorialType.DailyDungeon:		return GameInfoTable.DAILY_DUNGEON_LIMIT;
		case TutorialType.WorldConquest:	return GameInfoTable.WORLDBATTLE_LIMIT;
		case TutorialType.EmpireConquest:	return GameInfoTable.EMPIRE_CONQUEST_LIMIT;
		case TutorialType.HeroTower:		return GameInfoTable.HERO_TOWER_LIMIT;
		}
		return 0;
	}

	/// <summary>
	/// Starts the tutorial at its first step; with isCheck only when CheckTutorialCondition holds,
	/// so it is played once.
	/// </summary>
	public void StartTutorial(TutorialType type, bool isCheck = false)
	{
		if (IsTutorialPlaying || (isCheck && CheckTutorialCondition(type) == false))
			return;

		int step = TutorialTable.GetStartStep(type);
		if (step < 0)
		{
			LogManager.Log(LogType.Warning, "[TutorialManager] no tutorial step : {0}", type);
			return;
		}

		mCurrStep = step;

		TutorialRequestType request;
		if (mRequest.TryGetValue(type, out request) && MonoSingleton<UserInfo>.Instance.TutorialRequestList.Contains(request) == false)
		{
			// The tutorial waits for its gift; on an error the packet stops it.
			IsTutorialPlaying = true;
			TutorialItemPacket packet = new TutorialItemPacket(request);
			MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) => {
				TutorialItemPacket recv = new TutorialItemPacket(result);
				if (recv.ErrorCode == 0)
				{
					MonoSingleton<UserInfo>.Instance.TutorialRequestList.Add(request);
					if (request == TutorialRequestType.Request_Gift_Hero)
						GiftHeroIndex = recv.GiftHeroIndex;

					ShowStep(true);
				}
			});
			return;
		}

		ShowStep(true);
	}

	/// <summary>
	/// The player did what the current Touch, Long_Touch or Waiting step asked for.
	/// </summary>
	public void NextTutorial()
	{
		TutorialInfo info = CurrInfo;
		if (info == null || IsActionStep(info) == false)
			return;

		GoNextStep(info);
	}

	/// <summary>
	/// The overlay finished the current Talk, Focus or Popup step.
	/// </summary>
	public void StepProcess()
	{
		TutorialInfo info = CurrInfo;
		if (info == null || IsActionStep(info))
			return;

		GoNextStep(info);
	}

	static bool IsActionStep(TutorialInfo info)
	{
		return info.actionType == TutorialActionType.Touch
			|| info.actionType == TutorialActionType.Long_Touch
			|| info.actionType == TutorialActionType.Waiting;
	}

	void GoNextStep(TutorialInfo currInfo)
	{
		++mCurrStep;

		// A tutorial is finished once the steps move on to another tutorial's.
		TutorialInfo nextInfo = TutorialTable.GetTutorialInfo(mCurrStep);
		if (nextInfo == null || nextInfo.tutorialType != currInfo.tutorialType)
			EndTutorial(currInfo.tutorialType);

		ShowStep(false);
	}

	void ShowStep(bool isStart)
	{
		TutorialInfo info = TutorialTable.GetTutorialInfo(mCurrStep);
		if (info == null || info.actionType == TutorialActionType.EndTutorial)
		{
			if (info != null)
				EndTutorial(info.tutorialType);

			mCurrStep = -1;
			IsTutorialPlaying = false;
			IsTutorialWaiting = false;
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI, false);
			return;
		}

		IsTutorialPlaying = true;

		bool isOpen = MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.TutorialUI);
		TutorialUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TutorialUI, UI_ID.None) as TutorialUI;
		if (ui == null)
			return;

		if (isStart || isOpen == false)
			ui.StartTutorial(info);
		else
			ui.StepProcess(info);
	}

	/// <summary>
	/// Records a finished tutorial and sends it to the server once.
	/// </summary>
	void EndTutorial(TutorialType type)
	{
		List<TutorialType> endList = MonoSingleton<UserInfo>.Instance.TutorialList;
		if (endList.Contains(type))
			return;

		endList.Add(type);

		TutorialPacket packet = new TutorialPacket((int)type);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) => {
			new TutorialPacket(result);
		});
	}
}
