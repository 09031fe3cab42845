/*
 * Refreshes a region's ranking figures. On success the global honor total is always written, while
 * point, grade, win and lose are written only if WCInfo has an entry for the given region.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// 揚閣圜⑨話 憮溼 薑爾 蹂羶
/// </summary>
public class GetWCPointPacket : Packet
{
    public GetWCPointPacket(RegionType region)
    {
        AddValue("region", (int)region);

        PacketID = PacketType.Req_Get_WorldConquest_Point;
        ResID = PacketType.Res_Get_WorldConquest_Point;
    }

    public GetWCPointPacket(Packet packet, RegionType region) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            MonoSingleton<UserInfo>.Instance.Honor = GetValueToInt("honor");

            // The region comes from the caller, not from the response payload.
            S_WorldConquest.WorldConquestData info = MonoSingleton<UserInfo>.Instance.WCInfo.GetData(region);
            if (info != null)
            {
                info.Point = GetValueToInt("point");
                info.grade = GetValueToInt("grade");
                info.win = GetValueToInt("win");
                info.lose = GetValueToInt("lose");
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
