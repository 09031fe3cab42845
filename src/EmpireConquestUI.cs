/*
 * Drives an area map screen that shows one area at a time and moves to neighbouring areas,
 * wrapping from the last area to the first. Open picks the starting area from the player's stage
 * data and opens companion menus. Update_UI then refreshes the reward flag, the season countdown,
 * the neighbour arrows, the current area and a boss popup. Two EC_Area panels take turns: the
 * spare one is filled and placed one texture width beside the visible one, and the visible one is
 * tweened away under an input lock. TweenPositionEnd then swaps their roles. A delayed SeasonClose
 * call handles the season's end, after which a timer counts down to the next season.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EmpireConquestUI : UIBase
{
	[SerializeField]
	private					EC_Stage_Pos					scStagePos;

	[SerializeField]
	private					EC_Area					scCurrArea;
	[SerializeField]
	private					EC_Area					scNextArea;

	[SerializeField]
	private					GameObject				goRewardNew;

	[SerializeField]
	private					UILabel					lbClearRemain;
	[SerializeField]
	private					UILabel					lbAreaName;

	[SerializeField]
	private					UISprite				spPrevArrow;
	[SerializeField]
	private					UISprite				spNextArrow;

	[SerializeField]
	private					GameObject				goPrevCount;
	[SerializeField]
	private					UILabel					lbPrevCount;
	[SerializeField]
	private					GameObject				goNextCount;
	[SerializeField]
	private					UILabel					lbNextCount;

	[SerializeField]
	private					GameObject				goClose;
	[SerializeField]
	private					UILabel					lbRemainNextStart;


	// 현재 지역
	private					int						mCurrArea;	
	// 이전 지역
	private					int						mPrevArea;
	// 다음 지역
	private					int						mNextArea;

	// 최대 지역
	private					int						mMaxArea;


	/// <summary>
	/// Handle to the pending SeasonClose delay, kept so that a later Update_SeasonTime can stop it
	/// before scheduling a new one; this leaves at most one pending.
	/// </summary>
	private					Coroutine				DelayRun_SeasonClose;


	// 보상 수령 가능 여부
	public					bool					ShowNewReward
	{
		set
		{
			NGUITools.SetActive( goRewardNew, value );
		}
	}


	// Create
	public override void Create()
	{
		base.Create();

		// Both panels are initialised here because they swap roles on every move, so either one
		// may later be the visible panel.
		scCurrArea.Init();

		scNextArea.Init();
	}

	// UI Open
	public override void Open()
	{
		base.Open();

		(MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.EmpireConquestUI) as QuickMenuUI).Init_UI( true, true );

		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI, UI_ID.None ).SendMessage("SetTopUI", UI_ID.EmpireConquestUI, SendMessageOptions.DontRequireReceiver);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI, UI_ID.None);

		// The area count is the stage table size divided by 9 using integer division, so 27 stages
		// give 3 areas and 30 stages also give 3.
		mMaxArea = ECStageTable.GetCount / 9;

		// mCurrArea is 0 only before an area has been chosen; later opens keep whatever area was
		// last shown.
		if( 0 == mCurrArea )
		{
			// Areas are tried in this order: the area of MyStage if the table has it, else the
			// last area when NextStage is 0, else the area of NextStage. If that last lookup also
			// fails, mCurrArea stays 0.
			ECStageInfo eCStageInfo = ECStageTable.GetECStageInfo(MonoSingleton<UserInfo>.Instance.ECInfo.MyStage);
			if (eCStageInfo != null)
			{
				mCurrArea = eCStageInfo.area;
			}
			else if (MonoSingleton<UserInfo>.Instance.ECInfo.NextStage == 0)
			{
				mCurrArea = mMaxArea;
			}
			else
			{
				eCStageInfo = ECStageTable.GetECStageInfo(MonoSingleton<UserInfo>.Instance.ECInfo.NextStage);

				if( null != eCStageInfo )
				{
					mCurrArea = eCStageInfo.area;
				}
			}

			// Places the spare panel to the right of the visible one after one frame has passed,
			// not immediately.
			StartCoroutine( MoveNextArea() );
		}

		// The info popup is reopened here only if it was created earlier; this does not create it.
		if( MonoSingleton<UIManager>.Instance.IsCreate(UI_ID.EmpireConquestInfoUI) )
		{
			MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.EmpireConquestInfoUI, UI_ID.None );
		}
	}

	private IEnumerator MoveNextArea()
	{
		yield return null;

		scNextArea.transform.localPosition = UIInvert.VectorRight * scCurrArea.GetTextureWidth;
	}


	// ESC 버튼
	public override void Event_ESC()
	{
		// ESC closes the info popup first while it is open; only when it is closed does ESC reach
		// this screen's own handler.
		if( MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.EmpireConquestInfoUI) )
		{
			EmpireConquestInfoUI scUI = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.EmpireConquestInfoUI, false ) as EmpireConquestInfoUI;
			if( null != scUI )
			{
				scUI.Event_ESC();
			}
		}
		else
		{
			base.Event_ESC();
		}
	}

	// UI Close
	public override void Close()
	{
		base.Close();

		// The menu flag becomes true while the player has any open stage or a nonzero MyStage, and
		// false otherwise.
		MonoSingleton<UserInfo>.Instance.NewInfo.IsEmpireConquest = ( 0 < MonoSingleton<UserInfo>.Instance.ECInfo.OpenStageList.Count || 0 < MonoSingleton<UserInfo>.Instance.ECInfo.MyStage );


		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.EmpireConquestInfoUI, false );
	}

	// UI Destory
	public override void Destroy()
	{
		base.Destroy();

		// Child popups are destroyed only while the UIManager singleton still exists; otherwise
		// this step is skipped.
		if( true == SingletonList.IsExist<UIManager>() )
		{
			MonoSingleton<UIManager>.Instance.DestroyUI( UI_ID.EmpireConquestInfoUI );
			MonoSingleton<UIManager>.Instance.DestroyUI( UI_ID.EmpireConquestStatusUI );
			MonoSingleton<UIManager>.Instance.DestroyUI( UI_ID.EmpireConquestReadyUI );
			MonoSingleton<UIManager>.Instance.DestroyUI( UI_ID.EmpireConquestRecvUI );
		}

		// Removes the next-season timer that the season-over branch of Update_SeasonTime starts.
		MonoSingleton<TimeManager>.Instance.RemoveTimer( TimerType.EMPIRECONQUEST_NEXT );
	}




	// Update_UI
	public void Update_UI()
	{
		ShowNewReward = MonoSingleton<UserInfo>.Instance.ECInfo.HasReward;

		Update_SeasonTime();

		Update_OtherArea();
		Update_Area();

		Check_BossEvent();
	}


	// 시즌 클리어까지 남은 시간
	private void Update_SeasonTime()
	{
		// Remaining time is the season end minus server time, read as seconds. The label shows the
		// largest nonzero unit: 90000 gives 1 day, 7200 gives 2 hours, 3000 gives 50 minutes, and
		// 30 gives 0 minutes.
		long remainClearTime = MonoSingleton<UserInfo>.Instance.ECInfo.CurrSeasonEndDate - MonoSingleton<TimeManager>.Instance.ServerTime;
		if (remainClearTime > 0L)
		{
			TimeSpan timeSpan = TimeSpan.FromSeconds((double)remainClearTime);
			if (timeSpan.Days > 0)
			{
				lbClearRemain.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Day, new object[]
				{
					timeSpan.Days
				});
			}
			else if (timeSpan.Hours > 0)
			{
				lbClearRemain.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Hour, new object[]
				{
					timeSpan.Hours
				});
			}
			else
			{
				lbClearRemain.text = MessageManager.GetMessage(MessageID.eNormal_Remain_Min, new object[]
				{
					timeSpan.Minutes
				});
			}

			NGUITools.SetActive( goClose, false );

			// Any earlier pending SeasonClose is stopped first, so repeated refreshes leave a
			// single call scheduled for the newly computed remaining time.
			if (null != DelayRun_SeasonClose)
			{
				StopCoroutine(DelayRun_SeasonClose);
			}

			DelayRun_SeasonClose = StartCoroutine(Utility.DelayRun(remainClearTime, new Action(SeasonClose)));
		}
		else
		{
			// Season over: the close marker is shown and a TimeManager timer counts down to the
			// next season start, feeding Callback_RemainNextStartTime.
			lbClearRemain.text = "-";

			NGUITools.SetActive( goClose, true );


			long remainNextStartTime = MonoSingleton<UserInfo>.Instance.ECInfo.NextSeasonStartDate - MonoSingleton<TimeManager>.Instance.ServerTime;
			MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.EMPIRECONQUEST_NEXT, 0L, remainNextStartTime, new Action<int>(Callback_RemainNextStartTime));
		}
	}

	// 다음 시즌 시작까지 남은 시간
	private void Callback_RemainNextStartTime(int remainTime)
	{
		// Whole days are folded into the hours: 90000 s shows 25:00:00.
		TimeSpan timeSpan = TimeSpan.FromSeconds( remainTime );

		lbRemainNextStart.text = string.Format( "{0}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds );
	}


	// 그 외의 지역들 정보들 업데이트
	public void Update_OtherArea()
	{
		// Neighbours wrap around. With 3 areas, area 1 gets prev 3 and next 2, and area 3 gets
		// prev 2 and next 1.
		mPrevArea = mCurrArea - 1;
		mNextArea = mCurrArea + 1;
		if( 1 > mPrevArea )
		{
			mPrevArea = mMaxArea;
		}
		if( mNextArea > mMaxArea )
		{
			mNextArea = 1;
		}


		// Each count is the number of open stages in that neighbour, plus one when the player's
		// own stage lies there. Only one side can get the extra, so with 2 areas, where prev and
		// next are the same area, only the prev side takes it.
		int countPrev = MonoSingleton<UserInfo>.Instance.ECInfo.GetOpenStageCount( mPrevArea );
		int countNext = MonoSingleton<UserInfo>.Instance.ECInfo.GetOpenStageCount( mNextArea );
		if( null != MonoSingleton<UserInfo>.Instance.ECInfo.MyStageInfo )
		{
			if( MonoSingleton<UserInfo>.Instance.ECInfo.MyStageInfo.area == mPrevArea )
			{
				++countPrev;
			}
			else if( MonoSingleton<UserInfo>.Instance.ECInfo.MyStageInfo.area == mNextArea )
			{
				++countNext;
			}
		}

		
		// A neighbour with any count gets the highlighted arrow sprite and shows its count badge.
		bool isOpenPrev			= 0 < countPrev;
		bool isOpenNext			= 0 < countNext;


		spPrevArrow.spriteName	= isOpenPrev ? "btn_storymain_arrow_batt" : "btn_storymain_arrow_nor";
		spNextArrow.spriteName	= isOpenNext ? "btn_storymain_arrow_batt" : "btn_storymain_arrow_nor";

		NGUITools.SetActive( goPrevCount, isOpenPrev );
		NGUITools.SetActive( goNextCount, isOpenNext );

		lbPrevCount.text		= countPrev.ToString();
		lbNextCount.text		= countNext.ToString();
	}

	// 현재 지역 정보 업데이트
	private void Update_Area()
	{
		// The area name is message ID 122900 plus the area number. PosList is indexed from 0 while
		// areas start at 1, so area 1 uses PosList[0].
		lbAreaName.text = MessageManager.GetMessage( (MessageID)(122900 + mCurrArea) );

		scCurrArea.Set_AreaUI( mCurrArea, scStagePos.PosList[ mCurrArea - 1 ] );
	}

	// 보스 이벤트 Check
	private void Check_BossEvent()
	{
		// Runs only when NextStage is nonzero and a multiple of 9, e.g. 18. The popup then opens
		// unless bit 18 of the saved EC_BOSS value is already set, and this method never sets that
		// bit.
		if( 0 != MonoSingleton<UserInfo>.Instance.ECInfo.NextStage )
		{
			if( 0 == MonoSingleton<UserInfo>.Instance.ECInfo.NextStage % 9 )
			{
				long nowFormationInfo = MonoSingleton<SaveDataManager>.Instance.GetUserData( SaveDataType.EC_BOSS, 0L );

				long oneFormationInfo = 1L << MonoSingleton<UserInfo>.Instance.ECInfo.NextStage;
				if( (nowFormationInfo & oneFormationInfo) == 0L )
				{
					MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.EmpireConquestSpecialUI, UI_ID.None );
				}
			}
		}
	}


	// Click_PrevArea
	public void Click_PrevArea()
	{
		// Locks input under the key EC_Move; TweenPositionEnd releases it once the slide finishes.
		MonoSingleton<UIManager>.Instance.Lock( "EC_Move", false, 1f );

		mCurrArea = mPrevArea;


		// The spare panel is filled with the previous area and placed one texture width to the
		// left. The visible panel then slides right by the same width over 0.5, starting from its
		// local origin.
		scNextArea.Set_AreaUI( mPrevArea, scStagePos.PosList[ mPrevArea - 1 ] );

		scNextArea.transform.localPosition = UIInvert.VectorLeft * scCurrArea.GetTextureWidth;


		TweenPosition tw					= TweenPosition.Begin( scCurrArea.gameObject, 0.5f, UIInvert.VectorRight * scCurrArea.GetTextureWidth );
		tw.method						= UITweener.Method.EaseInOut;
		tw.from							= Vector3.zero;
		tw.SetOnFinished( new EventDelegate.Callback( TweenPositionEnd ) );
	}

	// Click_NextArea
	public void Click_NextArea()
	{
		// Mirror of Click_PrevArea: the spare panel is placed on the right and the visible panel
		// slides left.
		MonoSingleton<UIManager>.Instance.Lock( "EC_Move", false, 1f );

		mCurrArea							= mNextArea;


		scNextArea.Set_AreaUI( mNextArea, scStagePos.PosList[mNextArea - 1] );

		scNextArea.transform.localPosition	= UIInvert.VectorRight * scCurrArea.GetTextureWidth;


		TweenPosition tw					= TweenPosition.Begin( scCurrArea.gameObject, 0.5f, UIInvert.VectorLeft * scCurrArea.GetTextureWidth );
		tw.method							= UITweener.Method.EaseInOut;
		tw.from								= Vector3.zero;
		tw.SetOnFinished( new EventDelegate.Callback(TweenPositionEnd) );
	}

	public void Update_SelectArea( int area )
	{
		MonoSingleton<UIManager>.Instance.Lock( "EC_Move", false, 1f );

		// Direction comes from comparing area numbers, not from the wrap. Going from 2 to 5, the
		// spare panel goes right and the visible one slides left; from 5 to 2 the reverse happens,
		// and picking the current area also slides right.
		bool isNext							= area > mCurrArea;

		mCurrArea							= area;


		scNextArea.Set_AreaUI( area, scStagePos.PosList[area - 1] );
		scNextArea.transform.localPosition	= isNext ? UIInvert.VectorRight * scCurrArea.GetTextureWidth : UIInvert.VectorLeft * scCurrArea.GetTextureWidth;


		TweenPosition tw					= TweenPosition.Begin( scCurrArea.gameObject, 0.5f, isNext ? UIInvert.VectorLeft * scCurrArea.GetTextureWidth : UIInvert.VectorRight * scCurrArea.GetTextureWidth );
		tw.method							= UITweener.Method.EaseInOut;
		tw.from								= Vector3.zero;
		tw.SetOnFinished( new EventDelegate.Callback(TweenPositionEnd) );
	}

	// Tween End
	private void TweenPositionEnd()
	{
		// Unity keeps world positions when reparenting. The incoming panel moves under this screen
		// and the outgoing one becomes its child. The references are then swapped, so the next
		// move again fills scNextArea and tweens scCurrArea.
		scNextArea.transform.parent							= transform;
		scCurrArea.transform.parent							= scNextArea.transform;


		EC_Area scTempArea									= scCurrArea;

		scCurrArea											= scNextArea;
		scNextArea											= scTempArea;


		// Neighbours and the area label are recomputed only after the swap, because Update_Area
		// writes into whichever panel is scCurrArea.
		Update_OtherArea();
		Update_Area();


		MonoSingleton<UIManager>.Instance.UnLock( "EC_Move" );
	}


	// 스테이지
	public void Update_CurrentArea()
	{
		scCurrArea.Update_AreaUI();
	}

	// 보상 정보 보기.
	public void Click_RewardInfo()
	{
		MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.EmpireConquestRewardUI, UI_ID.None );
	}

	// 보상 받기
	public void Click_RecvReward()
	{
		// Requests all progress from the server; only a zero ErrorCode opens the receive popup
		// with the returned list, and any other reply does nothing.
		GetAllECProgressPacket getECListPacket = new GetAllECProgressPacket( false, 0 );

		MonoSingleton<NetworkManager>.Instance.Send( getECListPacket, delegate(Packet packet)
		{
			GetAllECProgressPacket scPAcket = new GetAllECProgressPacket( packet, false );
			if( 0 == scPAcket.ErrorCode )
			{
				EmpireConquestRecvUI scUI = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.EmpireConquestRecvUI, UI_ID.None ) as EmpireConquestRecvUI;
				if( null != scUI )
				{
					scUI.ShowUI( scPAcket.ECList );
				}
			}
		});
	}

	// 새로 고침
	public void Click_Refresh()
	{
		GetECProgressDetailPacket getECInfoPacket = new GetECProgressDetailPacket();

		MonoSingleton<NetworkManager>.Instance.Send( getECInfoPacket, delegate(Packet packet)
		{
			// On success, the whole screen is rebuilt from UserInfo through Update_UI.
			GetECProgressDetailPacket scPAcket = new GetECProgressDetailPacket( packet );
			if( 0 == scPAcket.ErrorCode )
			{
				Update_UI();
			}
		});
	}

	public void SeasonClose()
	{
		// Called by the delayed run at season end. It clears the menu flag, closes the ready, info
		// and friend-reset popups, and reruns Update_SeasonTime, which takes its season-over
		// branch once the end time has passed.
		MonoSingleton<UserInfo>.Instance.NewInfo.IsEmpireConquest = false;

		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.EmpireConquestReadyUI, true );
		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.EmpireConquestInfoUI, true );

		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.EmpireConquestFriendResetUI, true );

		Update_SeasonTime();
	}
}
