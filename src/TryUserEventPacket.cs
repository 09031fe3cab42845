/*
 * Sends an action for a user event, given its type, a sub-type "est" and an optional exchange
 * index "sli", and applies the result. It updates the S_EventInfo object from
 * GetUserEventListDetailPacket in place rather than building a new one. Status 0 sends control to
 * the Parsing_ method for the type and then sets the gift box flag. Status 1 means the event has
 * ended: the event UI is closed and its timer is removed. LuckyBox and Christmas box openings
 * leave their result text in Message.
 */
using Boomlagoon.JSON;

public class TryUserEventPacket : Packet
{
	public int Status;
	public string Message = string.Empty;

	//
	// 전송
	//
	public TryUserEventPacket(S_EventListInfo.EventType type, int est, int sli = 0)
	{
		AddValue("et", (int)type);  						// 이벤트 타입
		AddValue("est", est);  // 이벤트 보상 타입
		AddValue("sli", sli);  				// 교환 인덱스

		PacketID = PacketType.Req_Try_User_Event;
		ResID = PacketType.Res_Try_User_Event;
	}

	//
	// 수신
	//
	public TryUserEventPacket(Packet packet, S_EventListInfo.EventType type, S_EventInfo eventInfo)
		: base(packet.DataByte, packet.PacketID, false)
	{
		// 에러 체크
		ErrorCode = GetValueToInt("error", true);
		if (ErrorCode == 0)
		{
			Status = GetValueToInt("status", true);
			// Status values other than 0 and 1 change nothing.
			switch(Status)
			{
				case 0:
					switch(type)
					{
						case S_EventListInfo.EventType.CHUSEOK:
							Parsing_ChuSeok(eventInfo);
							break;
						case S_EventListInfo.EventType.BINGO:
							Parsing_Bingo(eventInfo);
							break;
						case S_EventListInfo.EventType.LUCKY_BOX:
							Parsing_LuckyBox(eventInfo);
							break;
						case S_EventListInfo.EventType.CHRISTMAS:
							Parsing_Christmas(eventInfo);
							break;
					}

					// This flag is set after every successful action, whatever the event type or
					// sub-type.
					MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox = true;
					break;
				case 1:
					MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_State_End_Event);
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EventUI);

					// The timer is removed, and the user-event callback is then called directly
					// for the same type, which is also the timer id.
					MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.USER_EVENT, (int)type);
					MonoSingleton<TimeManager>.Instance.Callback_UserEvent((int)type);
					break;
			}
		}
		else
		{
			ShowErrorMessage(null);
		}
	}

	void Parsing_ChuSeok(S_EventInfo eventInfo)
	{
		// The cast requires the object passed in to be the ChuSeok model from the detail packet.
		S_Event_ChuSeok newEventInfo = (S_Event_ChuSeok)eventInfo;
		
		newEventInfo.total_point = GetValueToInt("eiq", true); // 이벤트 포인트
		
		int itemIndex = GetValueToInt("ri", true); // 교환한 아이템 인덱스
		int exchangeCount = GetValueToInt("rc", true); // 교환 갯수
		
		// This relies on the list being sorted by "ri" with 1-based indices that have no gaps, so
		// ri 3 is at position 2.
		newEventInfo.itemList[itemIndex - 1].exchangeCount = exchangeCount;
	}

	void Parsing_Bingo(S_EventInfo eventInfo)
	{
		S_Event_Bingo newEventInfo = (S_Event_Bingo)eventInfo;
		// Bingo reads a sub-type from the reply. Every sub-type then refreshes both bitmasks after
		// the switch.
		var type = (S_Event_Bingo.SendEventSubType)GetValueToInt("est", true);
		switch(type)
		{
		case S_Event_Bingo.SendEventSubType.GET_CANDY:
			newEventInfo.candy_ready_count = GetValueToInt("pbnc", true);
			int wlkey = GetValueToInt("lpbn", true);
			int umi = GetValueToInt("umi", true);
			// The used mission is found by matching its type code with "umi". A missing mission is
			// ignored.
			S_Event_Bingo.MissionDetail detail = newEventInfo.missions.Find( (x)=>{ return (int)x.type == umi; } );
			if(detail != null)
				detail.isMissionEnd = true;

			MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eEvent_Bingo_Get_Candy, wlkey));
			break;

		case S_Event_Bingo.SendEventSubType.LINE_REWARD:
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eEvent_Get_Reward));
			break;
		case S_Event_Bingo.SendEventSubType.ALL_REWARD:
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eEvent_Get_Reward));
			// Only the all-clear reward moves the board to a new page.
			newEventInfo.page = GetValueToInt("cp", true);
			break;
		}

		newEventInfo.map = GetValueToInt("bsb", true);
		newEventInfo.reward_map = GetValueToInt("brsb", true);
	}
	
	void Parsing_LuckyBox(S_EventInfo eventInfo)
	{
		S_Event_LuckyBox newEventInfo = (S_Event_LuckyBox)eventInfo;
		var type = (S_Event_LuckyBox.SendEventSubType)GetValueToInt("est", true);
		switch(type)
		{
		case S_Event_LuckyBox.SendEventSubType.BOX_OPEN:
			int itemIndex 		= GetValueToInt("gii", true);  				// 뽑기 아이템 인덱스
			int itemCount 		= GetValueToInt("giq", true);  				// 중복 뽑기 갯수

			ItemInfo itemInfo = ItemTable.GetItemInfo(itemIndex);
			if(itemInfo != null)
			{
				// Scroll items and the ruby use the value form of the count message, and all other
				// items use the plain form.
				bool isCardVal = itemInfo.item_type == (int)IndexType.SCROLL || itemInfo.index == (int)IndexType.RUBY;
				MessageID countID = (MessageID)(isCardVal ? MessageID.eEvent_LuckyBox_Box_Num_Value : MessageID.eEvent_LuckyBox_Box_Num);
				string countStr = MessageManager.GetMessage(countID, itemCount);

				Message = MessageManager.GetMessage(MessageID.eEvent_LuckyBox_Open_Box, itemInfo.GetItemName, countStr);
			}

			// Only curr_point is updated. total_point, which the item states depend on, is left as
			// it is.
			newEventInfo.curr_point = GetValueToInt("eiq", true);  // 이벤트 포인트
			break;
		case S_Event_LuckyBox.SendEventSubType.TOTAL_BOX_REWARD:
			int riw = GetValueToInt("ri", true);  // 교환한 아이템 인덱스
			int rsc = GetValueToInt("rc", true);  // 교환 갯수
			
			// This uses the same 1-based position rule as ChuSeok.
			newEventInfo.itemList[riw - 1].soldOut = 0 < rsc;

			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_LuckyBox_Total_Box_Gift);
			break;
		}
	}

	void Parsing_Christmas(S_EventInfo eventInfo)
	{
		S_Event_Christmas newEventInfo = (S_Event_Christmas)eventInfo;
		var type = (S_Event_Christmas.SendEventSubType)GetValueToInt("est", true);
		switch(type)
		{
		case S_Event_Christmas.SendEventSubType.BOX_OPEN:
			int itemIndex 		= GetValueToInt("gii", true);  				// 뽑기 아이템 인덱스
			int itemCount 		= GetValueToInt("giq", true);  				// 중복 뽑기 갯수
			
			ItemInfo itemInfo = ItemTable.GetItemInfo(itemIndex);
			if(itemInfo != null)
			{
				bool isCardVal = itemInfo.item_type == (int)IndexType.SCROLL || itemInfo.index == (int)IndexType.RUBY;
				MessageID countID = (MessageID)(isCardVal ? MessageID.eEvent_LuckyBox_Box_Num_Value : MessageID.eEvent_LuckyBox_Box_Num);
				string countStr = MessageManager.GetMessage(countID, itemCount);
				
				Message = MessageManager.GetMessage(MessageID.eEvent_Christmas_Open_Box, itemInfo.GetItemName, countStr);
			}

			// The loop runs over every item type from CHRISTMAS_M through CHRISTMAS_L inclusive
			// and calls SetItemCount with -1 for each.
			for(ItemIndexType iit = ItemIndexType.CHRISTMAS_M; iit <= ItemIndexType.CHRISTMAS_L; ++iit)
			{
				MonoSingleton<UserInfo>.Instance.SetItemCount(false, (int)iit, -1);
			}
			break;
		case S_Event_Christmas.SendEventSubType.TOTAL_TEXT_REWARD:
			int riw = GetValueToInt("ri", true);  // 교환한 아이템 필요갯수
			
			// Christmas items have no index, so the reward is matched by its required count. The
			// first item with that price is marked sold out.
			S_Event_Christmas.S_ItemInfo itemBox = newEventInfo.itemList.Find( ( x )=>{ return x.price == riw; } );
			if(itemBox != null)
			{
				itemBox.soldOut = true;
			}

			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_LuckyBox_Total_Box_Gift);
			break;
		}
	}
}
