/*
 * Sends a GM reset request with no payload. The reply only reaches the error handler when error is
 * nonzero, and success changes no local state.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GMResetPacket : Packet
{	
	public GMResetPacket()
	{
		PacketID = PacketType.Req_GM_Reset;
		ResID = PacketType.Res_GM_Reset;
	}
	
	public GMResetPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode != 0)
		{
			ShowErrorMessage();
		}
	}
}
