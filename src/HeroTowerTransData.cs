/*
 * Builds the hero tower requests and applies their replies to shared singletons. A start reply
 * with status 0 stores the run's ProgressUID on UserInfo, and the reward request later sends it as
 * "puid". The reward and give-up replies both reset ProgressUID to 0, whether or not they succeed.
 * The start reply also loads card, deck and equipment data into OtherUserInfo and updates the
 * spent item's count and timer. The progress reply refills the per-card hp table in
 * UserInfo.HTInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GetHeroTowerProgressPacket : Packet
{
    public GetHeroTowerProgressPacket()
    {
        PacketID = PacketType.Req_Get_Hero_Tower_Progress;
        ResID = PacketType.Res_Get_Hero_Tower_Progress;
    }
    public GetHeroTowerProgressPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // MyHPList is cleared first, so it holds only the cards listed in this reply, each
            // keyed by its "cu" unique index with its "hp" value.
            MonoSingleton<UserInfo>.Instance.HTInfo.MyHPList.Clear();
            MonoSingleton<UserInfo>.Instance.HTInfo.Day = GetValueToInt("day");
            MonoSingleton<UserInfo>.Instance.HTInfo.Floor = GetValueToInt("floor");
            MonoSingleton<UserInfo>.Instance.HTInfo.InitDate = GetValueToInt("id");

            JSONArray jCards = GetJSONArray("cards");
            for (int i = 0; i < jCards.Length; i++)
            {
                long uid = jCards[i].Obj.GetLong("cu");
                double hp = jCards[i].Obj.GetDouble("hp");
                MonoSingleton<UserInfo>.Instance.HTInfo.MyHPList.Add(uid, hp);
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

public class GiveupHeroTowerPacket : Packet
{
    public GiveupHeroTowerPacket()
    {
        // The give-up flag is set on BattleManager when the request is built, before any reply
        // arrives.
        MonoSingleton<BattleManager>.Instance.IsGiveUp = true;
        PacketID = PacketType.Req_Giveup_Hero_Tower;
        ResID = PacketType.Res_Giveup_Hero_Tower;
    }
    public GiveupHeroTowerPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        // ProgressUID is reset before the error check, so the run id is dropped even when the
        // server reports an error.
        MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
        {
            // On error, dismissing the message sends the player back to the main scene with the
            // hero tower UI chosen to open first. A successful give-up does nothing further here.
            ShowErrorMessage((ok) =>
            {
                TempValue.FirstOpenType = TempValue.OpenUIType.HERO_TOWER;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.HERO_TOWER);
            });
        }
    }
}

public class RequestHeroTowerRewardPacket : Packet
{
    /// <summary>
    /// Stays null unless at least one rewarded item is flagged "rb", so callers must check for
    /// null. Each entry pairs an item index with the quantity gained.
    /// </summary>
    public List<KeyValuePair<int, int>> RandomBoxReward;
    public RequestHeroTowerRewardPacket()
    {
        // Sends the ProgressUID stored by a successful start reply. Once a reward or give-up reply
        // has reset it to 0, this request carries 0.
        AddValue("puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
        PacketID = PacketType.Req_Request_Hero_Tower_Reward;
        ResID = PacketType.Res_Request_Hero_Tower_Reward;
    }
    public RequestHeroTowerRewardPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        // Reset before the error is read, so a failed reward reply also clears the stored run id.
        MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            JSONArray jItems = GetJSONArray("items");
            if (jItems != null)
            {
                for(int i = 0; i < jItems.Length; i++)
                {
                    JSONObject jOBJ = jItems[i].Obj;
                    int idx = jOBJ.GetInt("it");
                    bool rb = jOBJ.GetBoolean("rb");
                    // Only entries whose "it" equals RewardType.ITEM are applied. Entries of any
                    // other type are read and then skipped.
                    if(idx == (int)RewardType.ITEM)
                    {
                        Parsing_GetItem(jOBJ, rb, packet.PauseTime);
                    }
                }
            }
        }
        else
        {
            ShowErrorMessage((ok) =>
            {
                TempValue.FirstOpenType = TempValue.OpenUIType.HERO_TOWER;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.HERO_TOWER);
            });
        }
    }
    /// <summary>
    /// Applies one rewarded item. "tiq" is the new absolute count written to UserInfo, while "giq"
    /// is the amount gained, used for the random-box list, the TopUI change and analytics.
    /// </summary>
    void Parsing_GetItem(JSONObject jObj, bool rb, long pauseTime)
    {
        int item_index = jObj.GetInt("gii");
        int item_quantity = jObj.GetInt("giq");
        int total_item_quantity = jObj.GetInt("tiq");

        if (rb)
        {
            if (RandomBoxReward == null)
                RandomBoxReward = new List<KeyValuePair<int, int>>();

            RandomBoxReward.Add(new KeyValuePair<int, int>(item_index, item_quantity));
        }

        MonoSingleton<UserInfo>.Instance.SetItemCount(true, item_index, total_item_quantity);

        if (MonoSingleton<UserInfo>.Instance.IsStamina(item_index))
        {
            // "eta_i" is read from the top level of the reply, not from this item's entry, so
            // every stamina item in one reply gets the same timer start.
            int startTime = GetValueToInt("eta_i", false);
            // The paused time is subtracted from the server value. For example, an eta_i of 300
            // and a pauseTime of 20 start the timer at 280.
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, item_index, startTime - pauseTime);
        }

        TopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
        // TopUI is looked up without the true flag and only updated when it exists and is open, so
        // a closed TopUI does not show this change.
        if (ui != null && ui.IsOpen)
            ui.ValueChange((ItemIndexType)item_index, item_quantity);

        // Only diamond rewards are reported to analytics, with the quantity gained as the value.
        if(item_index == (int)ItemIndexType.DIAMOND)
            GameAnalytics.traceEvent("다이아몬드 획득", "영웅의탑", "클리어 보상", "", item_quantity);
    }
}

public class StartHeroTowerPacket : Packet
{
    public int Status;

    /// <summary>
    /// Only the first five entries of cards are sent, so the array must hold at least five. Day and
    /// floor are widened to long for AddValue.
    /// </summary>
    public StartHeroTowerPacket(int day, int floor, long[] cards)
    {
        AddValue("day", (long)day);
        AddValue("floor", (long)floor);

        JSONArray jCards = new JSONArray();

        for (int i = 0; i < 5; i++)
        {
            jCards.Add(cards[i]);
        }
        AddArray("cards", jCards);

        PacketID = PacketType.Req_Start_Hero_Tower;
        ResID = PacketType.Res_Start_Hero_Tower;
    }
    /// <summary>
    /// The floor argument is not read from the reply; it is passed in by the caller and used only
    /// as the analytics label when entry succeeds.
    /// </summary>
    public StartHeroTowerPacket(Packet packet, int floor) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            // Status 0 enters the tower, 1 shows a not-enough-key notice for 2 seconds, and 2
            // refreshes HeroTowerUI if it exists. Any other status does nothing.
            switch (Status)
            {
                case 0:
                    GameAnalytics.traceEvent("입장", "영웅의탑", floor.ToString(), "", 1);

                    // The card list and base deck are cleared before ParsingCard adds to them, so
                    // cards from an earlier run do not build up.
                    MonoSingleton<OtherUserInfo>.Instance.CardList.Clear();
                    MonoSingleton<OtherUserInfo>.Instance.BaseDeck.Clear();

                    ParsingGoolds(packet.PauseTime);
                    ParsingCard();
                    ParsingEquip();

                    // Stored last. RequestHeroTowerRewardPacket sends this value as "puid" when
                    // the run ends.
                    MonoSingleton<UserInfo>.Instance.ProgressUID = GetValueToLong("puid");

                    break;
                case 1:
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Key, 2f);
                    break;
                case 2:
                    HeroTowerUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroTowerUI, false) as HeroTowerUI;
                    if(ui != null)
                        ui.Refresh();
                    break;
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
    /// <summary>
    /// Applies the item spent to enter. "tiq" sets the absolute count, and "uiq" is shown in TopUI
    /// as a negative change, so a uiq of 1 appears as -1. Unlike the reward path, the stamina timer
    /// here is started without an IsStamina check.
    /// </summary>
    void ParsingGoolds(long pauseTime)
    {
        int items_index = GetValueToInt("uii");
        int items_quantity = GetValueToInt("uiq");
        int total_quantity = GetValueToInt("tiq");

        MonoSingleton<UserInfo>.Instance.SetItemCount(true, items_index, total_quantity);

        int startTime = GetValueToInt("eta_i");
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, items_index, startTime - pauseTime);

        // Here TopUI is requested with the true flag, and the result is used without a null check.
        var ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
        ui.ValueChange((ItemIndexType)items_index, -items_quantity);
    }
    void ParsingCard()
    {
        JSONArray cardList = GetJSONArray("cards");
        if (cardList != null)
        {
            for (int i = 0; i < cardList.Length; i++)
            {
                JSONObject jOBJ = cardList[i].Obj;
                UserCardInfo card = new UserCardInfo();

                card.UniqueIndex = jOBJ.GetLong("cu");
                card.SetCardIndex = jOBJ.GetInt("ci");
                card.InitLevel(jOBJ.GetInt("cl"));
                card.BreakLimitCount = jOBJ.GetInt("bll");
                // Skill indexes come from the card definition returned by GetCardInfo, read after
                // the card index and level are set. Only the three skill levels come from the
                // reply.
                for (int j = 0; j < 3; j++)
                {
                    card.SkillIndex[j] = card.GetCardInfo.skill_data[j].skill_index;
                }
                card.SkillLevel[0] = jOBJ.GetInt("sl1");
                card.SkillLevel[1] = jOBJ.GetInt("sl2");
                card.SkillLevel[2] = jOBJ.GetInt("sl3");

                MonoSingleton<OtherUserInfo>.Instance.AddCard(card);
                // Each card is added to both the card collection and the base deck by its unique
                // index, so the deck lists the cards in reply order.
                MonoSingleton<OtherUserInfo>.Instance.BaseDeck.Add(card.UniqueIndex);
            }
        }
    }
    void ParsingEquip()
    {
        JSONArray newList = GetJSONArray("equipments");
        for (int i = 0; i < newList.Length; i++)
        {
            JSONObject jOBJ = newList[i].Obj;
            S_EquipInfo newEquip = new S_EquipInfo();

            // Each equipment entry is built with the OTHERUSER type and added to OtherUserInfo.
            // The equipment list is not cleared here.
            newEquip.CreateEquip(jOBJ, (int)S_EquipInfo.EqiupType.OTHERUSER);
            MonoSingleton<OtherUserInfo>.Instance.AddEquip(newEquip);
        }
    }
}
