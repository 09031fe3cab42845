/*
 * Runs the region screen of world conquest: the player's points, win/lose record, previous winner,
 * a list of opponents and a refresh countdown. Set_OpenType stores the region and sends the point
 * and opponent requests. The opponent path reuses a received list, fetches it, or refreshes it for
 * free when empty, and each successful path ends in Update_EnemyList. That method fills the enemy
 * slots and auto-selects the first unfought opponent. mSelectEnemyPos, set by auto-select or
 * Toogle_Enemy, decides which opponent Click_BattleReady fetches a defence deck for, and Open
 * starts a season-end timer that leaves the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldBattleUI : UIBase {

	[SerializeField]
	private GameObject goEnemyRoot;

	[SerializeField]
	private UILabel lbContinent;
	[SerializeField]
	private UILabel lbPrevWinner;
	[SerializeField]
	private UILabel lbPoint;
	[SerializeField]
	private UILabel lbWinLose;
	[SerializeField]
	private UISprite spStar;
	[SerializeField]
	private UILabel lbRemainTime;

	[SerializeField]
	private GameObject goWorldFrame;
	[SerializeField]
	private GameObject goColosseumFrame;

	/// <summary>
	/// Found in Create. Update_EnemyList indexes it by opponent position, so it needs at least as
	/// many entries as the opponent list.
	/// </summary>
	private WorldBattle_Enemy[] mEnemyUIList;

	/// <summary>
	/// Set in Set_OpenType. Open registers the countdown only when this is not NONE; otherwise the
	/// label shows 00:00.
	/// </summary>
	private RegionType mRegion;
	private bool mIsColosseum = false;

	private int mSelectEnemyPos = 0;

	/// <summary>
	/// Handle of the season-end delay, kept so a reopen stops the previous timer before starting a
	/// new one.
	/// </summary>
	private Coroutine DelayRun_SeasonClose = null;



	public override void Create()
	{
		base.Create();

		mEnemyUIList = goEnemyRoot.GetComponentsInChildren<WorldBattle_Enemy>(true);
		for(int i = 0 ; i < mEnemyUIList.Length ; ++i)
		{
			mEnemyUIList[i].Clear();
		}
	}

	public override void Open()
	{
		base.Open();

		QuickMenuUI quick = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.WorldBattleUI) as QuickMenuUI;
		quick.Init_UI(true, true);

		// DontRequireReceiver means nothing is raised if TopUI has no SetTopUI receiver.
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI).SendMessage("SetTopUI", UI_ID.WorldBattleUI, SendMessageOptions.DontRequireReceiver);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);

		if(mRegion != RegionType.NONE)
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.WORLDCONQUEST_REFRESH_OPPONENTE, (int)mRegion, Callback_RemainTime_Update);
		else
			lbRemainTime.text = "00:00";

		///////////////////////////////////
		// 시즌 한정
		if(DelayRun_SeasonClose != null)
			StopCoroutine(DelayRun_SeasonClose);
		// After the remaining season time, AutoESC closes this screen and any popups opened from
		// it.
		DelayRun_SeasonClose = StartCoroutine(Utility.DelayRun(MonoSingleton<UserInfo>.Instance.WCInfo.Status.CurrSeasonRemain, ()=>
		{
			AutoESC();
		}));
	}

	public void Set_OpenType(RegionType region)
	{
		mRegion = region;
		mIsColosseum = (region == RegionType.COLOSSEUM);

		NGUITools.SetActive(goColosseumFrame, mIsColosseum);
		NGUITools.SetActive(goWorldFrame, !mIsColosseum);

		Update_ContinentName();
		Update_BaseInfo();
		// Both requests are sent in turn, and each updates only its own part of the UI in its
		// callback.
		ReqWCPoint();
		ReqOpponent();

		if(mRegion == RegionType.COLOSSEUM)
		{
			MonoSingleton<GPGSManager>.Instance.Achievement_Unlock("ACHIEVEMENT_ID_PLACEHOLDER");
		}
	}




	/// <summary> 대륙 이름 갱신 </summary>
	private void Update_ContinentName()
	{
		if(mRegion == RegionType.EAST)
			lbContinent.text = MessageManager.GetMessage(MessageID.eWC_East);
		else if(mRegion == RegionType.WEST)
			lbContinent.text = MessageManager.GetMessage(MessageID.eWC_West);
		else if(mRegion == RegionType.COLOSSEUM)
			lbContinent.text = MessageManager.GetMessage(MessageID.eWC_Colosseum);
	}

	private void Update_BaseInfo()
	{
		S_WorldConquest.WorldConquestData worldData = MonoSingleton<UserInfo>.Instance.WCInfo.GetData(mRegion);
		Utility.SetConquestStar(spStar, worldData.grade, true, mIsColosseum);

		lbPoint.text = Utility.InsertComma(worldData.Point) + MessageManager.GetMessage(MessageID.eWC_Point);
		lbWinLose.text = MessageManager.GetMessage(MessageID.eWC_Win_Lose, worldData.win, worldData.lose);

		S_WorldConquest.WinnerData winner = MonoSingleton<UserInfo>.Instance.WCInfo.GetWinner(mRegion);
		// A uid of 0 or less counts as no previous winner and clears the label. Click_Visit also
		// returns early on uid 0.
		lbPrevWinner.text = winner.uid > 0 ? winner.nickname : string.Empty;
	}

	/// <summary> 월드정벌 현재 점수 받기 </summary>
	private void ReqWCPoint()
	{
		GetWCPointPacket pointP = new GetWCPointPacket(mRegion);
		MonoSingleton<NetworkManager>.Instance.Send(pointP, (Packet packet)=>
		{
			GetWCPointPacket p = new GetWCPointPacket(packet, mRegion);
			if(p.ErrorCode == 0)
			{
				Update_BaseInfo();
			}
		});
	}

	/// <summary> 대륙별 opponent 정보가 없으면 받아와서 갱신하기 </summary>
	private void ReqOpponent()
	{
		// 받은 경우! -> 갱신
		if(MonoSingleton<UserInfo>.Instance.WCInfo.IsRecvOpponentList(mRegion))
		{
			CheckExistOpponent();
		}
		// 못 받은 경우! -> 요청
		else
		{
			GetWCOpponentsPacket oppoP = new GetWCOpponentsPacket(mRegion);
			MonoSingleton<NetworkManager>.Instance.Send(oppoP, (Packet packet)=>
			{
				GetWCOpponentsPacket p = new GetWCOpponentsPacket(packet, mRegion);
				// Both ErrorCode and Status must be 0. On failure nothing is shown and no retry is
				// made.
				if(p.ErrorCode == 0 && p.Status == 0)
				{
					CheckExistOpponent();
				}
			});
		}
	}
	/// <summary> 상대 정보가 없는 경우 refresh </summary>
	private void CheckExistOpponent()
	{
		// save Data가 존재하면 그걸로 Set
		// 없으면 refresh해서 set
		if(MonoSingleton<UserInfo>.Instance.WCInfo.IsExistOpponent(mRegion))
		{
			Update_EnemyList();
		}
		else
		{
			// An empty opponent list is filled with a free refresh.
			RefreshOpponents(true);
		}
	}

	private void RefreshOpponents(bool isFree)
	{
		RefreshWCOpponentsPacket refreshP = new RefreshWCOpponentsPacket(mRegion, isFree);
		MonoSingleton<NetworkManager>.Instance.Send(refreshP, (Packet packet)=>
		{
			RefreshWCOpponentsPacket p = new RefreshWCOpponentsPacket(packet, mRegion);
			if(p.ErrorCode == 0 && p.Status == 0)
			{
				Update_EnemyList ();
			}
		});
	}

	private void Update_EnemyList()
	{
		bool isAutoSelect = false;
		List<S_WorldConquest.OpponentData> oppoData = MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponentList(mRegion);
		// Only the first oppoData.Count slots are set. Any other slot keeps whatever it showed
		// before.
		for(int i = 0 ; i < oppoData.Count ; ++i)
		{
			S_WorldConquest.OpponentData enemy = oppoData[i];
			mEnemyUIList[i].Set_Enemy(i, enemy, mIsColosseum);

			// Selects the first opponent whose result is NONE, so results WIN, NONE, NONE select
			// position 1. If every opponent has a result, nothing is selected and mSelectEnemyPos
			// keeps its previous value.
			if(!isAutoSelect && enemy.result == S_WorldConquest.ResultType.NONE)
			{
				mEnemyUIList[i].Select();
				isAutoSelect = true;
				mSelectEnemyPos = i;
			}
		}

		// Registered again after each list update so the label follows this region's refresh
		// timer.
		MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.WORLDCONQUEST_REFRESH_OPPONENTE, (int)mRegion, Callback_RemainTime_Update);
	}


	private void Callback_RemainTime_Update(int time)
	{
		// Shows only minutes and seconds: 125 seconds gives "02:05", and hours are dropped, so
		// 3725 seconds also gives "02:05".
		TimeSpan span = TimeSpan.FromSeconds(time);
		lbRemainTime.text = string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
	}


	#region Event

	/// <summary> 리프레쉬가 뜰 수 있다. </summary>
	public void EndRefreshDelay()
	{
		lbRemainTime.text = "00:00";
	}

	/// <summary> 내 월드정벌 방어덱정보 </summary>
	public void Click_DefenceDeck()
	{
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.WorldConquest))
			MonoSingleton<TutorialManager>.Instance.NextTutorial();

		// The deck screen returns to this panel, whether it was opened as WorldBattleUI or WorldUI.
		DeckSettingUI deckUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DeckSettingUI, ID) as DeckSettingUI;
		deckUI.Set_OpenType(mRegion);

		MonoSingleton<UIManager>.Instance.CloseUI(ID, false);
	}

	/// <summary> 월드 기록 보기 </summary>
	public void Click_History()
	{
		WorldRecordUI recordUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldRecordUI) as WorldRecordUI;
		recordUI.Set_Tab(0, mRegion);
	}

	/// <summary> 새로고침 하기 </summary>
	public void Click_Refresh()
	{
		// 프리인가?
		bool isFree = !MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.WORLDCONQUEST_REFRESH_OPPONENTE, (int)mRegion);

		MessageID msgID = isFree ? MessageID.eWC_Refresh_Free : MessageID.eWC_Refresh_Pay;
		MonoSingleton<UIManager>.Instance.ShowDialog(msgID, (bool ok)=>
		{
			if(ok)
			{
				if(isFree)
				{
					RefreshOpponents(true);
				}
				// 유료
				else
				{
					// The timer is checked again when the dialog closes. If it expired meanwhile,
					// the player is told the refresh is free and a free refresh is sent instead of
					// a paid one.
					if(MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.WORLDCONQUEST_REFRESH_OPPONENTE, (int)mRegion))
					{
						RefreshOpponents(false);
					}
					else
					{
						MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eWC_Notify_Refresh_Free, 2.0f);
						RefreshOpponents(true);
					}
				}
			}
		});			
	}

	/// <summary> 전투준비로 넘어간다. </summary>
	public void Click_BattleReady()
	{
		S_WorldConquest.OpponentData enemyData = MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponent(mRegion, mSelectEnemyPos);
		// Nothing happens when no opponent exists at the selected position.
		if(enemyData == null)		return;

		// 월드정벌 세팅
		GetWCDefendDeckPacket deckP = new GetWCDefendDeckPacket(mRegion, enemyData.uid);
		MonoSingleton<NetworkManager>.Instance.Send(deckP, (Packet result)=>
		{
			GetWCDefendDeckPacket recv = new GetWCDefendDeckPacket(result, false);
			if(recv.ErrorCode == 0)
			{
				// The defence deck is copied into the cached opponent, so a later
				// GetOpponent(mRegion, mSelectEnemyPos) lookup, as in
				// WorldBattleReady_Deck.SetDeck, sees these cards.
				enemyData.cards = recv.CardIndex;
				enemyData.card_level = recv.CardLevel;
				enemyData.break_limit = recv.BreakLimitLevel;

				WorldBattleReadyUI wbReadyUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldBattleReadyUI) as WorldBattleReadyUI;
				wbReadyUI.Set_OpenType(mRegion, mSelectEnemyPos, 0);
			}
		});
	}

	/// <summary> 전 챔피언 방문하기 </summary>
	public void Click_Visit()
	{
		S_WorldConquest.WinnerData winner = MonoSingleton<UserInfo>.Instance.WCInfo.GetWinner(mRegion);
		if(winner.uid == 0)		return;

		// 월드정벌 세팅
		GetUserLevelPacket levelP = new GetUserLevelPacket(winner.uid, winner.gno);
		MonoSingleton<NetworkManager>.Instance.Send(levelP, (Packet packet) =>
		{
			GetUserLevelPacket p = new GetUserLevelPacket(packet);
			if(p.ErrorCode == 0)
			{
				MonoSingleton<OtherUserInfo>.Instance.Visit_OtherUser(winner.uid, winner.gno, winner.nickname, p.Level);
			}
		});
	}

	/// <summary> 적 선택하기 </summary>
	public void Toogle_Enemy(WorldBattle_Enemy enemy)
	{
		// EnemyNum is the list position given in Set_Enemy.
		mSelectEnemyPos = enemy.EnemyNum;
	}
	#endregion

	private void AutoESC()
	{
		// 열릴 수 있는 UI들
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DialogUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.OtherUserUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.WorldRecordUI, false);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.WorldBattleReadyUI, false);


		// 대륙선택으로 넘어간다.
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleSelectUI, UI_ID.MainUI);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.WorldBattleUI, false);
	}
}
