/*
 * Fetches the list of running user events. It rebuilds UserInfo.EventList from the reply and
 * starts one USER_EVENT timer for each event, keyed by the event type. During loading, an error
 * reports through a callback that resets the app.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GetUserEventListPacket : Packet 
{
		//
	// 전송
	//
	public GetUserEventListPacket()
	{
		PacketID = PacketType.Req_Get_User_Event_List;
		ResID = PacketType.Res_Get_User_Event_List;
	}
	
	//
	// 수신
	//
	public GetUserEventListPacket(Packet packet, bool isLoading = false)
	: base(packet.DataByte, packet.PacketID, false)
	{
		// 에러 체크
		ErrorCode = GetValueToInt("error", true);
		
		if (ErrorCode == 0)
		{
			// The list is cleared before parsing, so events missing from the reply disappear. A
			// null "etl" array leaves the list empty.
			MonoSingleton<UserInfo>.Instance.EventList.Clear();
			
			JSONArray jsonArray = GetJSONArray("etl", true);

			if(jsonArray != null)
			{
				for(int i=0; i<jsonArray.Length; ++i)
				{
					JSONObject jsonObject = jsonArray[i].Obj;
					
					S_EventListInfo eventInfo = new S_EventListInfo();
					
					int type = jsonObject.GetInt("et", true);
					eventInfo.type = (S_EventListInfo.EventType)type;
					
					int time = jsonObject.GetInt("eta", true);
					// Time spent paused has already elapsed, so it is taken off the remaining time
					// "eta".
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.USER_EVENT, type, time - packet.PauseTime);
					
					MonoSingleton<UserInfo>.Instance.EventList.Add(eventInfo.type, eventInfo);
				}
			}
		}
		else
		{
			if(isLoading)
			{
				// While loading, the error message is given GameManager.ResetApp as its callback.
				// Other errors pass null.
				ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
			}
			else
			{
				ShowErrorMessage(null);
			}
		}
	}
}
