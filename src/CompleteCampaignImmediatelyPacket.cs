/*
 * Requests instant completion of a campaign and applies the reply: totals and timers, card
 * progress, per-run drops and mileage. On success the constructor parses in a fixed order (goods,
 * cards, drops, mileage). It then stores the gold-doubling flag and reports count clears to the
 * daily campaign achievement. Drops are grouped in ResultData by the run number "t" each drop
 * carries, so the caller can show results run by run. GetGold, GetExp, IsLevelUp and the mileage
 * fields are also public for the caller. On error only the error message is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// One drop entry, where item_type decides which of index, get_count and sEquip are filled.
/// </summary>
public class S_ImmediatelyCompleteResult
{
    public int item_type;
    public int index;
    public int get_count;
    public S_EquipInfo sEquip;
}

public class CompleteCampaignImmediatelyPacket : Packet
{
    /// <summary>
    /// Keyed by each drop's "t" value, with that run's drops kept in reply order.
    /// </summary>
    public Dictionary<int, List<S_ImmediatelyCompleteResult>> ResultData;
    public int GetGold;
    public int GetExp;
    public bool IsLevelUp;
    public int GetMileage;
    public int TodayFreeMileage;
    public int TodayFreeMaxMileage;

    public CompleteCampaignImmediatelyPacket(int ci, int d, int t)
    {
        AddValue("ci", ci);
        AddValue("d", d);
        AddValue("t", t);
        PacketID = PacketType.Req_Complete_Campaign_Immediately;
        ResID = PacketType.Res_Complete_Campaign_Immediately;
    }

    /// <summary>
    /// count is passed unchanged to the daily campaign clear achievement.
    /// </summary>
    public CompleteCampaignImmediatelyPacket(Packet packet, int count, int use_cp)
        : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // ResultData is created before Parsing_GetItem adds to it, and it stays null on an
            // error reply.
            ResultData = new Dictionary<int, List<S_ImmediatelyCompleteResult>>();
            Parsing_Goods(packet.PauseTime);
            Parsing_MyCard();
            Parsing_GetItem(packet.PauseTime);
            Parsing_Mileage();

            // "gd" defaults to false when the reply leaves it out.
            TempValue.IsGold_x2 = GetValueToBool("gd", false);

            MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_CAMPAIGN_CLEAR, count);
        }
        else
        {
            ShowErrorMessage();
        }
    }

    void Parsing_Goods(long pauseTime)
    {
        // "ts" is stored as the new instant-completion count.
        MonoSingleton<UserInfo>.Instance.CampaignImmediatelyCount = GetValueToInt("ts");
        GetExp = GetValueToInt("get_exp");
        GetGold = GetValueToInt("get_gold");

        int level = GetValueToInt("user_level");
        // The level is compared before it is overwritten. Unlike the campaign step replies, exp is
        // added to TotalExp here instead of being replaced by a server total.
        IsLevelUp = MonoSingleton<UserInfo>.Instance.Level < level;
        MonoSingleton<UserInfo>.Instance.TotalExp += GetExp;
        MonoSingleton<UserInfo>.Instance.Level = level;
        int stamina = GetValueToInt("total_cp");
        int key = GetValueToInt("total_bp");
        int sword = GetValueToInt("total_kp");

        // Deltas are taken before the stored values are overwritten so TopUI can show the change,
        // e.g. stored Energy 50 and total_cp 44 give stamina_Value -6.
        int stamina_Value = stamina - MonoSingleton<UserInfo>.Instance.Energy;
        int key_Value = key - MonoSingleton<UserInfo>.Instance.Key;
        int sword_Value = sword - MonoSingleton<UserInfo>.Instance.Sword;

        MonoSingleton<UserInfo>.Instance.Energy = stamina;
        MonoSingleton<UserInfo>.Instance.Key = key;
        MonoSingleton<UserInfo>.Instance.Sword = sword;
        MonoSingleton<UserInfo>.Instance.Gold = GetValueToInt("total_gold");
        int cp = GetValueToInt("eta_cp");
        int bp = GetValueToInt("eta_bp");
        int kp = GetValueToInt("eta_kp");
        // As in the other campaign replies, each countdown is shortened by pauseTime before its
        // timer restarts.
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005L, cp - pauseTime);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006L, bp - pauseTime);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007L, kp - pauseTime);

        // TopUI is requested with true, and it is updated whether or not it is open, showing the
        // gold gained and the three currency deltas.
        TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
        if (topUI != null)
        {
            topUI.ValueChange(ItemIndexType.GOLD, GetGold);
            topUI.ValueChange(ItemIndexType.ENERGY, stamina_Value);
            topUI.ValueChange(ItemIndexType.KEY, key_Value);
            topUI.ValueChange(ItemIndexType.SWORD, sword_Value);

            if (IsLevelUp)
                topUI.LevelUp();
        }
    }

    /// <summary>
    /// Cards are updated as in the step replies but without per-card flags. Check_HaveHero runs
    /// once, and only if some card leveled up.
    /// </summary>
    void Parsing_MyCard()
    {
        bool bCheckAch = false;
        JSONArray cards = GetJSONArray("cards");
        if (cards != null)
        {
            for (int i = 0; i < cards.Length; i++)
            {
                JSONObject obj = cards[i].Obj;
                long uid = obj.GetLong("cu");
                int level = obj.GetInt("cl");
                int exp = obj.GetInt("ce");

                UserCardInfo info = MonoSingleton<UserInfo>.Instance.GetCard(uid);
                if (info != null)
                {
                    info.AccumExp = exp;

                    if (info.RefreshLevel(level))
                    {					
                        bCheckAch = true;
                    }
                }
            }
            if (bCheckAch)
            {
				MonoSingleton<AchManager>.Instance.Check_HaveHero();
			}
        }
    }

    /// <summary>
    /// Each "gi" entry is one drop: its "it" value chooses the branch and its "t" value the run it
    /// is grouped under.
    /// </summary>
    void Parsing_GetItem(long pauseTime)
    {
        bool bLuckyCoin = false;

        JSONArray obj_gi = GetJSONArray("gi");
        if (obj_gi != null)
        {
            for (int i = 0; i < obj_gi.Length; i++)
            {
                JSONObject obj = obj_gi[i].Obj;
                int times = obj.GetInt("t");
                int item_type = obj.GetInt("it");
                int index = 0;

                S_ImmediatelyCompleteResult result = new S_ImmediatelyCompleteResult();
                result.item_type = item_type;

                // For type 1 (a card), a local card is created only when the reply gives a
                // positive uid, but the index is recorded either way.
                if (item_type == 1)
                {
                    long uid = obj.GetLong("cui");
                    index = obj.GetInt("ci");

                    if (uid > 0)
                    {
                        UserCardInfo serverCard = new UserCardInfo();
                        serverCard.CreateNewCard(uid, index);
                        MonoSingleton<UserInfo>.Instance.AddCard(serverCard);
                    }
                    result.index = index;
                }
                else if (item_type == 2)
                {
                    // For type 2, the equipment is built from the whole entry and added to the
                    // inventory only with a positive uid. The object is kept in the result for
                    // display.
                    index = obj.GetInt("ei");

                    S_EquipInfo newEquip = new S_EquipInfo();
                    newEquip.CreateEquip(obj);
                    if (newEquip.uid > 0)
                        MonoSingleton<UserInfo>.Instance.AddEquip(newEquip);

                    result.index = index;
                    result.sEquip = newEquip;
                }
                else if (item_type == 3)
                {
                    // For type 3, SetItemCount gets the server total "tiq" while the result shows
                    // the gained "iq", e.g. iq 2 and tiq 7 show +2 and pass 7.
                    index = obj.GetInt("ii");
                    int count = obj.GetInt("iq");
                    int total = obj.GetInt("tiq");
                    MonoSingleton<UserInfo>.Instance.SetItemCount(true, index, total);

                    result.index = index;
                    result.get_count = count;
                }
                else if (item_type == 4)
                {
                    index = obj.GetInt("ii");
                    result.index = index;
                    CampaignBuffInfo campaignBuff = CampaignBuffTable.GetCampaignBuffInfo(index);

                    // A buff index missing from the table skips the entry with continue, so that
                    // drop never reaches ResultData.
                    if (campaignBuff == null)
                        continue;

                    S_CampaignBuff newBuff = new S_CampaignBuff();
                    newBuff.buff_index = campaignBuff.index;
                    // Remaining buff time is the table duration minus pauseTime cast to int.
                    newBuff.remainingTime = campaignBuff.duration_time - (int)pauseTime;
                    MonoSingleton<UserInfo>.Instance.AddCampaignBuff(campaignBuff, newBuff);

                    // Each buff found reports 1 to two hero challenge entries.
                    MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_GET_BUFF, 1);
                    MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_GET_BUFF, 1);
                }
                else if (item_type == 5)
                {
                    // For type 5, the hidden shop timer starts only if time remains after
                    // pauseTime. The result keeps index 0.
                    float remainTime = obj.GetInt("iq") - pauseTime;
                    if (remainTime > 0)
                        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.HIDDEN_SHOP, 0, remainTime);
                }
                else if (item_type == 6)
                {
                    // For type 6, everything happens only if time remains: a special adventure is
                    // added with zero clears, CampaignUI is refreshed if present, and a timer
                    // keyed by the index starts. Otherwise the result keeps index 0.
                    float remainTime = obj.GetInt("iq") - pauseTime;
                    if (remainTime > 0)
                    {
                        index = obj.GetInt("ii");
                        result.index = index;
                        S_SpecialAdventure specialadventure = new S_SpecialAdventure();
                        specialadventure.Index = index;
                        specialadventure.ClearCount = 0;
                        MonoSingleton<UserInfo>.Instance.SpecialAdventureList.Add(specialadventure);

                        CampaignUI campaignUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.CampaignUI, false) as CampaignUI;
                        if (campaignUI != null)
                            campaignUI.Update_SpecialCampaign();

                        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SPECIAL_CAMPAIGN, (long)index, remainTime);
                        MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_FIND_SPECIAL_ADVENTURE, 1);
                    }
                }
                else if (item_type == 7)
                {
                    index = obj.GetInt("ii");
                    int count = obj.GetInt("iq");
                    // For type 7, SetItemCount is called with false and the count. One specific
                    // index sets a flag that shows a notice after the loop.
                    if (index == 9902)
                    {
                        bLuckyCoin = true;
                    }

                    MonoSingleton<UserInfo>.Instance.SetItemCount(false, index, count);
                    result.index = index;
                    result.get_count = count;
                }

                List<S_ImmediatelyCompleteResult> list;
                // Grouping example: entries with t values 1, 1, 2 give ResultData {1: two entries,
                // 2: one entry}.
                if (ResultData.TryGetValue(times, out list) == false)
                {
                    list = new List<S_ImmediatelyCompleteResult>();
                    ResultData.Add(times, list);
                }
                list.Add(result);
            }
        }

        // The notice is shown once, even if several entries set the flag.
        if (bLuckyCoin)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_LuckyBox_Found_Box, 2);
        }
    }

    private void Parsing_Mileage()
    {
        // Mileage fields are read only when "get_mil" is present. Otherwise they stay 0 and the
        // stored Mileage is unchanged.
        if (ContainsKey("get_mil"))
        {
            GetMileage = GetValueToInt("get_mil");
            TodayFreeMileage = GetValueToInt("today_free_mil");
            TodayFreeMaxMileage = GetValueToInt("today_free_max_mil");
            MonoSingleton<UserInfo>.Instance.Mileage = GetValueToInt("total_mil");
        }
    }
}
