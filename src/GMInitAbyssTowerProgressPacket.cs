/*
 * Requests a reset of abyss tower progress. On error 0 it zeroes every ClearIndex entry locally
 * and sets TempValue.FirstEnterAbyssTowerStep to 0; other errors go to the error handler.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GMInitAbyssTowerProgressPacket : Packet
{
	public GMInitAbyssTowerProgressPacket()
	{
		PacketID = PacketType.Req_Admin_Init_Abyss_Tower_Progress;
		ResID = PacketType.Res_Admin_Init_Abyss_Tower_Progress;
	}

	public GMInitAbyssTowerProgressPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			for(int i = 0; i < MonoSingleton<UserInfo>.Instance.ATInfo.ClearIndex.Length; ++ i)
			{
				MonoSingleton<UserInfo>.Instance.ATInfo.ClearIndex[i] = 0;
			}
			
			TempValue.FirstEnterAbyssTowerStep = 0;
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
