/*
 * Clears the locally held colosseum notification flag once the server confirms the alarm request.
 * When the response carries a nonzero error code, it shows the server's error message instead.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// 大結錢酎 Н쩆
/// </summary>
public class ConfirmColosseumAlarmPacket : Packet
{
    public ConfirmColosseumAlarmPacket()
    {
        PacketID = PacketType.Req_Confirm_Colosseum_Alarm;
        ResID = PacketType.Res_Confirm_Colosseum_Alarm;
    }

    public ConfirmColosseumAlarmPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            MonoSingleton<UserInfo>.Instance.WCInfo.IsColosseumNotify = false;
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
