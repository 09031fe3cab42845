/*
 * Builds the battle mode picker with an arena (world conquest) entry and a colosseum entry. Open
 * first brings up the quick menu, top bar and chat, then refreshes both entries. Each refresh and
 * each click handler reads the world conquest status inside a callback passed to
 * WCInfo.Status.AutoUpdate, so lock state and entry decisions use the status as it stands when
 * that callback runs. SetButtonOff is the shared code that toggles a lock overlay and tints the
 * label, and the click handlers refresh their entry again when they find the mode closed.
 */
using UnityEngine;

public class BattleSelectUI : UIBase
{
	[SerializeField]
	private GameObject	goArenaOff;
	[SerializeField]
	private GameObject	goColosseumOff;
	[SerializeField]
	private GameObject	goColosseumNew;
	[SerializeField]
	private UILabel		lbArena;
	[SerializeField]
	private UILabel		lbColosseum;
	/// <summary>
	/// Label tint for a locked entry; an unlocked entry gets white.
	/// </summary>
	[SerializeField]
	private Color		colorLock;

	public override void Open()
	{
		base.Open();

		// QuickMenu
		QuickMenuUI quickMenu = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.BattleSelectUI) as QuickMenuUI;
		quickMenu.Init_UI(true, true);

		// TopUI
		TopUI topUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI) as TopUI;
		topUI.SendMessage("SetTopUI", UI_ID.BattleSelectUI, SendMessageOptions.DontRequireReceiver);

		// SimpleChatUI
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);

		// Both entries are refreshed on every Open, so lock state is never carried over from a
		// previous showing.
		Update_Arena();
		Update_Colosseum();
	}

	public override void Event_ESC()
	{
		// Leaving this screen always goes back to MainUI rather than to whatever opened it.
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleSelectUI, this.IsCloseDestroy);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.MainUI);
	}

	private void Update_Arena()
	{
		MonoSingleton<UserInfo>.Instance.WCInfo.Status.AutoUpdate(() => {
			// Closed status is checked before level, so a player below WORLDBATTLE_LIMIT sees the
			// check-time message while the mode is closed.
			if (!(MonoSingleton<UserInfo>.Instance.WCInfo.Status.IsOpen))
			{
				SetArenaOff(true);
				lbArena.text = MessageManager.GetMessage(MessageID.eWC_CheckTime);
			}
			else if (MonoSingleton<UserInfo>.Instance.Level < GameInfoTable.WORLDBATTLE_LIMIT)
			{
				SetArenaOff(true);
				lbArena.text = MessageManager.GetMessage(MessageID.eWC_EnterLevel, GameInfoTable.WORLDBATTLE_LIMIT);
			}
			else
			{
				SetArenaOff(false);
				lbArena.text = MessageManager.GetMessage(MessageID.eContents_Desc_WorldConquest);
			}
		});
	}

	private void Update_Colosseum()
	{
		MonoSingleton<UserInfo>.Instance.WCInfo.Status.AutoUpdate(() => {
			if (!(MonoSingleton<UserInfo>.Instance.WCInfo.Status.IsOpen))
			{
				SetColosseumOff(true);
				lbColosseum.text = MessageManager.GetMessage(MessageID.eWC_ColosseumCheckTime);
			}
			else if (MonoSingleton<UserInfo>.Instance.WCInfo.IsColosseumEntry)
			{
				// This must come before the next badge update, because SetButtonOff always hides
				// goColosseumNew and the following line turns it back on from NewInfo.
				SetColosseumOff(false);
				lbColosseum.text = MessageManager.GetMessage(MessageID.eContents_Desc_Colosseum);
				NGUITools.SetActive(goColosseumNew, MonoSingleton<UserInfo>.Instance.NewInfo.IsColosseum);
			}
			else
			{
				SetColosseumOff(true);
				lbColosseum.text = MessageManager.GetMessage(MessageID.eWC_Colosseum_Notify);
			}
		});
	}

	private void SetArenaOff(bool isOff)
	{
		SetButtonOff(isOff, goArenaOff, null, lbArena);
	}

	private void SetColosseumOff(bool isOff)
	{
		SetButtonOff(isOff, goColosseumOff, goColosseumNew, lbColosseum);
	}

	private void SetButtonOff(bool isOff, GameObject goOff, GameObject goNew, UILabel lb)
	{
		NGUITools.SetActive(goOff, isOff);

		// Runs whatever isOff is, so the new badge is hidden on every call that passes one; the
		// arena entry passes null and skips this.
		if (goOff && goNew != null)
		{
			NGUITools.SetActive(goNew, false);
		}

		// Locked entries take colorLock and unlocked ones white.
		lb.color = (isOff) ? colorLock : Color.white;

		UIButtonColor btnColor = lb.GetComponent<UIButtonColor>();
		if (btnColor != null)
		{
			// Copying the tint into UIButtonColor's default keeps the button's hover and press
			// colour from returning the label to its old colour.
			btnColor.defaultColor = lb.color;
		}
	}

	// 월드 정복
	public void Click_Conquest()
	{
		// The level limit is not checked here; only IsOpen decides between opening WorldUI on the
		// EAST region and refreshing the arena entry.
		MonoSingleton<UserInfo>.Instance.WCInfo.Status.AutoUpdate(() => {
			if (MonoSingleton<UserInfo>.Instance.WCInfo.Status.IsOpen)
			{
				// 튜토리얼 확인
				if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.WorldConquest))
				{
					MonoSingleton<TutorialManager>.Instance.NextTutorial();
				}

				WorldBattleUI worldUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldUI, UI_ID.BattleSelectUI) as WorldBattleUI;
				worldUI.Set_OpenType(RegionType.EAST);
				// The picker is closed with false after the world screen has opened.
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleSelectUI, false);
			}
			else
			{
				// 튜토리얼 중 차단
				if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.WorldConquest))
				{
					// Entry is refused, so a running world conquest tutorial is ended and its
					// overlay closed.
					MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying = false;
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI, false);
				}

				// 정보 업데이트
				Update_Arena();
			}
		});
	}

	// 정복자의 시련
	public void Click_Colloseum()
	{
		// On success this opens WorldBattleUI on the COLOSSEUM region; otherwise it only refreshes
		// the colosseum entry.
		MonoSingleton<UserInfo>.Instance.WCInfo.Status.AutoUpdate(() => {
			if (MonoSingleton<UserInfo>.Instance.WCInfo.Status.IsOpen)
			{
				WorldBattleUI battleUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldBattleUI, UI_ID.BattleSelectUI) as WorldBattleUI;
				battleUI.Set_OpenType(RegionType.COLOSSEUM);

				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleSelectUI, false);

				// Clearing the flag keeps the new badge hidden the next time Update_Colosseum
				// runs.
				MonoSingleton<UserInfo>.Instance.NewInfo.IsColosseum = false;
			}
			else
			{
				Update_Colosseum();
			}
		});
	}

	// 랭킹 보기
	public void Click_Ranking()
	{
		// Rankings open with no status or level check, always on the EAST tab.
		WorldRankUI worldRankUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldRankUI) as WorldRankUI;
		worldRankUI.Set_Tab(RegionType.EAST);
	}
}
