/*
 * Requests the defence deck of a given user in a region. On success it copies each entry of the
 * response's cards array into four parallel public arrays of equal length. When the response has
 * no cards array, the arrays stay null. On error, isLoading decides whether closing the message
 * resets the app.
 */
using UnityEngine;

using Boomlagoon.JSON;

/// <summary>
/// 몽써기 졍깊
/// </summary>
public class GetWCDefendDeckPacket : Packet
{
    public int RepresentativeCardIndex;
    public int[] CardIndex;
    public long[] CardUID;
    public int[] CardLevel;
    public int[] BreakLimitLevel;

    public GetWCDefendDeckPacket(RegionType region, long user_index)
    {
        AddValue("region", (int)region);
        AddValue("user_index", user_index);

        PacketID = PacketType.Req_Get_WorldConquest_Defend_Deck;
        ResID = PacketType.Res_Get_WorldConquest_Defend_Deck;
    }

    public GetWCDefendDeckPacket(Packet packet, bool isLoading = false) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            JSONArray cards = GetJSONArray("cards");
            if (cards != null)
            {
                // All four arrays share one index, so CardIndex[i], CardUID[i], CardLevel[i] and
                // BreakLimitLevel[i] describe the same card.
                CardIndex = new int[cards.Length];
                CardUID = new long[cards.Length];
                CardLevel = new int[cards.Length];
                BreakLimitLevel = new int[cards.Length];
                for (int i = 0; i < cards.Length; ++i)
                {
                    JSONObject data = cards[i].Obj;
                    CardIndex[i] = data.GetInt("ci", false);
                    CardUID[i] = data.GetLong("cu");
                    CardLevel[i] = data.GetInt("cl");
                    BreakLimitLevel[i] = data.GetInt("bll");
                }
            }
        }
        else
        {
            if (isLoading)
                ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
            else
                ShowErrorMessage();
        }
    }
}
