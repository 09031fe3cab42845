/*
 * Shows a bingo event page: a grid of slots, a mission list, a candy button, and per-line plus
 * full-page rewards, all rebuilt from one S_Event_Bingo by SetEvent. Child slot and reward
 * components are gathered on the first SetEvent call. The button handlers confirm, send a
 * TryUserEventPacket and, when both ErrorCode and Status are 0, call SetEvent again with the same
 * info object to redraw.
 */
using System;
using UnityEngine;
using System.Text;

public class Event_Bingo : EventField
{ 
	[SerializeField]
	private			UIGrid									gridSlot;

	[SerializeField]
	private			UILabel									lbMissionList;			// 미션 목록

	[SerializeField]
	private			UIButton								btnGetCandy;			// 캔디받기 버튼
	[SerializeField]
	private			UILabel									lbGetCandy;				// 캔디받기 버튼

	[SerializeField]
	private			GameObject								goNoCandy;


	// 보상 정보.
	[SerializeField]
	private			GameObject								goRewardRoot;
	[SerializeField]
	private			Event_Bingo_Reward_Page					scAllClearReward;
	[SerializeField]
	private			UILabel									lbAllClearReward;


	// Slot
	private			Event_Bingo_Slot[]						mSlotList;				// 빙고 슬롯

	// 보상 라인
	private			Event_Bingo_Reward_Line[]				mRewardList;


	// 이미 create했는지
	private			bool									mIsInit;				// create했는지 여부.


	// 빙고 
	private			S_Event_Bingo							mInfo;					// 빙고 정보

	// 이벤트 애니메이션 재생 여부
	private			bool									mIsAnimationOn;


	// 생성(1번만 생성)
	private void Create()
	{
		// Guarded so that the child lookups run only once, however often SetEvent is called.
		if( !this.mIsInit )
		{
			this.mIsInit = true;

			// 빙고 슬롯
			this.mSlotList			= this.gridSlot.GetComponentsInChildren<Event_Bingo_Slot>();

			// 보상
			this.mRewardList		= this.goRewardRoot.GetComponentsInChildren<Event_Bingo_Reward_Line>();
		}
	}


	// 데이터를 설정한다(전체). 빙고 슬롯 + 미션 + 보상
	public override void SetEvent(S_EventInfo info)
	{
		// 생성체크.
		this.Create();

		// 데이터를 보관.
		this.mInfo					= (S_Event_Bingo)info;



		// 빙고 슬롯
		for(int i = 0, iCount = this.mSlotList.Length; i < iCount; ++i)
		{
			Event_Bingo_Slot	slot	= this.mSlotList[ i ];


			// 미션 데이터
			if(this.mInfo.isOnCandy(i))
			{
				// Slot i shows a candy when isOnCandy(i) holds; otherwise it shows the page's
				// numbered slot, and only that path receives the animation flag.
				slot.SetItem_Candy( i );
			}
			else
			{
				slot.SetItem_Slot( this.mInfo.page, i, this.mIsAnimationOn );
			}
		}
		// The animation flag applies to one rebuild only, so later refreshes draw slots at once
		// instead of replaying the delayed intro.
		this.mIsAnimationOn			= false;





		// 미션.
		StringBuilder		sbMissionText				= new StringBuilder();

		// Starts true, so an empty mission list counts as all clear.
		bool				isAllMissionClear			= true;

		for( int i = 0, iCount = this.mInfo.missions.Count; i < iCount; ++i )
		{
			S_Event_Bingo.MissionDetail		one			= this.mInfo.missions[i];
			sbMissionText.Append( one.GetMissionMessage() );


			// 모두 완료?
			isAllMissionClear						&= one.isMissionClear();


			// 마지막에는 줄바꿈 추가하지 않음.
			if( ( i + 1 ) < iCount )
			{
				sbMissionText.AppendLine();
			}
		}

		this.lbMissionList.text		= sbMissionText.ToString();


		// 캔디 버튼.
		if( 0 == this.mInfo.candy_ready_count)
		{
			// There are three button states. With no candy ready and all missions clear, the
			// button is hidden and goNoCandy is shown. With no candy ready otherwise, the button
			// is shown disabled. With any candy ready, the button is enabled and shows the count.
			if( isAllMissionClear )
			{
				// 모두 완료.
				NGUITools.SetActive( this.btnGetCandy.gameObject, false );
				NGUITools.SetActive( this.goNoCandy.gameObject, true );
			}
			else
			{	
				// 준비가 되지 않았음.
				Set_Candy_Button( false );
			}
		}
		else
		{
			// 준비됨.
			Set_Candy_Button( true );
		}





		// 보상
		for( int i = 0, iCount = this.mRewardList.Length; i < iCount; ++i )
		{
			// Reward line i reads line i of the current page, so the child order found in Create
			// decides which line each component shows.
			this.mRewardList[i].SetReward( this.mInfo, i );
		}
		this.scAllClearReward.SetReward( this.mInfo );
	}

	//  캔디 버튼 셋!
	private void Set_Candy_Button(bool isEnable)
	{
		NGUITools.SetActive( this.btnGetCandy.gameObject, true );
		NGUITools.SetActive( this.goNoCandy.gameObject, false );

		this.lbGetCandy.text			= MessageManager.GetMessage( MessageID.eEvent_Bingo_Btn_Candy, new object[] { this.mInfo.candy_ready_count } );

		this.btnGetCandy.isEnabled		= isEnable;
	}





	// 완성시 보상(마지막 보상) 요청
	public void OnClick_Page_Reward()
	{
		// Asks for confirmation, using the page reward's name, before anything is sent.
		BingoRewardPageInfo info			= BingoRewardPageTable.GetPageReward( this.mInfo.page );

		string message					= MessageManager.GetMessage( MessageID.eEvent_Get_Reward_Question, new object[]{ info.GetName(true) } );

		MonoSingleton<UIManager>.Instance.ShowDialog( message, new Action<bool>(Send_Page_Reward_CallBack), true );
	}

	// 완성시 보상(마지막 보상) 요청 콜백
	private void Send_Page_Reward_CallBack(bool isOK)
	{
		if( isOK )
		{
			// On success the animation flag is set before SetEvent, so the slots replay their
			// delayed intro.
			TryUserEventPacket					packet		= new TryUserEventPacket(S_EventListInfo.EventType.BINGO, 3, 0);

			MonoSingleton<NetworkManager>.Instance.Send( packet, delegate(Packet recv_packet)
				{
					TryUserEventPacket					recv_eventpacket		= new TryUserEventPacket( recv_packet, S_EventListInfo.EventType.BINGO, this.mInfo );

					if( recv_eventpacket.ErrorCode == 0 && recv_eventpacket.Status == 0 )
					{
						this.mIsAnimationOn		= true;
						this.SetEvent( this.mInfo );
					}
				}
			);
		}
	}

	// 캔디받기 버튼
	public void OnClick_GetCandy()
	{
		// When isAllClear holds, nothing is sent and only a notice is shown, with duration 2.
		if( this.mInfo.isAllClear() )
		{
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eEvent_Bingo_Get_Candy_Relex, 2f );
		}
		else
		{
			TryUserEventPacket packet = new TryUserEventPacket(S_EventListInfo.EventType.BINGO, 1, 0);

			MonoSingleton<NetworkManager>.Instance.Send( packet, delegate(Packet recv_packet)
				{
					TryUserEventPacket					recv_eventpacket		= new TryUserEventPacket( recv_packet, S_EventListInfo.EventType.BINGO, this.mInfo );

					if( recv_eventpacket.ErrorCode == 0 && recv_eventpacket.Status == 0 )
					{
						this.SetEvent( this.mInfo );
					}
				}
			);
		}
	}
}
