/*
 * Sets the user's level on the server. On success it sets the local Level to the requested value
 * and TotalExp to that level's acc_exp from PcLevelTable.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GMSetUserLevelPacket : Packet
{
	public GMSetUserLevelPacket(int level)
	{
		AddValue("ul", level);
		
		PacketID = PacketType.Req_Admin_Set_User_Level;
		ResID = PacketType.Res_Admin_Set_User_Level;
	}

	public GMSetUserLevelPacket(Packet packet, int level) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			MonoSingleton<UserInfo>.Instance.Level = level;
			PcLevelInfo info = PcLevelTable.GetLevelInfo(level);
			MonoSingleton<UserInfo>.Instance.TotalExp = info.level_info.acc_exp;
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
