/*
 * Builds and parses the client–server packets for the empire conquest mode. Each Packet subclass
 * has a request constructor, which adds fields with AddValue and sets PacketID and ResID, and a
 * second constructor that wraps a received Packet, reads the error code and parses the body only
 * when that code is zero. Most response parsers write straight into shared singletons: UserInfo
 * and its ECInfo (an S_ECInfo), the TopUI currency display, TimeManager timers and AchManager
 * counters. GetECProgressDetailPacket rebuilds ECInfo's clear mask, open counts and NextStage,
 * which the S_ECInfo helpers then read. Every nonzero error code goes to ShowErrorMessage, and
 * some cases pass a callback that reloads the main scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/////////////////////////////////////////
// 친구 용병 / 친구 장비 정보 조회
public class GetECFriendCardPacket : Packet {
	public List<S_ECFriendCard> FriendList = null;

	public GetECFriendCardPacket() {
		PacketID = PacketType.Req_Get_EC_Friend_Cards;
		ResID = PacketType.Res_Get_EC_Friend_Cards;

		mIsShowWait = true;
	}
	
	/// <summary>
	/// Response form. FriendList stays null on an error or when the card array is absent. Otherwise
	/// it gets one entry per card whose owner uid is a key of UserInfo.FriendList, so cards from
	/// anyone not in that list are dropped.
	/// </summary>
	public GetECFriendCardPacket( Packet packet ) : base( packet.DataByte, packet.PacketID, false)
	{
		
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			JSONArray jCardArray = GetJSONArray( EPACKET.card, true);
			if( jCardArray != null)
			{
				FriendList = new List<S_ECFriendCard>();
				for( int i = 0; i < jCardArray.Length; ++i)
				{
					JSONObject jCard = jCardArray[i].Obj;
					long uid = jCard.GetLong( EPACKET.coui, true);
					if( MonoSingleton<UserInfo>.Instance.FriendList.ContainsKey(uid) == false)
						continue;

					S_ECFriendCard info = new S_ECFriendCard();
					info.owner_uid = uid;
					info.owner_gno = jCard.GetInt( EPACKET.cogno, true);
					info.card_uid = jCard.GetLong( EPACKET.cuid, true);
					info.card_index = jCard.GetInt( EPACKET.ci, true);
					info.card_level = jCard.GetInt( EPACKET.cl, true);
					info.break_limit = jCard.GetInt( EPACKET.bll, true);
					info.remain_time = jCard.GetInt( EPACKET.eta, true);
					FriendList.Add( info);
				}
			}
			
		}
		else
		{
			ShowErrorMessage();
		}
	}
}

/////////////////////////////////////////
// 제정 전체 진행상황 조회
public class S_ECInfo
{
	/// <summary>
	/// Incremented by every successful GetECProgressDetailPacket response, so IsSetted turns true
	/// after the first one.
	/// </summary>
	public int SetCount = 0;

	public int Season = 0;
	public long CurrSeasonEndDate = 0;
	public long NextSeasonStartDate = 0;

	/// <summary>
	/// Bit mask of cleared stages, where stage n is bit n-1. Stage 1 is 1 and stage 3 is 4, so a
	/// mask of 7 means stages 1 to 3 are cleared. A long covers stages 1 to 64.
	/// </summary>
	public long ClearBit = 0;
	private int mMyStage = 0;

	public ECStageInfo MyStageInfo = null;
	public int NextStage = 0;

	/// <summary>
	/// Open counts per area. The key is the area number (stage-1)/9+1, and the value is a 9-slot
	/// array indexed by stage % 9, so the ninth stage of each area sits in slot 0.
	/// </summary>
	public Dictionary<int, int[]> OpenStageList = new Dictionary<int, int[]>();
	
	/// <summary>
	/// Filled by StartECPacket.Parsing_EnemyInfo, which writes entries in order and expects at most
	/// five.
	/// </summary>
	public int[] EnemyHP = new int[5];

	public bool HasReward = false;

	public int CashCount = 0; 
	public int TicketCount = 0; 

	public S_ECFriendCard HelperFriend = null;

	public S_EmpireConquestInfo CurrEmpire;

	public bool IsSetted
	{
		get{ return SetCount > 0;}
	}

	public int MyStage
	{
		get{ return mMyStage;}

		// ECStageTable is consulted only when the value changes. Assigning the current value,
		// including 0 at start, leaves MyStageInfo as it was, which is null before any change.
		set {
			if( value == mMyStage)
				return;

			mMyStage = value;
			MyStageInfo = ECStageTable.GetECStageInfo( mMyStage);
		}
	}

	// 클리어 여부
	public bool IsClear( int stage)
	{
		// Same mapping as ClearBit: stage 5 tests 1L << 4, which is 16.
		int bit = stage - 1;
		long stage_bit = 1L << bit;

		return (ClearBit & stage_bit) != 0;
	}

	// 클리어 처리
	public void SetClear( int stage)
	{
		// 클리어 한 스테이지가 내가 진행중인 스테이지보다 높거나 같으면
		if( stage >= MonoSingleton<UserInfo>.Instance.ECInfo.NextStage && 
			stage < ECStageTable.GetCount)
		{
			// 다음에 클리어할 스테이지로 변경
			MonoSingleton<UserInfo>.Instance.ECInfo.NextStage = stage + 1;
		}

		// NextStage has already been advanced above, on UserInfo's ECInfo, but only when stage is
		// at or past it and below the table count. With NextStage 4, clearing 4 makes it 5 and
		// clearing 2 leaves it. The stage's bit is set in every case.
		int bit = stage - 1;
		long add_bit = 1L << bit;
		ClearBit |= add_bit;
	}

	// 개방여부
	public bool IsOpen( int stage)
	{
		// Stage 10 gives area 2, slot 1, and stage 18 gives area 2, slot 0. The result is true
		// when that slot's count is above zero, and false for an area with no entries.
		int area = ((stage - 1) / 9) + 1;
		int pos = stage % 9;
		if( OpenStageList.ContainsKey( area))
			return (OpenStageList[area][pos] > 0);
		else
			return false;
	}

	// 개방 진행 횟수
	public int GetOpenStageCount( int area)
	{
		// Sums all nine slots of the area, read from UserInfo's ECInfo rather than from this
		// instance, and returns 0 when the area has no entries.
		int ret = 0;
		int[] list;
		if( MonoSingleton<UserInfo>.Instance.ECInfo.OpenStageList.TryGetValue( area, out list))
		{
			for( int i = 0; i < 9; ++i)
				ret += list[i];
		}

		return ret;
	}
	
	// 전문정벌 종료 일자
	public bool IsTimeRemain
	{
		get
		{
			// True while UserInfo's ECInfo season end is later than TimeManager.ServerTime.
			return (MonoSingleton<UserInfo>.Instance.ECInfo.CurrSeasonEndDate > MonoSingleton<TimeManager>.Instance.ServerTime);
		}
	}
}

public class GetECProgressDetailPacket : Packet {
	public GetECProgressDetailPacket() {
		PacketID = PacketType.Req_Get_EC_Progress_Detail;
		ResID = PacketType.Res_Get_EC_Progress_Detail;
	}
	
	/// <summary>
	/// Response form. It updates UserInfo's ECInfo in place rather than keeping its own copy of the
	/// data.
	/// </summary>
	public GetECProgressDetailPacket( Packet packet) : base( packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			// 셋팅 체크
			MonoSingleton<UserInfo>.Instance.ECInfo.SetCount++;

			// The old mask is kept so the reset check at the end can tell that a nonzero mask came
			// back as zero.
			long last_clear_bit = MonoSingleton<UserInfo>.Instance.ECInfo.ClearBit;
			// Open counts are rebuilt from scratch out of the pi array below.
			MonoSingleton<UserInfo>.Instance.ECInfo.OpenStageList.Clear();

			MonoSingleton<UserInfo>.Instance.ECInfo.Season = GetValueToInt( EPACKET.season, true);
			MonoSingleton<UserInfo>.Instance.ECInfo.CurrSeasonEndDate = GetValueToLong( EPACKET.csed, true);
			MonoSingleton<UserInfo>.Instance.ECInfo.NextSeasonStartDate = GetValueToLong( EPACKET.nssd, true);
			// A season end still in the future cancels the EMPIRECONQUEST_NEXT timer.
			if( MonoSingleton<UserInfo>.Instance.ECInfo.CurrSeasonEndDate > MonoSingleton<TimeManager>.Instance.ServerTime)
				MonoSingleton<TimeManager>.Instance.RemoveTimer( TimerType.EMPIRECONQUEST_NEXT);

			MonoSingleton<UserInfo>.Instance.ECInfo.ClearBit = GetValueToLong( EPACKET.bit, true);
			MonoSingleton<UserInfo>.Instance.ECInfo.CashCount = GetValueToInt( EPACKET.cc, true);
			// Goes through the MyStage setter, so MyStageInfo is looked up again only if the stage
			// number changed.
			MonoSingleton<UserInfo>.Instance.ECInfo.MyStage = GetValueToInt( EPACKET.my_stage, false);
			MonoSingleton<UserInfo>.Instance.ECInfo.HasReward = GetValueToBool( EPACKET.r, false);

			JSONArray jProgArray = GetJSONArray( EPACKET.pi, true);
			if( jProgArray != null)
			{
				for( int i = 0; i < jProgArray.Length; ++i)
				{
					JSONObject jSub = jProgArray[i].Obj;

					int stage = jSub.GetInt( EPACKET.si, true);
					int open = jSub.GetInt( EPACKET.oc, true);
					// Same mapping as S_ECInfo.IsOpen: stage 9 goes to area 1 slot 0, and stage 10
					// to area 2 slot 1.
					int area = (stage - 1) / 9 + 1;
					int pos = stage % 9;

					int[] list; 
					if( MonoSingleton<UserInfo>.Instance.ECInfo.OpenStageList.TryGetValue( area, out list) == false)
					{
						list = new int[9];
						MonoSingleton<UserInfo>.Instance.ECInfo.OpenStageList.Add( area, list);
					}

					// Adds rather than assigns, so two entries for the same stage sum their
					// counts.
					list[pos] += open;
				}
			}


			// 다음에 깰 스테이지 확인
			int max = ECStageTable.GetCount;
			// NextStage becomes the first stage from 1 to ECStageTable.GetCount whose bit is
			// clear, so a mask of 7 gives 4. If every stage is cleared, nothing is assigned and
			// NextStage keeps its previous value.
			for( int i = 0; i < max; ++i)
			{
				if( MonoSingleton<UserInfo>.Instance.ECInfo.IsClear(i + 1) == false)
				{
					MonoSingleton<UserInfo>.Instance.ECInfo.NextStage = i + 1;
					break;
				}
			}

			// 모든 스테이지를 클리어했다가 다시 셋팅이 내려온 경우
			if( MonoSingleton<UserInfo>.Instance.ECInfo.ClearBit == 0 && last_clear_bit > 0)
			{
				// Runs when the previous mask was nonzero and the new one is zero, putting both
				// the EC_STORY and EC_BOSS save values back to 0.
				MonoSingleton<SaveDataManager>.Instance.SetUserData( SaveDataType.EC_STORY, 0);
				MonoSingleton<SaveDataManager>.Instance.SetUserData( SaveDataType.EC_BOSS, 0);
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}


/////////////////////////////////////////
// 제정 스테이지 유저별 진행상황 조회
public class S_ECDetailUserInfo
{
	public long uid = 0;
	public int gno = 0;
	public string nick;
	public int leader_index = 0;
	public int total_point = 0;

	public bool isAttacking = false;

}




public class GetSpecificECBattlePacket : Packet {

	
	public List<S_ECDetailUserInfo> UserList = null;
	/// <summary>
	/// Identifies the conquest by its duid together with the owner's uid and gno.
	/// </summary>
	public GetSpecificECBattlePacket( S_EmpireConquestInfo info) {
		AddValue( EPACKET.duid, info.duid);
		AddValue( EPACKET.oui, info.owner_uid);
		AddValue( EPACKET.ogno, info.owner_gno);
		PacketID = PacketType.Req_Get_Specific_EC_Battle_Progress;
		ResID = PacketType.Res_Get_Specific_EC_Battle_Progress;
		
	}
	
	public GetSpecificECBattlePacket( Packet packet) : base( packet.DataByte, packet.PacketID, false)
	{
		
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			// Each p entry becomes one S_ECDetailUserInfo. UserList stays null when the array is
			// absent.
			JSONArray jUserinfo = GetJSONArray(EPACKET.p, true);

			if (jUserinfo != null) {
				UserList = new List<S_ECDetailUserInfo>();
				for (int i = 0; i < jUserinfo.Length; i++) {

					S_ECDetailUserInfo tempUserInfo = new S_ECDetailUserInfo();
					JSONObject jSub = jUserinfo [i].Obj;
					
					tempUserInfo.uid = jSub.GetLong(EPACKET.ui, true);
					tempUserInfo.gno = jSub.GetInt(EPACKET.gno, true);
					tempUserInfo.nick = jSub.GetString(EPACKET.nick, true);
					tempUserInfo.leader_index = jSub.GetInt(EPACKET.rci, true);
					tempUserInfo.total_point = jSub.GetInt(EPACKET.dd, true);
					
					tempUserInfo.isAttacking = jSub.GetBoolean(EPACKET.a, false);

					UserList.Add(tempUserInfo);
				}

				// Sorted by total_point, highest first. List.Sort is not stable, so users with
				// equal points end up in no fixed order.
				UserList.Sort( ( S_ECDetailUserInfo x, S_ECDetailUserInfo y) => { return y.total_point.CompareTo(x.total_point);});
			}

		}
		else
		{
			ShowErrorMessage();
		}
	}
}

/////////////////////////////////////////
// 제국정벌 포기
public class GiveupECPacket : Packet {
	public GiveupECPacket() {
		// IsGiveUp is raised as soon as the request object is built, before any response arrives.
		MonoSingleton<BattleManager>.Instance.IsGiveUp = true;
		PacketID = PacketType.Req_Giveup_EC_Battle;
		ResID = PacketType.Res_Giveup_EC_Battle;
	}
	
	public GiveupECPacket( Packet packet) : base( packet.DataByte, packet.PacketID, false)
	{
		// ProgressUID is cleared whatever the error code, so the stored battle progress id is
		// dropped even on failure.
		MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode != 0)
		{
			// 강제로 UI 재 진입
			ShowErrorMessage( delegate(bool ok)
			              {
				// On failure, once the message is dismissed, the main scene is reloaded with the
				// empire conquest UI set to open first.
				TempValue.FirstOpenType = TempValue.OpenUIType.EMPIRE_CONQUEST;
				MonoSingleton<SceneManager>.Instance.ChangeScene( SceneManager.SceneType.MainScene, true, LoadingType.EMPIRE_CONQUEST); 
			});
		}
	}
}

/////////////////////////////////////////
// 제국정벌 지원용병 대기시간 조정
public class InitECFriendWaitTimePacket : Packet {
	public int UseLikePoint { get; private set;}
	public int UseCash {get; private set;}

	public Dictionary<long, int> ErrorList { get ; private set;}
	public InitECFriendWaitTimePacket( List<S_ECFriendCard> list) {
		// Sends the current Cash and FP under cc and cl. The frui and frgno arrays are parallel:
		// index i of each belongs to the same friend card.
		AddValue( EPACKET.cc, (long)MonoSingleton<UserInfo>.Instance.Cash);
		AddValue( EPACKET.cl, (long)MonoSingleton<UserInfo>.Instance.FP);

		JSONArray fruiList = new JSONArray();
		JSONArray frgnoList = new JSONArray();

		for( int i = 0; i < list.Count; ++i)
		{
			fruiList.Add( list[i].owner_uid);
			frgnoList.Add( list[i].owner_gno);
		}

		AddValue( EPACKET.frui, fruiList);
		AddValue( EPACKET.frgno, frgnoList);

		PacketID = PacketType.Req_Init_EC_Friend_Wait_Time;
		ResID = PacketType.Res_Init_EC_Friend_Wait_Time;
	}
	
	public InitECFriendWaitTimePacket( Packet packet) : base( packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			// ulp and uc are the amounts spent, and tlp and tc are the new totals. The totals
			// overwrite FP and Cash, while TopUI is moved by the negated spend.
			UseLikePoint = GetValueToInt( EPACKET.ulp, true);
			UseCash = GetValueToInt( EPACKET.uc, true);

			MonoSingleton<UserInfo>.Instance.FP = GetValueToInt( EPACKET.tlp, true);
			MonoSingleton<UserInfo>.Instance.Cash = GetValueToInt( EPACKET.tc, true);
			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.TopUI) as TopUI;
			if( topUI != null)
			{
				topUI.ValueChange( ItemIndexType.FP, -UseLikePoint);
				topUI.ValueChange( ItemIndexType.DIAMOND, -UseCash);
			}

			GameAnalytics.traceEvent ("다이아몬드 사용", "제국정벌", "친구 재사용 대기 시간 초기화", "", UseCash); 

			// ErrorList stays null when err_list is absent. It maps a friend uid to its error
			// code, and Dictionary.Add throws if the same uid appears twice.
			JSONArray jErrList = GetJSONArray( EPACKET.err_list, false);
			if( jErrList != null)
			{
				ErrorList = new Dictionary<long, int>();
				for( int i = 0; i < jErrList.Length; ++i)
				{
					JSONObject jObj = jErrList[i].Obj;
					long uid = jObj.GetLong( EPACKET.ui, true);
					int err = jObj.GetInt( EPACKET.err, true);

					ErrorList.Add( uid, err);
				}
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}

/////////////////////////////////////////
// 입장시도
public class OpenECPacket : Packet {
	public int Status = 0;// 1 - 시즌 종료로 정벌 입장 불가

	/// <summary>
	/// Set only when Status is 0.
	/// </summary>
	public long DUID = 0;
	public OpenECPacket( int stage, bool isCash)
	{
		AddValue( EPACKET.season, (long)MonoSingleton<UserInfo>.Instance.ECInfo.Season);
		AddValue( EPACKET.stage, (long)stage);
		AddValue( EPACKET.cash, (long)(isCash ? 1 : 0));

		PacketID = PacketType.Req_Open_EC;
		ResID = PacketType.Res_Open_EC;
	}
		
	public OpenECPacket( Packet packet, int stage, int cost, bool isCash) : base( packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			// Status 0 records DUID and deducts the cost, and status 1 shows the season-end
			// notice; any other value does neither. The hero challenge counters below run for
			// every status once the error code is zero.
			Status = GetValueToInt( EPACKET.status, true);
			if( Status == 0)
			{
				DUID = GetValueToLong( EPACKET.duid, true);
				Parsing_UseItem( packet.PauseTime, stage, cost, isCash);
			}
			else if( Status == 1)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eEC_Msg_End_Season, 2);
			}



			MonoSingleton<AchManager>.Instance.Update_HeroChallenge( true, 2, AchievementEventType.eHC_2D_TRY_EMPIRE_CONQUEST, 1);
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge( true, 5, AchievementEventType.eHC_5D_TRY_EMPIRE_CONQUEST, 1);
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge( true, 6, AchievementEventType.eHC_6D_TRY_EMPIRE_CONQUEST, 1);
		}
		else
		{
			ShowErrorMessage();
		}
	}

	private void Parsing_UseItem( long pauseTime, int stage, int cost, bool isCash)
	{
		// Cash path: cost is subtracted from Cash locally, while CashCount is taken from the
		// server's cc.
		if( isCash)
		{
			MonoSingleton<UserInfo>.Instance.Cash -= cost;
			MonoSingleton<UserInfo>.Instance.ECInfo.CashCount = GetValueToInt( EPACKET.cc, true);

			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.TopUI) as TopUI;
			if( topUI != null)
				topUI.ValueChange( ItemIndexType.DIAMOND, -cost);

			GameAnalytics.traceEvent ("다이아몬드 사용", "제국정벌", "스테이지 오픈", stage.ToString (), cost); 
		}
		else
		{
			// Ticket path: TicketCount is only reduced locally by cost, and no server total is
			// read.
			MonoSingleton<UserInfo>.Instance.ECInfo.TicketCount -= cost;

			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.TopUI) as TopUI;
			if( topUI != null)
				topUI.ValueChange( ItemIndexType.EC_TICKET, -cost);
		}
	}
}

/////////////////////////////////////////
// 전문정벌 보상받기
public class S_ECRewardItem
{
	/// <summary>
	/// Set by a direct cast from the server's int, so a number outside these names is kept as an
	/// unnamed value.
	/// </summary>
	public enum RewardType
	{
		FIRST_CLEAR = 1,
		CLEAR 		= 2,
		SUPPORT  	= 3,
	}

	public RewardType rewardType;

	public enum ItemType
	{
		ITEM = 1,
		EQUIP = 2,
	}
	/// <summary>
	/// Decides whether Parsing_Item fills itemIndex and itemCount or equipData. Any other value
	/// fills neither.
	/// </summary>
	public ItemType itemType;

	public int itemIndex = 0;
	public int itemCount = 0;

	public int rank = 0;

	public S_EquipInfo equipData;
}

public class RequestECRewardPacket : Packet {
	public List<S_ECRewardItem> RewardList = null;

	public RequestECRewardPacket( S_EmpireConquestInfo info) {
		AddValue( EPACKET.duid, info.duid);
		AddValue( EPACKET.oui, info.owner_uid);
		AddValue( EPACKET.ogno, info.owner_gno);

		PacketID = PacketType.Req_Request_EC_Reward;
		ResID = PacketType.Res_Request_EC_Reward;
	}

	/// <summary>
	/// Items are parsed before achievements are updated. On an error, the callback reloads the main
	/// scene into the empire conquest UI.
	/// </summary>
	public RequestECRewardPacket( Packet packet, S_EmpireConquestInfo info) : base( packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			Parsing_Item( packet.PauseTime, info.stage);
			UpdateAchievement( info);
		}
		else
		{
			ShowErrorMessage( delegate(bool ok)
			              {
				TempValue.FirstOpenType = TempValue.OpenUIType.EMPIRE_CONQUEST;
				// 강제로 제국정벌 UI 진입
				MonoSingleton<SceneManager>.Instance.ChangeScene( SceneManager.SceneType.MainScene, true, LoadingType.EMPIRE_CONQUEST); 
			});
		}
	}

	private void Parsing_Item( long pauseTime, int stage)
	{
		JSONArray jItemArray = GetJSONArray( EPACKET.items, true);
		if( jItemArray != null)
		{
			RewardList = new List<S_ECRewardItem>();
			for( int i = 0; i < jItemArray.Length; ++i)
			{
				S_ECRewardItem data = new S_ECRewardItem();
				
				JSONObject jSub = jItemArray[i].Obj;
				
				// Entries of any other item type are still added, with only their types and rank
				// filled.
				data.itemType = (S_ECRewardItem.ItemType)jSub.GetInt( EPACKET.type, true);
				data.rewardType = (S_ECRewardItem.RewardType)jSub.GetInt( EPACKET.rt, true);
				data.rank = jSub.GetInt( EPACKET.cb, false);
				if( data.itemType == S_ECRewardItem.ItemType.ITEM)
				{
					Parsing_GetItem( jSub, data, pauseTime, stage);
				}
				else if( data.itemType == S_ECRewardItem.ItemType.EQUIP)
				{
					Parsing_GetEquip( jSub, data);
				}

				RewardList.Add( data);
			}
		}
	}

	private void Parsing_GetItem( JSONObject jObj, S_ECRewardItem data, float pauseTime, int stage)
	{
		data.itemIndex = jObj.GetInt( EPACKET.gii, true);
		data.itemCount = jObj.GetInt( EPACKET.giq, true);

		// tiq is the new total and replaces the stored count, while giq is the amount gained and
		// is what the display shows.
		int resultCnt = jObj.GetInt( EPACKET.tiq, true);
		MonoSingleton<UserInfo>.Instance.SetItemCount( true, data.itemIndex, resultCnt);

		if( MonoSingleton<UserInfo>.Instance.IsStamina( data.itemIndex))
		{
			// eta_i is read from the packet root, not from the item entry, and the timer starts
			// from eta minus pauseTime.
			int eta = GetValueToInt( EPACKET.eta_i, false);
			MonoSingleton<TimeManager>.Instance.StartTimer( TimerType.STAMINA, data.itemIndex, eta - pauseTime);
		}

		TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.TopUI, false) as TopUI;
		// Only animated when TopUI is found and currently open.
		if( topUI != null && topUI.IsOpen)
			topUI.ValueChange( (ItemIndexType)data.itemIndex, data.itemCount);

		// For item 1002, only FIRST_CLEAR and SUPPORT rewards are logged to GameAnalytics; CLEAR
		// rewards are not.
		if (data.itemIndex == 1002) {
			switch( data.rewardType ) {
			case S_ECRewardItem.RewardType.FIRST_CLEAR:
				GameAnalytics.traceEvent ("다이아몬드 획득", "제국정벌", "최초 클리어 보상", stage.ToString (), data.itemCount); 
				break;
				
			case S_ECRewardItem.RewardType.SUPPORT:
				GameAnalytics.traceEvent ("다이아몬드 획득", "제국정벌", "지원 보상", stage.ToString (), data.itemCount); 
				break;
			}
			
		}
	}

	private void Parsing_GetEquip( JSONObject jObj, S_ECRewardItem data)
	{
		S_EquipInfo equip = new S_EquipInfo();
		// equipData is kept on the reward whatever its uid, but only a positive uid adds it to the
		// user's inventory.
		equip.CreateEquip( jObj, 1);
		if( equip.uid > 0)
			MonoSingleton<UserInfo>.Instance.AddEquip( equip, true);

		data.equipData = equip;
	}


	void UpdateAchievement( S_EmpireConquestInfo info)
	{

		// Every clear counts toward the clear achievement, and stage 3 also counts toward the hero
		// challenge.
		if(info.isClear)
		{
			MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eSPECIAL_CLEAR_EMPIRE_CONQUEST, 1);
			if(info.stage == 3)	// 히어로커팅 :: 제국정벌 첫 클리어
			{
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge( true, 7, AchievementEventType.eHC_7D_CLEAR_EMPIRE_CONQUEST, 1);
			}		
		}


		// Runs on the user's own conquest count either clears or failures, while runs on another
		// owner's conquest count only clears.
		if( MonoSingleton<UserInfo>.Instance.UserIndex == info.owner_uid)
		{
			if(info.isClear)
			{
				MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eSPECIAL_EMPIRE_CONQUEST_CLEAR, 1);
				
				// Stages that close an area map as follows: 9 to STAGE1, 18 to STAGE2 and 27 to
				// STAGE3. Stage 36 and above match no case.
				if( info.stage % 9 == 0)
				{
					int stageNum = (int)(info.stage/9);
					switch( stageNum )
					{
					case 1:
						MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eSPECIAL_EMPIRE_CONQUEST_STAGE1, 1);
						break;
					case 2:
						MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eSPECIAL_EMPIRE_CONQUEST_STAGE2, 1);
						break;
					case 3:
						MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eSPECIAL_EMPIRE_CONQUEST_STAGE3, 1);
						break;
					}
				}

				MonoSingleton<GPGSManager>.Instance.Achievement_Increment( GPGSManager.AchievementType.특수업적_제국정벌_클리어);
				// 히어로 커팅
				MonoSingleton<GPGSManager>.Instance.Achievement_Increment( GPGSManager.AchievementType.히어로커팅_제국정벌_클리어);
			}
			else
			{
				MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eSPECIAL_EMPIRE_CONQUEST_FAIL, 1);
			}
		}
		else
		{
			if(info.isClear)
			{
				MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eSPECIAL_EMPIRE_CONQUEST_FRIENDS, 1);
			}
		}

	}

	
}



/////////////////////////////////////////
// 전장 선택
public class StartECPacket : Packet {
	public int Status = 0;

	/// <summary>
	/// card_uid must hold at least four entries, and exactly the first four are sent. The friend
	/// fields are added only when friendInfo is not null.
	/// </summary>
	public StartECPacket( List<long> card_uid, S_EmpireConquestInfo info, S_ECFriendCard friendInfo) {
		AddValue( EPACKET.duid, info.duid);
		AddValue( EPACKET.oui, info.owner_uid);
		AddValue( EPACKET.ougno, info.owner_gno);
		AddValue( EPACKET.stage, info.stage);

		JSONArray cArray = new JSONArray();
		for( int i = 0; i < 4; ++i)
			cArray.Add( card_uid[i]);
		AddValue( EPACKET.card_uid, cArray);
		if( friendInfo != null)
		{
			AddValue( EPACKET.fr_card_uid, friendInfo.card_uid);
			AddValue( EPACKET.fr_ui, friendInfo.owner_uid);
			AddValue( EPACKET.fr_gno, friendInfo.owner_gno);
		}

		// fef is 1 while a FREE_EC event is present in UserInfo.EventList.
		bool free = MonoSingleton<UserInfo>.Instance.EventList.ContainsKey( S_EventListInfo.EventType.FREE_EC);
		AddValue( EPACKET.fef, (long)(free ? 1 : 0));

		PacketID = PacketType.Req_Start_EC_Battle;
		ResID = PacketType.Res_Start_EC_Battle;
	}
	
	public StartECPacket( Packet packet, long owner_uid, S_EmpireConquestInfo info) : base( packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			// Status 0 applies the battle start, and statuses 1 to 5 each show their own notice.
			// Any other value does nothing.
			Status = GetValueToInt( EPACKET.status, true);

			if( Status == 0)
			{
				// 제국정벌 본인 여부.
				string type = (owner_uid == MonoSingleton<UserInfo>.Instance.UserIndex) ? "본인제정" : "친구제정";
				GameAnalytics.traceEvent ("입장", "제국정벌", info.stage.ToString (), type, 1.0d);
				
				// Holds the running battle's id. GiveupECPacket's response resets it to 0.
				MonoSingleton<UserInfo>.Instance.ProgressUID = GetValueToLong( EPACKET.puid, true);

				// All three steps read from this response: enemy HP, key usage, then the friendly
				// point total.
				Parsing_EnemyInfo();
				Parsing_UseItem( packet.PauseTime);
				Parsing_FriendlyPoint( owner_uid);
			}
			else if( Status == 1)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eEnd_EmpireConquest, 2);
			}
			else if( Status == 2)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eEvent_End_Free_Enter_Event, 2);
			}
			else if( Status == 3)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eEvent_Progress_Free_Enter_Event, 2);
			}
			else if( Status == 4)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eNotEnough_Goods, 2);
			}
			else if( Status == 5)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eEC_Msg_End_Season, 2);
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}

	private void Parsing_EnemyInfo()
	{
		JSONArray jHpArray = GetJSONArray( EPACKET.rh, true);
		if( jHpArray != null)
		{
			// Writes entries in order, so more than five would raise IndexOutOfRangeException.
			// Fewer entries leave the later slots with their old values.
			for( int i = 0; i < jHpArray.Length; ++i)
				MonoSingleton<UserInfo>.Instance.ECInfo.EnemyHP[i] = (int)jHpArray[i].Long;
		}
	}

	private void Parsing_UseItem( long pauseTime)
	{
		int use_cnt = GetValueToInt( EPACKET.use_bp, true);

		int resultCnt = GetValueToInt( EPACKET.total_bp, true);
		int eta = GetValueToInt( EPACKET.eta_bp, true);

		// Key takes the server total, the stamina timer for index 1006 restarts from eta minus
		// pauseTime, and TopUI is reduced by use_cnt.
		MonoSingleton<UserInfo>.Instance.Key = resultCnt;
		MonoSingleton<TimeManager>.Instance.StartTimer( TimerType.STAMINA, 1006, eta - pauseTime);

		TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.TopUI) as TopUI;
		if( topUI != null)
			topUI.ValueChange( ItemIndexType.KEY, -use_cnt);
	}

	private void Parsing_FriendlyPoint( long owner_uid)
	{
		// 지원받는 사람이 본인이면 스킵
		if( MonoSingleton<UserInfo>.Instance.UserIndex == owner_uid)
			return;

		// tlp is the new friendly point total with the owner. It is stored only if the owner is
		// found among the user's friends, but the achievements below count in either case.
		int friendlyPoint = GetValueToInt( EPACKET.tlp, true);

		S_FriendInfo friend = MonoSingleton<UserInfo>.Instance.GetFriend( owner_uid);
		if( friend != null)
		{
			friend.iFriendly = friendlyPoint;
		}

		//업적 조건 추가
		MonoSingleton<AchManager>.Instance.Update_Achievement(true,AchievementEventType.eSPECIAL_EMPIRE_CONQUEST_SPOON,1);
		
		
		MonoSingleton<AchManager>.Instance.Update_HeroChallenge( true, 5, AchievementEventType.eHC_5D_SUPPORT_EMPIRE_CONQUEST, 1);
		MonoSingleton<AchManager>.Instance.Update_HeroChallenge( true, 6, AchievementEventType.eHC_6D_SUPPORT_EMPIRE_CONQUEST, 1);
	}
}
