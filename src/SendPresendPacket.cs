/*
 * Sends a present request with cap, rui, rgno and sii, adding m only when it is non-empty; the
 * reply is checked only for an error code, which shows an error message.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class SendPresendPacket : Packet
{
	public SendPresendPacket(int cap, long rui, int rgno, int sii, string m)
	{
		AddValue("cap", cap);
		AddValue("rui", rui);
		AddValue("rgno", rgno);
		AddValue("sii", sii);
		if(!string.IsNullOrEmpty(m))
			AddString("m", m);
		this.PacketID	= PacketType.Req_Send_Present;
		this.ResID		= PacketType.Res_Send_Present;
	}

	public SendPresendPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt("error");
		if(this.ErrorCode != 0)
			ShowErrorMessage();
	}
}
