/*
 * Reads the current world-conquest season number into the packet, and the current season's end and
 * next season's start values into WCInfo.Status. A nonzero error code leaves season at 0 and shows
 * no message.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// 月萄 嬪Ы渦晦 晦除 薑爾        
/// </summary>
public class GetWorldConquestStatusPacket : Packet
{
    public int season;

    public GetWorldConquestStatusPacket()
    {
        PacketID = PacketType.Req_Get_WorldConquest_Status;
        ResID = PacketType.Res_Get_WorldConquest_Status;
    }

    public GetWorldConquestStatusPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            season = GetValueToInt("season");
            MonoSingleton<UserInfo>.Instance.WCInfo.Status.CurrSeasonEndDate = GetValueToLong("csed");
            MonoSingleton<UserInfo>.Instance.WCInfo.Status.NextSeasonStartDate = GetValueToLong("nssd");
        }
    }
}
