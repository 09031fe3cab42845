/*
 * Asks the server to grant experience and, on error 0, adds the caller's add_exp to the local
 * TotalExp without reading any total from the reply.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GMAddUserExpPacket : Packet
{
	public GMAddUserExpPacket(int add_exp)
	{
		AddValue("add_exp", add_exp);

		PacketID = PacketType.Req_Admin_Add_User_Exp;
		ResID = PacketType.Res_Admin_Add_User_Exp;
	}

	public GMAddUserExpPacket(Packet packet, int add_exp) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			MonoSingleton<UserInfo>.Instance.TotalExp += add_exp;
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
