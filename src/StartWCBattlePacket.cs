using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Starts a world conquest battle against the opponent at pos (or the match to revenge).
/// </summary>
public class StartWCBattlePacket : Packet
{
    public int Status;

    public StartWCBattlePacket(RegionType region, int pos, long match_uid, List<long> deck)
    {
        AddValue("region", (int)region);
        AddValue("pos", pos);
        AddValue("mui", match_uid);

        JSONArray cards = new JSONArray();
        for (int i = 0; i < deck.Count; ++i)
            cards.Add(deck[i]);
        AddArray("cards", cards);

        PacketID = PacketType.Req_Start_WorldConquest_Battle;
        ResID = PacketType.Res_Start_WorldConquest_Battle;
    }

    /// <summary>
    /// Status 0 starts the battle with the reply's progress id and swords; status 1 shows the season-ended notice.
    /// </summary>
    public StartWCBattlePacket(Packet packet, RegionType region) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            if (Status == 0)
            {
                MonoSingleton<UserInfo>.Instance.ProgressUID = GetValueToLong("puid");
                // The sword the start spent, and its refill timer, as a dungeon's start sets the keys.
                MonoSingleton<UserInfo>.Instance.Sword = GetValueToInt("total_kp");
                MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007, GetValueToInt("eta_kp") - packet.PauseTime);
                ParsingCard();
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

    /// <summary> The opponent's defend deck, a card a slot (index 0 where empty), as the battle's enemies. </summary>
    private void ParsingCard()
    {
        MonoSingleton<OtherUserInfo>.Instance.CardList.Clear();
        MonoSingleton<OtherUserInfo>.Instance.BaseDeck.Clear();
        JSONArray cards = GetJSONArray("cards");
        for (int i = 0; cards != null && i < cards.Length; ++i)
        {
            JSONObject data = cards[i].Obj;
            if (data.GetInt("ci") == 0)
                continue;
            UserCardInfo card = new UserCardInfo();
            card.CreateNewCard(data.GetLong("cu"), data.GetInt("ci"));
            card.InitLevel(data.GetInt("cl"));
            card.BreakLimitCount = data.GetInt("bll");
            MonoSingleton<OtherUserInfo>.Instance.AddCard(card);
            MonoSingleton<OtherUserInfo>.Instance.BaseDeck.Add(card.UniqueIndex);
        }
    }
}
