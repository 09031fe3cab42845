/*
 * Builds the request that reports a campaign step to the server and applies the server's reply to
 * client state. The reply constructor reads the error code first. On success, Parsing_Goods
 * records this step's gold, exp and event reward in AdventureManager, overwrites the UserInfo
 * totals and level, and restarts three stamina timers. Parsing_Card then updates card exp and
 * levels. IsLevelUp and IsCardLevelUp hold results for the caller to read. On error, the message
 * callback ends auto play and returns to the main scene.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class CampaignUpdatePacket : Packet
{
    public bool IsLevelUp { get; private set; }
    public bool[] IsCardLevelUp { get; private set; }

    /// <summary>
    /// Request form: sends the step number under key "s", and ResID names the reply type expected
    /// for it.
    /// </summary>
    public CampaignUpdatePacket(int step)
    {
        AddValue("s", step);
        PacketID = PacketType.Req_Update_Campaign_Progress;
        ResID = PacketType.Res_Update_Campaign_Progress;
    }

    /// <summary>
    /// Reply form: the base constructor takes the received bytes, so every GetValue call below
    /// reads from the reply.
    /// </summary>
    public CampaignUpdatePacket(Packet packet)
        : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // Goods are parsed before cards, and the received packet's PauseTime is subtracted
            // from each server countdown.
            Parsing_Goods(packet.PauseTime);
            Parsing_Card();
        }
        else
        {
            ShowErrorMessage(delegate
            {
                if (TempValue.IsAutoPlay)
                {
                    TempValue.IsAutoPlay = false;
                    MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI);
                }

                AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
            });
        }
    }

    void Parsing_Goods(long pauseTime)
    {
        // GetGold and GetExp hold only this step's gain, and the Total fields below add it on,
        // e.g. TotalGold 120 plus get_gold 30 gives 150.
        MonoSingleton<AdventureManager>.Instance.GetGold = GetValueToInt("get_gold");
        MonoSingleton<AdventureManager>.Instance.GetExp = GetValueToInt("get_exp");

        MonoSingleton<AdventureManager>.Instance.TotalGold += MonoSingleton<AdventureManager>.Instance.GetGold;
        MonoSingleton<AdventureManager>.Instance.TotalExp += MonoSingleton<AdventureManager>.Instance.GetExp;

        // The reward depends on the current event type: energy and key events report fixed item
        // indexes with counts from get_cp or get_bp, and any other event reports the item in "ei"
        // with a count of 1.
        if (Adventure_EventType.eEnergy == MonoSingleton<AdventureManager>.Instance.GetCurrEventType)
        {
            MonoSingleton<AdventureManager>.Instance.GetItemIndex = 1005;
            MonoSingleton<AdventureManager>.Instance.GetItemCount = GetValueToInt("get_cp");
        }
        else if (Adventure_EventType.eKey == MonoSingleton<AdventureManager>.Instance.GetCurrEventType)
        {
            MonoSingleton<AdventureManager>.Instance.GetItemIndex = 1006;
            MonoSingleton<AdventureManager>.Instance.GetItemCount = GetValueToInt("get_bp");
        }
        else
        {
            MonoSingleton<AdventureManager>.Instance.GetItemIndex = GetValueToInt("ei");
            MonoSingleton<AdventureManager>.Instance.GetItemCount = 1;
        }

        // During auto play the same gains are also added to AutoPlayManager's running totals.
        if (TempValue.IsAutoPlay)
        {
            MonoSingleton<AutoPlayManager>.Instance.GetGold += MonoSingleton<AdventureManager>.Instance.GetGold;
            MonoSingleton<AutoPlayManager>.Instance.GetExp += MonoSingleton<AdventureManager>.Instance.GetExp;
        }

        MonoSingleton<UserInfo>.Instance.TotalExp = GetValueToInt("total_exp");
        int level = GetValueToInt("level");
        // Level-up is found by comparing with the stored level before it is overwritten, e.g.
        // stored 9 and reply 10 give true, while an equal or lower reply gives false.
        IsLevelUp = MonoSingleton<UserInfo>.Instance.Level < level;
        MonoSingleton<UserInfo>.Instance.Level = level;
        MonoSingleton<UserInfo>.Instance.Energy = GetValueToInt("total_cp");
        MonoSingleton<UserInfo>.Instance.Key = GetValueToInt("total_bp");
        MonoSingleton<UserInfo>.Instance.Sword = GetValueToInt("total_kp");
        MonoSingleton<UserInfo>.Instance.Gold = GetValueToInt("total_gold");

        int cp = GetValueToInt("eta_cp");
        int bp = GetValueToInt("eta_bp");
        int kp = GetValueToInt("eta_kp");
        // Each eta value is reduced by pauseTime before its timer starts, e.g. eta_cp 300 with
        // pauseTime 20 starts the 1005 timer at 280.
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005L, cp - pauseTime);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006L, bp - pauseTime);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007L, kp - pauseTime);

        if (IsLevelUp)
        {
            // TopUI is fetched with false, and LevelUp plays only if it is returned and already
            // open.
            TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
            if (topUI != null && topUI.IsOpen == true)
            {
                topUI.LevelUp();
            }
        }
    }

    void Parsing_Card()
    {
        bool bCheckAch = false;
        // There are always five slots, and slot i matches position i in the cards array. Slots
        // stay false when the array is missing or a card is not found locally.
        IsCardLevelUp = new bool[5];
        JSONArray cards = GetJSONArray("cards");
        if (cards != null)
        {
            for (int i = 0; i < cards.Length; i++)
            {
                IsCardLevelUp[i] = false;
                JSONObject obj = cards[i].Obj;
                long uid = obj.GetLong("cu");
                int level = obj.GetInt("cl");
                int exp = obj.GetInt("ce");

                // A card whose uid is not found locally is skipped without changes.
                UserCardInfo info = MonoSingleton<UserInfo>.Instance.GetCard(uid);
                if (info != null)
                {
                    info.AccumExp = exp;

                    // A true result from RefreshLevel marks a level-up. Any level-up leads to a
                    // single Check_HaveHero call after the loop, not one call per card.
                    if (info.RefreshLevel(level))
                    {
                        IsCardLevelUp[i] = true;
                        bCheckAch = true;
                    }
                }
            }
        }

        if (bCheckAch)
        {
            MonoSingleton<AchManager>.Instance.Check_HaveHero();
        }
    }
}
