/*
 * Asks the server for the reward of a cleared special campaign run and applies the reply to shared
 * game state. The request carries the progress id stored when the run started. The response
 * constructor clears that id, then fills the adventure manager's event list and user info in a
 * fixed order: boss reward, base stats, deck, reward cards, equipment, mileage, list-wide rewards
 * and finally the campaign's clear count. The reward-card and equipment steps write into event
 * list entries by position, so that list must already hold the run's events from the start reply.
 */
using System;
using Boomlagoon.JSON;

public class RequestSpecialCampaignRewardPacket : Packet
{
    public RequestSpecialCampaignRewardPacket()
    {
        AddValue("puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
        PacketID = PacketType.Req_Request_Special_Campaign_Reward;
        ResID = PacketType.Res_Request_Special_Campaign_Reward;
    }

    public RequestSpecialCampaignRewardPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        // Cleared before the error check, so a failed reply also drops the progress id.
        MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // Runs first so the boss event is appended at the end of the list and is included when
            // Update_Reward walks it; the card and equipment steps index from position 0, so the
            // appended entry does not shift them.
            Add_BossReward();
            Parsing_BaseInfo(packet.PauseTime);
            Parsing_MyCard();
            Parsing_Reward_Card();
            Parsing_Reward_Equip();
            Parsing_Mileage();
            // The pause time is subtracted from buff durations here, as it is from the stamina
            // timers in Parsing_BaseInfo.
            Update_Reward(packet.PauseTime);
            Update_SpecialCampaign();
        }
        else
        {
            // The message callback sets the adventure scene's persistence to Instance and changes
            // to the main scene with campaign loading.
            ShowErrorMessage(delegate
            {
                AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
            });
        }
    }

    private void Parsing_BaseInfo(long pauseTime)
    {
        var userLevel = GetValueToInt("level");
        // Compared before the level is overwritten on the next line; reversing the two lines would
        // always give false.
        IsLevelUp = (MonoSingleton<UserInfo>.Instance.Level < userLevel);
        MonoSingleton<UserInfo>.Instance.Level = userLevel;
        MonoSingleton<UserInfo>.Instance.Gold = GetValueToInt("total_gold");
        MonoSingleton<UserInfo>.Instance.TotalExp = GetValueToInt("total_exp");
        var energy = GetValueToInt("total_cp");
        var key = GetValueToInt("total_bp");
        var sword = GetValueToInt("total_kp");
        MonoSingleton<UserInfo>.Instance.Energy = energy;
        MonoSingleton<UserInfo>.Instance.Key = key;
        MonoSingleton<UserInfo>.Instance.Sword = sword;
        var energyTime = GetValueToInt("eta_cp");
        var keyTime = GetValueToInt("eta_bp");
        var swordTime = GetValueToInt("eta_kp");
        // Each timer starts at the server's remaining time minus the pause time, e.g. an eta of
        // 300 with a pause of 20 starts at 280.
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005L, (long)energyTime - pauseTime, null);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006L, (long)keyTime - pauseTime, null);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007L, (long)swordTime - pauseTime, null);
        // Counted once per successful reward reply, whatever the reward contents.
        MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CAMPAIGN_CLEAR, 1);
        MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_DDT_SPECIALIST, 1);
        MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_CLEAR_SPECIAL_ADVENTURE, 1);
        if (IsLevelUp)
        {
            // The level-up effect plays only when the top UI exists and is already open.
            var TopUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
            if (TopUI != null && TopUI.IsOpen)
                TopUI.LevelUp();
        }
    }

    private void Parsing_MyCard()
    {
        var added = false;
        // Entry i marks whether the card at deck position i levelled up; there are five entries,
        // and any position without a deck entry stays false.
        IsCardLevelUp = new bool[5];
        var deckArray = GetJSONArray("deck");
        if (deckArray != null)
        {
            for (var i = 0; i < deckArray.Length; i++)
            {
                IsCardLevelUp[i] = false;
                var jSONObject = deckArray[i].Obj;
                var userCardIndex = jSONObject.GetLong("cu");
                var userCardLevel = jSONObject.GetInt("cl");
                var userCardExp = jSONObject.GetInt("ce");
                // Cards not found in user info are skipped and keep false.
                var userCard = MonoSingleton<UserInfo>.Instance.GetCard(userCardIndex, false);
                if (userCard != null)
                {
                    userCard.AccumExp = userCardExp;
                    // Experience is set first; a true result from RefreshLevel is counted as a
                    // level-up.
                    if (userCard.RefreshLevel(userCardLevel))
                    {
                        added = true;
                        IsCardLevelUp[i] = true;
                    }
                }
            }
            // The hero check runs once after the loop, only if at least one card counted as
            // levelled up.
            if (added)
                MonoSingleton<AchManager>.Instance.Check_HaveHero(false);
        }
    }

    private void Parsing_Reward_Card()
    {
        var cardArray = GetJSONArray("cards");
        if (cardArray != null)
        {
            for (var i = 0; i < cardArray.Length; i++)
            {
                var jSONObject = cardArray[i].Obj;
                var userCardIndex = jSONObject.GetLong("cui");
                var cardIndex = jSONObject.GetInt("ci");
                // The card is built for every entry, but it joins the inventory only when its user
                // id is positive; the event entry is updated either way.
                var newCard = new UserCardInfo();
                newCard.CreateNewCard(userCardIndex, cardIndex);
                if (userCardIndex > 0L)
                    MonoSingleton<UserInfo>.Instance.AddCard(newCard, false, true);
                // Reward card i overwrites the value of event list entry i, so this relies on the
                // cards array lining up with the first entries of the list.
                MonoSingleton<AdventureManager>.Instance.GetEventList[i].eventValue = cardIndex;
            }
        }
    }

    private void Parsing_Reward_Equip()
    {
        var equipArray = GetJSONArray("equipments");
        if (equipArray != null)
        {
            for (var i = 0; i < equipArray.Length; i++)
            {
                var jSONObject = equipArray[i].Obj;
                var equipInfo = new S_EquipInfo();
                // Same pattern as reward cards: every entry updates event list entry i, and only a
                // positive uid adds the equipment to user info.
                equipInfo.CreateEquip(jSONObject, 1);
                if (equipInfo.uid > 0L)
                    MonoSingleton<UserInfo>.Instance.AddEquip(equipInfo, true);
                MonoSingleton<AdventureManager>.Instance.GetEventList[i].sEquip = equipInfo;
            }
        }
    }

    private void Parsing_Mileage()
    {
        // Mileage data is optional; without get_mil the three public mileage fields stay 0 and
        // total mileage is left unchanged.
        if (ContainsKey("get_mil"))
        {
            GetMileage = GetValueToInt("get_mil");
            TodayFreeMileage = GetValueToInt("today_free_mil");
            TodayFreeMaxMileage = GetValueToInt("today_free_max_mil");
            MonoSingleton<UserInfo>.Instance.Mileage = GetValueToInt("total_mil");
        }
    }

    /// <summary>
    /// Turns the item recorded in the adventure manager into a boss event: type 1 becomes a card, 2
    /// equipment, 3 gacha, each copying index and count. Any other type appends nothing.
    /// </summary>
    private void Add_BossReward()
    {
        var eventData = new EventData();
        eventData.isBoss = true;
        if (MonoSingleton<AdventureManager>.Instance.GetItemType == 1)
        {
            eventData.eventType = Adventure_EventType.eCard;
            eventData.eventValue = MonoSingleton<AdventureManager>.Instance.GetItemIndex;
            eventData.getCount = MonoSingleton<AdventureManager>.Instance.GetItemCount;
            MonoSingleton<AdventureManager>.Instance.GetEventList.Add(eventData);
            return;
        }
        if (MonoSingleton<AdventureManager>.Instance.GetItemType == 2)
        {
            eventData.eventType = Adventure_EventType.eEquip;
            eventData.eventValue = MonoSingleton<AdventureManager>.Instance.GetItemIndex;
            eventData.getCount = MonoSingleton<AdventureManager>.Instance.GetItemCount;
            MonoSingleton<AdventureManager>.Instance.GetEventList.Add(eventData);
            return;
        }
        if (MonoSingleton<AdventureManager>.Instance.GetItemType == 3)
        {
            eventData.eventType = Adventure_EventType.eGacha;
            eventData.eventValue = MonoSingleton<AdventureManager>.Instance.GetItemIndex;
            eventData.getCount = MonoSingleton<AdventureManager>.Instance.GetItemCount;
            MonoSingleton<AdventureManager>.Instance.GetEventList.Add(eventData);
            // Only the gacha case also updates the item count here; Update_Reward leaves card,
            // equipment and gacha events to other steps.
            MonoSingleton<UserInfo>.Instance.SetItemCount(false, eventData.eventValue, eventData.getCount);
        }
    }

    /// <summary>
    /// Walks the whole event list, boss entry included, and applies buffs, stones, gold and
    /// experience; every other event type falls to the default and is ignored.
    /// </summary>
    private void Update_Reward(long pauseTime)
    {
        for (int i = 0; i < MonoSingleton<AdventureManager>.Instance.GetEventList.Count; i++)
        {
            var eventData = MonoSingleton<AdventureManager>.Instance.GetEventList[i];
            switch (eventData.eventType)
            {
                case Adventure_EventType.eSpecial_Buff:
                    var campaignBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(eventData.eventValue);
                    var campaignBuff = new S_CampaignBuff();
                    campaignBuff.buff_index = campaignBuffInfo.index;
                    // Remaining time is the table duration minus the pause, e.g. 600 - 20 = 580.
                    campaignBuff.remainingTime = campaignBuffInfo.duration_time - (int)pauseTime;
                    MonoSingleton<UserInfo>.Instance.AddCampaignBuff(campaignBuffInfo, campaignBuff);
                    MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_GET_BUFF, 1);
                    MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_GET_BUFF, 1);
                    break;
                case Adventure_EventType.eSpecial_BlueStone:
                case Adventure_EventType.eSpecial_WhiteStone:
                case Adventure_EventType.eSpecial_RedStone:
                case Adventure_EventType.eSpecial_BlackStone:
                    MonoSingleton<UserInfo>.Instance.SetItemCount(false, eventData.eventValue, eventData.getCount);
                    break;
                case Adventure_EventType.eSpecial_Gold_x1:
                case Adventure_EventType.eSpecial_Gold_x2:
                case Adventure_EventType.eSpecial_Gold_x3:
                case Adventure_EventType.eSpecial_Gold_x5:
                    // Gold and experience are summed into the adventure manager's run totals, not
                    // user info; only getCount is added, with no multiplier applied here.
                    MonoSingleton<AdventureManager>.Instance.TotalGold += eventData.getCount;
                    break;
                case Adventure_EventType.eSpecial_XP_x1:
                case Adventure_EventType.eSpecial_XP_x2:
                case Adventure_EventType.eSpecial_XP_x3:
                case Adventure_EventType.eSpecial_XP_x5:
                    MonoSingleton<AdventureManager>.Instance.TotalExp += eventData.getCount;
                    break;
                default:
                    break;
            }
        }
    }

    private void Update_SpecialCampaign()
    {
        // Matches the user's special adventure by the index of the campaign held by the adventure
        // manager; no match means nothing changes.
        var specialAdventure = MonoSingleton<UserInfo>.Instance.SpecialAdventureList.Find((S_SpecialAdventure x) => x.Index == MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.index);
        if (specialAdventure != null)
        {
            specialAdventure.ClearCount++;
            // Once clears reach the entry limit the campaign is removed along with its timer, e.g.
            // with a limit of 3 the third clear removes it.
            if (specialAdventure.ClearCount >= specialAdventure.GetSpecialInfo.limit_enter_count)
            {
                MonoSingleton<UserInfo>.Instance.SpecialAdventureList.Remove(specialAdventure);
                MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.SPECIAL_CAMPAIGN, specialAdventure.Index);
            }
        }
    }

    /// <summary>
    /// Set by Parsing_BaseInfo when the new level is higher than the stored one.
    /// </summary>
    public bool IsLevelUp;
    public bool[] IsCardLevelUp;
    public int GetMileage;
    public int TodayFreeMileage;
    public int TodayFreeMaxMileage;
}
