/*
 * Looks up a user by nickname. On status 0 it fills SearchUser from the reply, and on status 1 it
 * shows a not-found notice.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class UserSearchPacket : Packet
{
	public S_SearchFriendInfo SearchUser { get; private set; }
	public int Status;
	
	public UserSearchPacket(string user_nick)
	{
		AddValue("user_nick", user_nick);
		
		PacketID = PacketType.Req_Search_User;
		ResID = PacketType.Res_Search_User;
	}
	
	public UserSearchPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			Status = GetValueToInt("status", true);
			if(Status == 0)
			{
				long user_index = GetValueToLong("frnd_index", true);
				// A match on the player's own index returns early, leaving SearchUser null even
				// though Status is 0, so callers must check SearchUser as well.
				if(user_index == MonoSingleton<UserInfo>.Instance.UserIndex)
				{
					return;
				}

				SearchUser = new S_SearchFriendInfo();
				SearchUser.iUserIndex = user_index;
				SearchUser.iGameDB = GetValueToInt("frnd_gno", true);
				SearchUser.nickName = GetValueToString("frnd_nick", true);
				SearchUser.iLevel = GetValueToInt("frnd_level", true);
				SearchUser.iLeader = GetValueToInt("leader_card_index", true);
			}
			else if(Status == 1)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotFoundNickName, 2.0f);
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
