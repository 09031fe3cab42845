/*
 * Requests the alliance list for a given status and applies the reply in one of three ways chosen
 * by type. Type 0 rebuilds UserInfo's friend list and like-point timers, type 1 merges indices
 * into the pending request list, and type 2 fills this packet's own FriendList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GetFriendListPacket : Packet
{
	public List<S_FriendInfo> FriendList { get; private set; }

	public GetFriendListPacket(int status)
	{
		AddValue("status", status);

		PacketID = PacketType.Req_Get_Alliance_List;
		ResID = PacketType.Res_Get_Alliance_List;
	}
	
	public GetFriendListPacket(Packet packet, int type, bool isLoading = false) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			if(type == 0) //FriendList
			{
				// Clears the stored friends and removes the FRIEND_LIKE_POINT timer before the
				// loop re-adds entries.
				MonoSingleton<UserInfo>.Instance.FriendList.Clear();
				MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.FRIEND_LIKE_POINT);
			}
			else if(type == 2) //FriendList
			{
				FriendList = new List<S_FriendInfo>();
			}

			JSONArray list = GetJSONArray("alliances", true);
			if(list != null)
			{
				for(int i = 0; i < list.Length; ++i)
				{
					JSONObject obj = list[i].Obj;
					if(type == 1)
					{
						long userIndex = obj.GetLong("frnd_index", true);
						// The Contains check keeps RequestFriendList free of duplicates, and type
						// 1 builds no S_FriendInfo.
						if(MonoSingleton<UserInfo>.Instance.RequestFriendList.Contains(userIndex) == false)
						{
							MonoSingleton<UserInfo>.Instance.RequestFriendList.Add(userIndex);
						}
						continue;
					}

					S_FriendInfo sInfo = new S_FriendInfo();

					sInfo.iUserIndex = obj.GetLong("frnd_index", true);
					sInfo.nickName = obj.GetString("frnd_nick", true);
					sInfo.iLevel = obj.GetInt("frnd_level", true);
					sInfo.iGameDB = obj.GetInt("frnd_gno", true);
					sInfo.iFriendly = obj.GetInt("ally_point", true);
					sInfo.iLeaderCardIndex = obj.GetInt("leader", true);
					// Minutes become seconds and PauseTime is added: 5 minutes with a PauseTime of
					// 30 gives 330, so dtLastLogin is 330 seconds before Utility.GetTime().
					int last_log_time = obj.GetInt("last_act_minute", true)*60 + (int)packet.PauseTime;
					sInfo.dtLastLogin = Utility.GetTime().AddSeconds(last_log_time * -1);

					if(type == 0)
					{
						// PauseTime is subtracted here instead: 10 minutes with a PauseTime of 30
						// gives 570 seconds. A result of zero or less starts no timer.
						int lap_second = obj.GetInt("like_remain_minute", true)*60 - (int)packet.PauseTime;
						if(lap_second > 0)
						{
							MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.FRIEND_LIKE_POINT, sInfo.iUserIndex, lap_second);
						}
						MonoSingleton<UserInfo>.Instance.AddFriend(sInfo);
					}
					else
					{
						FriendList.Add(sInfo);
					}
				}
			}
		}
		else
		{
			// While loading, the error handler gets GameManager.ResetApp as its callback;
			// otherwise it gets none.
			if(isLoading)
			{
				ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
			}
			else
			{
				ShowErrorMessage();	
			}
		}
	}
}
