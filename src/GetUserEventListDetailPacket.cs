/*
 * Requests the details of one user event by its type and fills EventInfo with a subclass of
 * S_EventInfo that matches the type in the reply. The receiving constructor checks the error and
 * status codes. It then sends control to one Parsing_ method for ChuSeok, Bingo, LuckyBox or
 * Christmas. Other event types leave EventInfo null. TryUserEventPacket later updates the object
 * built here, so the order of the item lists set here matters.
 */
using Boomlagoon.JSON;

public class GetUserEventListDetailPacket : Packet 
{
	public int Status;
	public S_EventInfo EventInfo;
	//
	// 전송
	//
	public GetUserEventListDetailPacket(S_EventListInfo.EventType type)
	{
		AddValue("et", (int)type);

		PacketID = PacketType.Req_Get_User_Event_List_Detail;
		ResID = PacketType.Res_Get_User_Event_List_Detail;
	}
	
	//
	// 수신
	//
	public GetUserEventListDetailPacket(Packet packet)
	: base(packet.DataByte, packet.PacketID, false)
	{
		// 에러 체크
		ErrorCode = GetValueToInt("error", true);
		if (ErrorCode == 0)
		{
			// EventInfo stays null unless the status is 0.
			Status = GetValueToInt("status", true);  // 상태 코드

			if(Status == 0)
			{
				// The event type is taken from the reply, not from the request, and an unlisted
				// type builds nothing.
				S_EventListInfo.EventType et = (S_EventListInfo.EventType)GetValueToInt("et", true);  // 이벤트 타입

				switch(et)
				{
				case S_EventListInfo.EventType.CHUSEOK:
					Parsing_ChuSeok();
					break;
				case S_EventListInfo.EventType.BINGO:
					Parsing_Bingo();
					break;
				case S_EventListInfo.EventType.LUCKY_BOX:
					Parsing_LuckyBox();
					break;
				case S_EventListInfo.EventType.CHRISTMAS :
					Parsing_Christmas();
					break;
				}
			}
		}
		else
		{
			ShowErrorMessage(null);
		}
	}

	private void Parsing_ChuSeok()
	{
		S_Event_ChuSeok newEventInfo = new S_Event_ChuSeok();
		
		newEventInfo.item_index = GetValueToInt("eii", true);  // 보상 받은 아이템 인덱스, -1 미지급
		newEventInfo.total_point = GetValueToInt("eiq", true);  // 이벤트 포인트
		newEventInfo.daily_get_point = GetValueToInt("geiq", true);  // 일일 받은 이벤트 포인트
		newEventInfo.daily_limit_point = GetValueToInt("mgeiq", true);  // 이벤트 포인트 일일 제한 값
		
		// The exchange list is sorted by its "ri" index. TryUserEventPacket then uses index - 1 as
		// a list position, which needs 1-based indices with no gaps.
		JSONArray jsonArray = GetJSONArray("ril", true);  // 교환 리스트 정보
		// EventInfo is assigned before the loop, so an empty "ril" still yields the parsed event.
		EventInfo = newEventInfo;
		for (int i = 0; i < jsonArray.Length; ++i)
		{
			JSONObject jsonObject = jsonArray[i].Obj;
			
			S_Event_ChuSeok.S_ItemInfo info = new S_Event_ChuSeok.S_ItemInfo();
			info.index = jsonObject.GetInt("ri", true);  // 교환 인덱스
			info.price = jsonObject.GetInt("nv", true);  // 필요 수량
			info.exchangeMax = jsonObject.GetInt("mrp", true);  // 한정 교환 최대값
			info.exchangeCount = jsonObject.GetInt("rc", true);  // 교환 횟수
			
			newEventInfo.itemList.Add(info);
			newEventInfo.itemList.Sort( (x, y) => { return x.index.CompareTo(y.index); } );
		}
	}

	/// <summary>
	/// Builds the bingo state: the candy count, the page, the board bitmask "bsb", the reward
	/// bitmask "brsb" and the daily missions.
	/// </summary>
	private void Parsing_Bingo()
	{
		S_Event_Bingo newEventInfo = new S_Event_Bingo();

		newEventInfo.candy_ready_count = GetValueToInt("pbnc", true);
		newEventInfo.page = GetValueToInt("bpn", true);

		newEventInfo.map = GetValueToInt("bsb", true);
		newEventInfo.reward_map = GetValueToInt("brsb", true);

		JSONArray jsonArray = GetJSONArray("daily_mission", true);
		
		for (int i = 0; i < jsonArray.Length; ++i)
		{
			S_Event_Bingo.MissionDetail detail = new S_Event_Bingo.MissionDetail();
			JSONObject jsonObject = jsonArray[i].Obj;
			
			detail.type 		= (S_Event_Bingo.MissionDetail.MissionType)jsonObject.GetInt("mi", true);
			detail.curr_count 	= jsonObject.GetInt("mv", true);
			detail.need_count 	= jsonObject.GetInt("mmv", true);

			// The progress is capped at the target, so 7 of 5 is stored as 5/5. isMissionClear
			// still reports the mission as cleared.
			detail.curr_count = System.Math.Min(detail.curr_count, detail.need_count);

			detail.isMissionEnd = jsonObject.GetBoolean("used", true);
			
			newEventInfo.missions.Add(detail);
		}

		// Unlike the other parsers, EventInfo is set only after the mission loop has finished.
		EventInfo = newEventInfo;
	}
	
	private void Parsing_LuckyBox()
	{
		S_Event_LuckyBox newEventInfo = new S_Event_LuckyBox();
		
		newEventInfo.item_index 	= GetValueToInt("eii", true);  // 뽑기 아이템 인덱스
		newEventInfo.curr_point 	= GetValueToInt("eiq", true);  // 총 누적 갯수
		newEventInfo.total_point 	= GetValueToInt("eigc", true);  // 이벤트 사용 아이템 갯수
		
		JSONArray jsonArray = GetJSONArray("ril", true);  // 교환 리스트 정보
		EventInfo = newEventInfo;
		for (int i = 0; i < jsonArray.Length; ++i)
		{
			JSONObject jsonObject = jsonArray[i].Obj;
			
			// Each item keeps a reference to its parent event, so its state property reads the
			// parent's current total_point.
			S_Event_LuckyBox.S_ItemInfo info = new S_Event_LuckyBox.S_ItemInfo(newEventInfo);
			info.index 		= jsonObject.GetInt("ri", true);  // 교환 아이템 인덱스
			info.price 		= jsonObject.GetInt("nv", true);  // 필요 갯수
			info.soldOut 	= 0 < jsonObject.GetInt("rc", true);  // 교환 완료 아이템
			
			newEventInfo.itemList.Add(info);
			newEventInfo.itemList.Sort( (x, y) => { return x.index.CompareTo(y.index); } );
		}
	}

	/// <summary>
	/// Christmas items have no exchange index. They are sorted by price, and TryUserEventPacket
	/// later looks them up by price.
	/// </summary>
	private void Parsing_Christmas()
	{
		S_Event_Christmas newEventInfo = new S_Event_Christmas();
		
		newEventInfo.total_point 	= GetValueToInt("eigc", true);  // 이벤트 사용 아이템 갯수
		
		JSONArray jsonArray = GetJSONArray("ril", true);  // 교환 리스트 정보
		EventInfo = newEventInfo;
		for (int i = 0; i < jsonArray.Length; ++i)
		{
			JSONObject jsonObject = jsonArray[i].Obj;
			
			S_Event_Christmas.S_ItemInfo info = new S_Event_Christmas.S_ItemInfo(newEventInfo);
			info.price 		= jsonObject.GetInt("nv", true);  // 필요 갯수
			info.soldOut 	= 0 < jsonObject.GetInt("rc", true);  // 교환 완료 아이템
			
			newEventInfo.itemList.Add(info);
			newEventInfo.itemList.Sort( (x, y) => { return x.price.CompareTo(y.price); } );
		}
	}
}
