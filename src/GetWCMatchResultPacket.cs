/*
 * Fetches the match history for one region and rebuilds WCInfo's history list for that region from
 * the matches array, with one HistoryData per entry in response order. The request sets
 * mIsShowWait. The response constructor takes the region from its caller rather than from the
 * payload.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// 揚閣圜⑨話 瞪瞳 醴擠 醣蹟
/// </summary>
public class GetWCMatchResultPacket : Packet
{
    public GetWCMatchResultPacket(RegionType region)
    {
        AddValue("region", (int)region);

        PacketID = PacketType.Req_Get_WorldConquest_Match_Result;
        ResID = PacketType.Res_Get_WorldConquest_Match_Result;
        mIsShowWait = true;
    }

    public GetWCMatchResultPacket(Packet packet, RegionType region) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            List<S_WorldConquest.HistoryData> history_list = MonoSingleton<UserInfo>.Instance.WCInfo.GetHistoryList(region);
            // The list is emptied before parsing, so a missing or empty matches array leaves that
            // region with no history rather than stale entries.
            history_list.Clear();

            JSONArray history_array = GetJSONArray("matches");
            // Like the other lists, a missing "matches" array is checked for null here.
            if(history_array != null && history_array.Length > 0)
            {
                for (int i = 0; i < history_array.Length; ++i)
                {
                    S_WorldConquest.HistoryData history = new S_WorldConquest.HistoryData();
                    JSONObject data = history_array[i].Obj;

                    history.match_uid = data.GetLong("mu");
                    history.opponent_uid = data.GetLong("oui");
                    history.nick = data.GetString("nick");
                    history.level = data.GetInt("ul");
                    history.leader_index = data.GetInt("lci");

                    history.point = data.GetInt("p");
                    // mr is kept as a raw int here, unlike GetWCOpponentsPacket, which casts its
                    // mr field to ResultType.
                    history.result = data.GetInt("mr");
                    history.pass_time = data.GetInt("ps");
                    history.revenge = data.GetBoolean("ra");

                    history_list.Add(history);
                }
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
