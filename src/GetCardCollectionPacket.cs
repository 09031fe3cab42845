/*
 * Fetches card collection state with an empty request and loads the four long arrays under keys
 * ac, mlc, mbllc and mlfr into the matching UserInfo collections.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GetCardCollectionPacket : Packet
{	
	public GetCardCollectionPacket()
	{
		PacketID = PacketType.Req_Get_Card_Collection;
		ResID = PacketType.Res_Get_Card_Collection;
	}
	
	public GetCardCollectionPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		// There is no else branch, so a nonzero error neither updates the collections nor shows a
		// message here.
		if(ErrorCode == 0)
		{
			MonoSingleton<UserInfo>.Instance.Collect_Have.SetData(GetValueToLongArray("ac"));
			MonoSingleton<UserInfo>.Instance.Collect_6StarMaxLevel.SetData(GetValueToLongArray("mlc"));
			MonoSingleton<UserInfo>.Instance.Collect_5BreakLimit.SetData(GetValueToLongArray("mbllc"));
			MonoSingleton<UserInfo>.Instance.Collect_FirstMaxLevel.SetData(GetValueToLongArray("mlfr"));
		}
	}
}
