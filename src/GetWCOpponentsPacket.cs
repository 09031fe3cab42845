/*
 * Fetches the opponent choices for a region. On success, status 0 replaces that region's opponent
 * list with at most five entries and may start a refresh timer. Status 1 shows the season-end
 * notice and leaves the list untouched, and any other status does nothing further.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// 揚閣圜⑨話 瑜м 策渡
/// </summary>
public class GetWCOpponentsPacket : Packet
{
    public int Status;

    public GetWCOpponentsPacket(RegionType region)
    {
        AddValue("region", (int)region);

        PacketID = PacketType.Req_Get_WorldConquest_Opponents;
        ResID = PacketType.Res_Get_WorldConquest_Opponents;
    }

    public GetWCOpponentsPacket(Packet packet, RegionType region) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            if (Status == 0)
            {
                List<S_WorldConquest.OpponentData> opponent_list = MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponentList(region);
                opponent_list.Clear();

                JSONArray opponent_array = GetJSONArray("opponents");
                if (opponent_array != null)
                {
                    // Entries past the fifth are ignored; a missing opponents array leaves the
                    // cleared list empty.
                    for (int i = 0; i < opponent_array.Length && i < 5; ++i)
                    {
                        JSONObject data = opponent_array[i].Obj;

                        S_WorldConquest.OpponentData opponent = new S_WorldConquest.OpponentData();
                        opponent.uid = data.GetLong("ui");
                        opponent.rci = data.GetInt("rci");
                        opponent.point = data.GetInt("up");
                        opponent.user_name = data.GetString("nick");
                        opponent.user_level = data.GetInt("level");
                        opponent.result = (S_WorldConquest.ResultType)data.GetInt("mr");
                        opponent_list.Add(opponent);
                    }
                }

                // 策渡 葬蹂衛除 濛嬪 辦擊 寞雖
                float etaRefreshSec = GetValueToInt("eta_refresh") - packet.PauseTime;
                // The remaining time is the server ETA minus PauseTime: 60 minus 65 gives -5 and
                // no timer starts, while 60 minus 20 starts the timer with 40, keyed by the
                // region's int value.
                if (etaRefreshSec > 0)
                {
                    MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.WORLDCONQUEST_REFRESH_OPPONENTE, (int)region, etaRefreshSec);
                }
            }
            else if (Status == 1)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEC_Msg_End_Season);
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
