/*
 * Runs the login sequence. Req_Login sends one provider request; a successful response records the
 * login type and calls LoginCompleted, and a failure reopens the login UI. LoginCompleted connects
 * to the game server and, once terms are agreed, Req_Main fetches the user record. From there most
 * account data loads through a chain of requests, each started from the previous response
 * callback. The chain stops at the store key request until ConsumeProducts is called, then
 * continues to End_GetData, which opens the prologue or the main scene. Req_Interlock separately
 * links the account to another login method.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginManager : MonoSingleton<LoginManager> {
	/// <summary> 로그인 타입 id </summary>
	public enum LoginType {eNone, eDev, eGuest, eNaver, eGoogle, eFacebook}

	/// <summary> 로그인 정보 </summary>
	private LoginType		mLoginType = LoginType.eDev;
	/// <summary> 추후 레벨보상 획득 가능 여부를 기억해둔다 </summary>
	private bool			mExistLevelReward = false;

	// 연동관련 추가 로직
	public bool	IsInterlock;
	/// <summary>
	/// Req_Interlock sets both flags to true when the player confirms the overlap dialog. IsForce
	/// is sent with every ChangeLoginMethodPacket, so after that confirmation later interlock
	/// requests carry the force flag.
	/// </summary>
	public bool	IsForce;

	public LoginType GetLoginType {
		get { return mLoginType; }
	}

	void Awake( ) {
		// Reparents this object under the DontDestroy singleton, so it is destroyed only when that
		// parent object is destroyed.
		transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
	}


	/// <summary> 로그인 타입에 따라 로그인을 요청한다 </summary>
	public void Req_Login( LoginType loginType, string id = "", string pw = "" ) {
		// The intro screen may not be open, so the status text is set only when the lookup returns
		// it.
		IntroUI uiIntro = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.IntroUI ) as IntroUI;
		if (uiIntro != null )
			uiIntro.SetInfoText = MessageManager.GetMessage( MessageID.eIntro_Connect_Server );
		// Only the five listed types send a request; eNone matches no case, so nothing is sent
		// beyond the status text. For Google the pw argument carries the auth code and id is
		// ignored.
		switch ( loginType ) {
		case LoginType.eDev :
			Req_DevLogin( id, pw );
			break;
		case LoginType.eGuest :
			Req_GuestLogin();
			break;
		case LoginType.eGoogle :
			Req_GoogleLogin( pw );
			break;
		case LoginType.eNaver:
			Req_NaverLogin(id, pw);
			break;
		case LoginType.eFacebook:
			Req_FacebookLogin(id, pw);
			break;
		}
	}
	
	/// <summary> Test Login 을 요청한다 </summary>
	private void Req_DevLogin( string id, string pw ) {
		// Closes the dev login form before the request is sent. A failure reopens the general
		// LoginUI, not that form.
		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.DevLoginUI, false );
		LoginPacket packet = new LoginPacket( id, pw, 1 );
		// Every provider request uses this pattern: the callback rebuilds a typed packet from the
		// raw result, and only ErrorCode.SUCCESS records the login type and continues to
		// LoginCompleted.
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			LoginPacket recv = new LoginPacket( result );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				mLoginType = LoginType.eDev;
				LoginCompleted();
			}
			else {
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LoginUI);
			}
		} );
	}


	/// <summary> Guest Login 을 요청한다 </summary>
	private void Req_GuestLogin() {
		// Reads the guest id from saved data, using "0" when none is stored; long.Parse throws if
		// the stored text is not a number.
		long guestId = long.Parse( MonoSingleton<SaveDataManager>.Instance.GetData( SaveDataType.GUEST_ID, "0" ) );
		// Sends the saved guest id together with Unity's device identifier.
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		GuestLoginPacket	packet = new GuestLoginPacket( guestId, deviceId, 1 );
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GuestLoginPacket recv = new GuestLoginPacket( result );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				mLoginType = LoginType.eGuest;
				LoginCompleted();
			}
			else {
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LoginUI);
			}
		} );
	}


	/// <summary> Google Login 을 요청한다 </summary>
	private void Req_GoogleLogin( string authcode ) {
		GoogleLoginPacket	packet = new GoogleLoginPacket( authcode, 1 );
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GoogleLoginPacket recv = new GoogleLoginPacket( result );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				mLoginType = LoginType.eGoogle;
				LoginCompleted();
			}
			else {
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LoginUI);
			}
		} );
	}


	/// <summary> 네이버 로그인 </summary>
	private void Req_NaverLogin(string id, string token){
		NaverLoginPacket packet = new NaverLoginPacket(id, token, 1);
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			NaverLoginPacket recv = new NaverLoginPacket( result );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				mLoginType = LoginType.eNaver;
				LoginCompleted();
			}
			else {
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LoginUI);
			}
		} );
	}


	/// <summary> 페이스북 로그인 </summary>
	private void Req_FacebookLogin(string id, string token){
		FacebookLoginPacket packet = new FacebookLoginPacket(id, token, 1);
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			FacebookLoginPacket recv = new FacebookLoginPacket( result );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				mLoginType = LoginType.eFacebook;
				LoginCompleted();
			}
			else {
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LoginUI);
			}
		} );
	}



	/// <summary> 로그인 완료시 게임 서버에 연결하고, 약관 동의 했는지 확인후 동의 한 사람이면 유저 정보 요청해서 데이터 세팅, 아니면 약관 동의 요청 한다. </summary>
	private void LoginCompleted() {
		// Opens the game server connection before the terms check, so the connection is made
		// whether or not the player still has to agree.
		MonoSingleton<NetworkManager>.Instance.ConnectGameServer();

		// Terms agreement is stored per user. When it is missing, the TermsUI callback resumes at
		// Req_Main, so both branches end up there.
		bool isAgree = MonoSingleton<SaveDataManager>.Instance.GetUserData( SaveDataType.TERMS, false );
		if ( isAgree ) {
			Req_Main();
		}
		else {
			TermsUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.TermsUI ) as TermsUI;
			ui.SetCallback = () => {
				Req_Main();
			};
		}
	}


	/// <summary>  유저 정보 요청 (로그인 성공 후) </summary>
	public void Req_Main() {
        // Loads the saved option values first, because the push registration below reads the
        // vibration and sound options.
        OptionConfig.GetUserSaveData();
		IntroUI uiIntro = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.IntroUI ) as IntroUI;
		if (uiIntro != null )
			uiIntro.SetInfoText = MessageManager.GetMessage( MessageID.eIntro_Get_User_Info );

		UserMainPacket packet = new UserMainPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			// Checks the captured intro UI again because the screen may have closed while the
			// request was pending.
			if (uiIntro != null )
				uiIntro.SetInfoText = string.Empty;
			UserMainPacket recv = new UserMainPacket( result );
			if (recv.ErrorCode == ErrorCode.SUCCESS) {
				// Set on any successful response, before the status is checked.
				MonoSingleton<NetworkManager>.Instance.IsRecvMainPacket = true;
				// Status 0 starts the data chain. Status 1 sends the player to nickname entry. Any
				// other status does nothing further.
				if( recv.Status == 0) {
					mExistLevelReward = recv.ExistLevelReward;
					// The device's push registration, for the account now known, vibrating and
					// sounding as the options do ("1" on, "0" off).
					bool isVibrate = OptionConfig.IsOptionActive(SaveDataType.VIBRATE_CAMPAGIN_END) || OptionConfig.IsOptionActive(SaveDataType.VIBRATE_BATTLE_END) || OptionConfig.IsOptionActive(SaveDataType.VIBRATE_AUTOPLAY_END);
					MonoSingleton<AndroidManager>.Instance.SetGCM(MonoSingleton<UserInfo>.Instance.UserIndex, MonoSingleton<GameSetting>.Instance.PublishType, isVibrate ? "1" : "0", OptionConfig.EffectSoundVolume > 0f ? "1" : "0");
					Start_GetData();
					if (uiIntro != null )
						uiIntro.SetInfoText = MessageManager.GetMessage( MessageID.eIntro_Get_User_Info );
				}
				else if(recv.Status == 1) {
					//미입력
					if(mLoginType == LoginType.eGuest) {
						// Guests see a warning first. The nickname screen opens whichever button
						// is pressed, since isOk is ignored.
						MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eWarning_Guest_Login, (bool isOk) => {
							MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.NicknameUI, UI_ID.LoginUI);
						});
					}
					else {
						MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.NicknameUI, UI_ID.LoginUI);
					}
				}
			}
		} );
	}


	/// <summary> 유저 정보를 받아온다 </summary>
	private void Start_GetData() {
		// Captures the send time before sending and passes it to the response packet along with
		// the result.
		long sendTime = TimeManager.RealTimeSinceStartUp;
		HeartBeatPacket	packet = new HeartBeatPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			HeartBeatPacket recv = new HeartBeatPacket( result, sendTime );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				// A successful heartbeat starts the repeating ping timer with the configured
				// PING_TIME and then requests the achievement list.
				MonoSingleton<TimeManager>.Instance.StartTimer( TimerType.PING, 0, MonoSingleton<GameSetting>.Instance.PING_TIME, null );
				Req_Request_Ach_List();
			}
		} );
	}


	/// <summary> 업적 리스트 </summary>
	private void Req_Request_Ach_List() {
		GetAchievementListPacket packet = new GetAchievementListPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetAchievementListPacket recv = new GetAchievementListPacket( result );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				Req_Get_Google_RSA_Key();
			}
		} );
	}


    /// <summary>
    /// Request server for google's rsa key to verify their purchase.
    /// </summary>
    private void Req_Get_Google_RSA_Key()
    {
        GetGoogleRSAKeyPacket packet = new GetGoogleRSAKeyPacket();
        MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) =>
        {
            GetGoogleRSAKeyPacket recv = new GetGoogleRSAKeyPacket(result);
            if (recv.ErrorCode == ErrorCode.SUCCESS)
            {
                // The data chain does not continue from here. It resumes only when ConsumeProducts
                // is called, and every path through that method leads to Req_Get_User_Cards.
                IABManager.Instance.Init();
                IABManager.Instance.QueryInventory();
            }

        });
    }


	/// <summary> Incomplete Transaction 을 처리하여 상품을 얻고, ConsumeProduct를 이어서한다  </summary>
	public void ConsumeProducts( bool success, GooglePurchase purchase = null ) {
        // Every path leads to Req_Get_User_Cards. A successful server grant consumes the purchase
        // first, a server error is logged and passed over, and a missing or unsuccessful purchase
        // goes straight on.
        if (success && purchase != null) {
			ProcessIncompleteTransactionPacket packet = new ProcessIncompleteTransactionPacket( purchase.orderId, purchase.developerPayload, purchase.productId, purchase.purchaseToken );
			MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
				ProcessIncompleteTransactionPacket recv = new ProcessIncompleteTransactionPacket( result, purchase.productId );
				if (recv.ErrorCode == ErrorCode.SUCCESS && recv.Status == 0) {
					// The purchase is consumed only after the server reports status 0, so a
					// purchase the server did not accept is not consumed here.
					IABManager.Instance.Consume( purchase, 0, null, () => {
						Req_Get_User_Cards();
					});
				}
				else {
					LogManager.Log( UnityEngine.LogType.Error, "ConsumeProducts ProcessIncompleteTransactionPacket Server Error. ErrorCode : {0} Status : {1}", recv.ErrorCode, recv.Status  );
					Req_Get_User_Cards();
				}
			} );
		}
		else {
			Req_Get_User_Cards();
		}
	}


	/// <summary> 유저 카드 리스트를 가져온다 (보유 카드) </summary>
	private void Req_Get_User_Cards( int page = 1 ) {
		// Fetches pages recursively from page 1 until IsEOF. The list is cleared only on page 1,
		// so entries from later pages are kept. For example, three pages mean calls with page 1, 2
		// and 3, a single clear, and then the archived card request.
		if ( page == 1 ) {
			MonoSingleton<UserInfo>.Instance.CardList.Clear();
		}

		GetCardListPacket	packet = new GetCardListPacket( MonoSingleton<UserInfo>.Instance.UserIndex, MonoSingleton<UserInfo>.Instance.GameDB, false, page );
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetCardListPacket recv = new GetCardListPacket( result, GetCardListPacket.GetType.MY, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				if ( recv.IsEOF == false ) {
					Req_Get_User_Cards( page + 1 );
				}
				else {
					Req_Get_User_Archive_Cards();
				}
			}
		} );
	}


	/// <summary> 유저 카드 리스트를 가져온다 (분해된 카드) </summary>
	private void Req_Get_User_Archive_Cards( int page = 1 ) {
		if ( page == 1 ) {
			MonoSingleton<UserInfo>.Instance.CardArchiveList.Clear();
		}

		// Uses the same paging as owned cards, but passes true for the archived flag and parses
		// with the ARCHIVED type.
		GetCardListPacket packet = new GetCardListPacket( MonoSingleton<UserInfo>.Instance.UserIndex, MonoSingleton<UserInfo>.Instance.GameDB, true, page );
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetCardListPacket recv = new GetCardListPacket( result, GetCardListPacket.GetType.ARCHIVED, true );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				if ( recv.IsEOF == false ) {
					Req_Get_User_Archive_Cards( page + 1 );
				}
				else {
					Req_Get_Alliance_List();
				}
			}
		} );
	}


	/// <summary> 친구 리스트 정보를 가져온다  </summary>
	private void Req_Get_Alliance_List( int type = 0 ) {
		// First called with type 0 for the friend list, whose response calls this again with type
		// 1 for friend requests. Only the type 1 response moves on to campaign progress. Each type
		// clears its own list before sending.
		if ( type == 0 ) {
			MonoSingleton<UserInfo>.Instance.FriendList.Clear();
		}
		else if ( type == 1 ) {
			MonoSingleton<UserInfo>.Instance.RequestFriendList.Clear();
		}

		GetFriendListPacket packet = new GetFriendListPacket( type );
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetFriendListPacket recv = new GetFriendListPacket( result, type, true );
			if ( recv.ErrorCode == ErrorCode.SUCCESS ) {
				if ( type == 1 ) {
					Req_Get_Campaign_Progress();
				}
				else {
					Req_Get_Alliance_List( 1 );
				}
			}
		} );
	}


	private void Req_Get_Campaign_Progress() {
		CampaignProgressPacket packet = new CampaignProgressPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			CampaignProgressPacket recv = new CampaignProgressPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				Req_Get_Decks();
			}
		} );
	}


	/// <summary> 덱 정보를 가져온다 </summary>
	private void Req_Get_Decks() {
		MonoSingleton<UserInfo>.Instance.DeckList.Clear();

		GetDeckPacket packet = new GetDeckPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetDeckPacket recv = new GetDeckPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				Req_Get_WorldConquest_Info();
			}
		} );
	}


	/// <summary> 월드정복 정보를 가져온다 </summary>
	private void Req_Get_WorldConquest_Info() {
		GetWCInfoPacket packet = new GetWCInfoPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetWCInfoPacket recv = new GetWCInfoPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				// Requests defend decks one region at a time, starting at EAST.
				Req_Get_WorldConquest_Defend_Deck( RegionType.EAST );
			}
		} );
	}


	/// <summary> 월드정복 방어덱 정보를 가져온다 </summary>
	private void Req_Get_WorldConquest_Defend_Deck( RegionType region = RegionType.EAST ) {
		GetWCDefendDeckPacket packet = new GetWCDefendDeckPacket( region, MonoSingleton<UserInfo>.Instance.UserIndex );
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetWCDefendDeckPacket recv = new GetWCDefendDeckPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				// Stores each region's deck under 100 plus the region's numeric value and pads
				// short decks with zero card ids up to five entries. For example, 3 card ids add
				// those 3 and then two zeros; 5 or more ids add no padding.
				int key = 100 + ( int )region;
				int i = 0;
				for( ; i < recv.CardUID.Length; i++ ) {
					MonoSingleton<UserInfo>.Instance.AddCardDeck( key, recv.CardUID[ i ] );
				}
				for( ; i < 5; i++ ) {
					MonoSingleton<UserInfo>.Instance.AddCardDeck( key, 0 );
				}

				// Walks the regions by incrementing the enum value, so COLOSSEUM must come after
				// EAST in RegionType. The last region's response builds the colosseum decks and
				// requests events.
				if( region != RegionType.COLOSSEUM ) {
					Req_Get_WorldConquest_Defend_Deck( ( RegionType )( ( int )region + 1 ) );
				}
				else {
					// Colosseum decks come from locally saved data, not the server. They are
					// stored under keys 201, 202 and 203, each padded with zeros to at least five
					// entries.
					for( i = 1; i <= 3; i++ ) {
						int colosseumKey = 200 + i;
                        System.Collections.Generic.List<long> colosseumDeck = MonoSingleton<SaveDataManager>.Instance.GetUserData_Deck( colosseumKey );
                        for (int j = colosseumDeck.Count; j < 5; j++) {
                            colosseumDeck.Add(0);
                        }
						MonoSingleton<UserInfo>.Instance.AddDeck( colosseumKey, colosseumDeck );
					}
					Req_Get_Event();
				}
			}
		} );
	}


	private void Req_Get_Event() {
		GetEventPacket packet = new GetEventPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, ( Packet result ) => {
			GetEventPacket recv = new GetEventPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				Req_Get_Shop_Item_List();
			}
		} );
	}


	/// <summary> 상점의 아이템 상태를 요청한다 </summary>
	private void Req_Get_Shop_Item_List() {
		GetShopItemListPacket packet = new GetShopItemListPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetShopItemListPacket recv = new GetShopItemListPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				Req_Get_Equipments();
			}
		} );
	}


	/// <summary> 유저 장비 리스트 (보유 하고 있는 장비 ) </summary>
	private void Req_Get_Equipments( int page = 1 ) {
		// Clears the owned and worn equipment lists only on page 1, then fetches page by page
		// until IsEOF. After the last page, daily dungeon status is requested.
		if( page == 1 ) {
			MonoSingleton<UserInfo>.Instance.EquipList.Clear();
			MonoSingleton<UserInfo>.Instance.WearEquipList.Clear();
		}

		GetEquipListPacket	packet = new GetEquipListPacket( MonoSingleton<UserInfo>.Instance.UserIndex, MonoSingleton<UserInfo>.Instance.GameDB, 0, page );
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetEquipListPacket recv = new GetEquipListPacket( result, true, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				if( recv.IsEOF == false ) {
					Req_Get_Equipments( page + 1 );
				}
				else {
					Req_Get_DailyDungeon_Status();
				}
			}
		} );
	}


	/// <summary> 일간던전 상태 </summary>
	private void Req_Get_DailyDungeon_Status() {
		GetDailyDungeonStatusPacket packet = new GetDailyDungeonStatusPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetDailyDungeonStatusPacket recv = new GetDailyDungeonStatusPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				Req_Get_Existing_Special_Campaign();
			}
		} );
	}


	private void Req_Get_Existing_Special_Campaign() {
		GetExistingSpecialCampaignPacket packet = new GetExistingSpecialCampaignPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, ( Packet result ) => {
			GetExistingSpecialCampaignPacket recv = new GetExistingSpecialCampaignPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				Req_Get_User_Event_List();
			}
		} );
	}


	/// <summary> 유저 이벤트 리스트 </summary>
	private void Req_Get_User_Event_List() {
		GetUserEventListPacket packet = new GetUserEventListPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			GetUserEventListPacket recv = new GetUserEventListPacket( result, true );
			if( recv.ErrorCode == ErrorCode.SUCCESS ) {
				Req_Get_Card_Collection();
			}
		} );
	}


	/// <summary> 카드 도감 리스트 </summary>
	private void Req_Get_Card_Collection() {
		GetCardCollectionPacket packet = new GetCardCollectionPacket();
		MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
			// Parses the response without checking its error code, so the chain moves on whatever
			// the result.
			GetCardCollectionPacket recv = new GetCardCollectionPacket( result );
			Req_Request_Levelup_Reward();
		} );
	}


	/// <summary> 레벨업 보상 </summary>
	private void Req_Request_Levelup_Reward() {
		// Uses the flag saved from the user record in Req_Main. End_GetData runs after the reward
		// response whatever its error code, or immediately when there is no reward.
		if ( mExistLevelReward ) {
			RequestLevelupRewardPacket packet = new RequestLevelupRewardPacket();
			MonoSingleton<NetworkManager>.Instance.Send( packet, (Packet result) => {
				RequestLevelupRewardPacket recv = new RequestLevelupRewardPacket( result, true );
				End_GetData();
			} );
		}
		else {
			End_GetData();
		}
	}


	
	private void End_GetData() {
		MonoSingleton<SoundManager>.Instance.PlaySound( SoundID.eff_correct_login );
		// Clears the GameAnalytics trace lock once the data chain has finished.
		GameAnalytics.SetTraceLock = false;
		
        // 튜토리얼 종료 여부		
		bool isTutorialEnd = MonoSingleton<UserInfo>.Instance.TutorialList.Count > 0 || MonoSingleton<SaveDataManager>.Instance.GetUserData( SaveDataType.PROLOGUE, false );
		if ( isTutorialEnd == false ) {
			//튜토리얼로 진입
			MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.PrologueUI );
		}
		else {
			MonoSingleton<SceneManager>.Instance.ChangeScene( SceneManager.SceneType.MainScene, true, LoadingType.LOGIN );
		}
	}


	//연동
	public void Req_Interlock(LoginType loginType, string id, string token) {
		ChangeLoginMethodPacket packet = new ChangeLoginMethodPacket(loginType, id, token, IsForce);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) => {
			ChangeLoginMethodPacket recv = new ChangeLoginMethodPacket(result);
			if (recv.ErrorCode == ErrorCode.SUCCESS) {

				// Status 0 completes the link. Status 1 shows the overlap dialog, where the player
				// may choose to force it. Other statuses do nothing.
				switch ( recv.Status ) {
				case 0 :
					// Adopts the new login type, refreshes the option screen's account info if
					// that screen is open, and then shows the completion notice for 2 seconds.
					mLoginType = loginType;
					// 로그인 및 계정 정보가 바뀌었을 경우
					if( MonoSingleton<UIManager>.Instance.IsOpen( UI_ID.OptionUI ) ) {
						OptionUI ui = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.OptionUI, true ) as OptionUI;
						ui.GetInfo.Update_Type();
					}
					MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eInterlock_Complete, 2f );
					break;
				case 1 :
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eInterlock_Overlap, (bool isOk) => {
						if ( isOk == false ) 
							return ;
						//강제 연동
						IsInterlock = true;
						IsForce = true;
						// For Google, the retry goes through GPGSManager.Login instead of
						// resending. Other types resend the same id and token, now with IsForce
						// true.
						if( loginType == LoginType.eGoogle ) {
							MonoSingleton<GPGSManager>.Instance.Login();
						}
						else {
							Req_Interlock( loginType, id, token );
						}
					}, true);
					break;
				}
			}
		} );
	}


	/// <summary> 로그인 취소 </summary>
	public void LoginCancel() {
		// Removes the network manager's singleton registration, destroys its game object and then
		// reloads the saved user data.
		SingletonList.DeleteSingleton<NetworkManager>();
		Destroy(MonoSingleton<NetworkManager>.Instance.gameObject);
		MonoSingleton<SaveDataManager>.Instance.RefreshUserData();
		return;
	}
}
