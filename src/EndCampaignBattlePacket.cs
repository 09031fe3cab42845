/*
 * Reports the end of a campaign battle and applies the server's reply. The request sends the step,
 * the result as 1 or 0, and five remaining HP values. On success, Parsing_Get records this
 * battle's rewards in AdventureManager, and Parsing_Goods overwrites the UserInfo totals and
 * restarts three stamina timers. Parsing_Card then updates cards and fills IsCardLevelUp. On
 * error, the message callback ends auto play and returns to the main scene.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class EndCampaignBattlePacket : Packet
{
    public bool IsLevelUp { get; private set; }
    public bool[] IsCardLevelUp { get; private set; }

    public EndCampaignBattlePacket(int step, bool result, int[] hp)
    {
        AddValue("step", step);
        AddValue("result", result ? 1 : 0);
        // Exactly five HP values are sent as remain_hp_1 to remain_hp_5 from hp[0] to hp[4], so hp
        // needs at least five entries.
        for (int i = 0; i < 5; ++i)
        {
            string key = string.Format("remain_hp_{0}", i + 1);
            AddValue(key, hp[i]);
        }

        PacketID = PacketType.Req_End_Campaign_Battle;
        ResID = PacketType.Res_End_Campaign_Battle;
    }

    public EndCampaignBattlePacket(Packet packet)
        : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Parsing_Get();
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

    void Parsing_Get()
    {
        // The item type, index and quantity come straight from the reply here, not from the
        // current event type.
        MonoSingleton<AdventureManager>.Instance.GetGold = GetValueToInt("get_gold");
        MonoSingleton<AdventureManager>.Instance.GetExp = GetValueToInt("get_exp");
        MonoSingleton<AdventureManager>.Instance.GetItemType = GetValueToInt("get_item_type");
        MonoSingleton<AdventureManager>.Instance.GetItemIndex = GetValueToInt("get_item_index");
        MonoSingleton<AdventureManager>.Instance.GetItemCount = GetValueToInt("get_item_quantity");

        // This battle's gain is added to AdventureManager's running totals, e.g. TotalExp 200 plus
        // get_exp 40 gives 240.
        MonoSingleton<AdventureManager>.Instance.TotalGold += MonoSingleton<AdventureManager>.Instance.GetGold;
        MonoSingleton<AdventureManager>.Instance.TotalExp += MonoSingleton<AdventureManager>.Instance.GetExp;

        if (TempValue.IsAutoPlay)
        {
            MonoSingleton<AutoPlayManager>.Instance.GetGold += MonoSingleton<AdventureManager>.Instance.GetGold;
            MonoSingleton<AutoPlayManager>.Instance.GetExp += MonoSingleton<AdventureManager>.Instance.GetExp;
        }
    }

    void Parsing_Goods(long pauseTime)
    {
        MonoSingleton<UserInfo>.Instance.TotalExp = GetValueToInt("total_exp");
        int level = GetValueToInt("level");
        // Level-up is true only when the reply level is above the stored one, checked before the
        // overwrite.
        IsLevelUp = MonoSingleton<UserInfo>.Instance.Level < level;
        MonoSingleton<UserInfo>.Instance.Level = level;

        MonoSingleton<UserInfo>.Instance.Energy = GetValueToInt("total_cp");
        MonoSingleton<UserInfo>.Instance.Key = GetValueToInt("total_bp");
        MonoSingleton<UserInfo>.Instance.Sword = GetValueToInt("total_kp");
        MonoSingleton<UserInfo>.Instance.Gold = GetValueToInt("total_gold");

        int cp = GetValueToInt("eta_cp");
        int bp = GetValueToInt("eta_bp");
        int kp = GetValueToInt("eta_kp");
		// Each timer starts at its server countdown minus pauseTime.
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005L, cp - pauseTime);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006L, bp - pauseTime);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007L, kp - pauseTime);

        if (IsLevelUp)
        {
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
        JSONArray cards = GetJSONArray("cards");
        // IsCardLevelUp is created only for a non-empty array, so with zero cards it stays null.
        if (cards.Length > 0)
        {
            IsCardLevelUp = new bool[5];
        }
        for (int i = 0; i < cards.Length; i++)
        {
            IsCardLevelUp[i] = false;
            JSONObject obj = cards[i].Obj;
            long uid = obj.GetLong("cu");
            int level = obj.GetInt("cl");
            int exp = obj.GetInt("ce");

            UserCardInfo info = MonoSingleton<UserInfo>.Instance.GetCard(uid);
            if (info != null)
            {
                info.AccumExp = exp;
                // A level-up sets both the card's flag and the single achievement check that runs
                // after the loop.
                bool bLevelUp = info.RefreshLevel(level);
                if (bLevelUp)
                {
                    bCheckAch = true;
                    IsCardLevelUp[i] = true;
                }
            }
        }

        if (bCheckAch)
        {
            MonoSingleton<AchManager>.Instance.Check_HaveHero();
        }
    }
}
