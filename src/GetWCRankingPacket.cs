/*
 * Fetches the ranking table for a region, replacing WCInfo's ranking list for that region with one
 * RankingData per users entry in response order. It then starts that region's rank refresh timer.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// 揚閣圜⑨話 陴 ∞啃
/// </summary>
public class GetWCRankingPacket : Packet
{
    public GetWCRankingPacket(RegionType region)
    {
        AddValue("region", (int)region);

        PacketID = PacketType.Req_Get_WorldConquest_Ranking;
        ResID = PacketType.Res_Get_WorldConquest_Ranking;
    }

    public GetWCRankingPacket(Packet packet, RegionType region) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            List<S_WorldConquest.RankingData> ranking_list = MonoSingleton<UserInfo>.Instance.WCInfo.GetRankingList(region);
            // Cleared before parsing, so the list holds only this response's users.
            ranking_list.Clear();

            JSONArray users = GetJSONArray("users");
            for (int i = 0; i < users.Length; ++i)
            {
                JSONObject data = users[i].Obj;

                S_WorldConquest.RankingData ranking = new S_WorldConquest.RankingData();

                // r is stored as the rank value itself, not used as the list position, so list
                // order follows the response.
                ranking.ranking = data.GetInt("r");
                ranking.uid = data.GetLong("ui");
                ranking.gno = data.GetInt("gno");
                ranking.nick = data.GetString("nick");
                ranking.leader_index = data.GetInt("lci");
                ranking.level = data.GetInt("ul");
                ranking.win = data.GetInt("win");
                ranking.lose = data.GetInt("lose");
                ranking.point = data.GetInt("p");

                ranking_list.Add(ranking);
            }

            // 揚閣圜⑨話 陴 ぬ霜 辦擊
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.WORLDCONQUEST_REFRESH_RANK, (int)region, 1800);
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
