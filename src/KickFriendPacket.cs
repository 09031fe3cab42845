/*
 * Removes a friend by sending their index and gno. On status 0 or 2 it sets Valid and removes fuid
 * from UserInfo.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class KickFriendPacket : Packet
{
	public bool Valid;

	public KickFriendPacket(long frnd_index, int frnd_gno)
	{
		AddValue("frnd_index", frnd_index);
		AddValue("frnd_gno", frnd_gno);

		PacketID = PacketType.Req_Kick_Alliance;
		ResID = PacketType.Res_Kick_Alliance;
	}
	
	public KickFriendPacket(Packet packet, long fuid) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			int status = GetValueToInt("status", true);
			// Both 0 and 2 count as success; status 1 only shows a notice, and other values do
			// nothing.
			if(status == 0 || status == 2)
			{
				Valid = true;
				MonoSingleton<UserInfo>.Instance.RemoveFriend(fuid);
			}
			else if(status == 1)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eDailyFriendDeleteEnd, 2.0f);
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
