/*
 * Requests recommended users with an empty payload and builds FriendList from the users array.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GetRecommendPacket : Packet
{
	public List<S_SearchFriendInfo> FriendList { get; private set; }
	
	public GetRecommendPacket()
	{
		PacketID = PacketType.Req_Get_Recommend_User;
		ResID = PacketType.Res_Get_Recommend_User;
	}
	
	public GetRecommendPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			JSONArray list = GetJSONArray("users", true);
			FriendList = new List<S_SearchFriendInfo>();

			// A user whose frnd_index equals UserInfo.UserIndex is left out, so FriendList may be
			// shorter than the array. Note that gno is read from key gno, not frnd_gno.
			for(int i = 0; i < list.Length; ++i)
			{
				JSONObject obj = list[i].Obj;
				long user_index =  obj.GetLong("frnd_index", true);
				if(user_index == MonoSingleton<UserInfo>.Instance.UserIndex)
				{
					continue;
				}

				S_SearchFriendInfo sInfo = new S_SearchFriendInfo();

				sInfo.iUserIndex = user_index;
				sInfo.iGameDB = obj.GetInt("gno", true);
				sInfo.nickName = obj.GetString("frnd_nick", true);
				sInfo.iLeader = obj.GetInt("leader", true);
				sInfo.iLevel = obj.GetInt("frnd_level", true);

				FriendList.Add(sInfo);
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
