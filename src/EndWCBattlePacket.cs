/*
 * Reports a world-conquest battle result and applies the server's reply to the shared user state.
 * The request sends the in-progress battle id, the result and, when given, five HP values. The
 * response clears that id, then on success applies goods and cards only for a win, and
 * achievements and points for every result. UpdateAchievement runs before ParsingHonor, so it
 * still sees the point total from before this battle.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// 揚閣圜⑨話 瑜りろ靄
/// </summary>
public class EndWCBattlePacket : Packet
{
    /// <summary>
    /// hp, when not null, is read at indices 0 to 4 and sent as rh1 to rh5, so index 0 becomes rh1.
    /// </summary>
    public EndWCBattlePacket(S_WorldConquest.ResultType result, int[] hp = null)
    {
        AddValue("puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
        AddValue("result", (byte)result);
        if (hp != null)
        {
            for (int i = 0; i < 5; ++i)
            {
                var key = string.Format("rh{0}", i + 1);
                AddValue(key, hp[i]);
            }
        }

        PacketID = PacketType.Req_End_WorldConquest_Battle;
        ResID = PacketType.Res_End_WorldConquest_Battle;
    }

    public EndWCBattlePacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        // Cleared before the error check, so the in-progress id is dropped on failure as well as
        // on success.
        MonoSingleton<UserInfo>.Instance.ProgressUID = 0;

        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            var result = (S_WorldConquest.ResultType)GetValueToInt("result");
            // Only a win carries goods and card data; for other results GetGold, GetExp and
            // IsLevelUp stay at their defaults and IsCardLevelUp stays null.
            if (result == S_WorldConquest.ResultType.WIN)
            {
                ParsingGoods(packet.PauseTime);
                ParsingCard();
            }

            UpdateAchievement(result);
            ParsingHonor();
        }
        else
        {
            // The callback runs when the error message is dismissed and reloads the main scene
            // with the world-conquest UI, using the colosseum or world-conquest loading screen
            // according to the selected region.
            ShowErrorMessage((ok) =>
            {
                TempValue.FirstOpenType = TempValue.OpenUIType.WORLD_CONQUEST;

                var loadingType = (MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.COLOSSEUM ? LoadingType.LOADING_TYPE_COLOSSEUM
                                : LoadingType.LOADING_TYPE_WORLD_CONQUEST);

                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, loadingType);
            });
        }
    }

    public int GetGold { get; private set; }
    public int GetExp { get; private set; }

    public int GetMedal { get; private set; }

    public int GetPoint { get; private set; }

    public bool IsLevelUp { get; private set; }
    public bool[] IsCardLevelUp { get; private set; }

    private void ParsingGoods(long pauseTime)
    {
        GetExp = GetValueToInt("get_exp");
        MonoSingleton<UserInfo>.Instance.TotalExp = GetValueToInt("user_exp");
        int userLevel = GetValueToInt("user_level");
        // Compared before Level is overwritten; a stored Level of 9 and a user_level of 10 give
        // true, while equal values give false.
        IsLevelUp = (MonoSingleton<UserInfo>.Instance.Level < userLevel);
        MonoSingleton<UserInfo>.Instance.Level = userLevel;

        GetGold = GetValueToInt("get_gold");

        MonoSingleton<UserInfo>.Instance.Energy = GetValueToInt("total_cp");
        MonoSingleton<UserInfo>.Instance.Key = GetValueToInt("total_bp");
        MonoSingleton<UserInfo>.Instance.Sword = GetValueToInt("total_kp");
        MonoSingleton<UserInfo>.Instance.Gold = GetValueToInt("user_gold");

        int energyETASec = GetValueToInt("eta_cp");
        int keyETASec = GetValueToInt("eta_bp");
        int swordETASec = GetValueToInt("eta_kp");
        // Each server ETA is shortened by the packet's PauseTime, so an eta_cp of 300 with a
        // PauseTime of 20 starts the 1005 timer at 280.
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005, energyETASec - pauseTime);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006, keyETASec - pauseTime);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007, swordETASec - pauseTime);

        if (IsLevelUp)
        {
            var topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
            if (topUI != null && topUI.IsOpen)
            {
                topUI.LevelUp();
            }
        }
    }

    private void ParsingCard()
    {
        bool updateAch = false;

        IsCardLevelUp = new bool[5];
        JSONArray cards = GetJSONArray("cards");
        if (cards != null)
        {
            for (int i = 0; i < cards.Length; ++i)
            {
                IsCardLevelUp[i] = false;

                JSONObject data = cards[i].Obj;
                long uid = data.GetLong("cu");
                int level = data.GetInt("cl");
                int exp = data.GetInt("ce");

                UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(uid);
                if (card != null)
                {
                    // Experience is set before RefreshLevel runs; cards that GetCard cannot find
                    // are skipped and keep a false flag.
                    card.AccumExp = exp;

                    if (card.RefreshLevel(level))
                    {
                        updateAch = true;
                        IsCardLevelUp[i] = true;
                    }
                }
            }

            // The hero-collection check runs once after the loop, and only when at least one card
            // reported a level change.
            if (updateAch)
            {
                MonoSingleton<AchManager>.Instance.Check_HaveHero();
            }
        }
    }

    private void ParsingHonor()
    {
        S_WorldConquest.WorldConquestData info = MonoSingleton<UserInfo>.Instance.WCInfo.GetData(RegionType.NONE);

        // get_point and get_honor are this battle's gains kept on the packet, while point, grade
        // and total_honor overwrite the stored totals.
        GetPoint = GetValueToInt("get_point");

        info.Point = GetValueToInt("point");
        info.grade = GetValueToInt("grade");

        GetMedal = GetValueToInt("get_honor");
        MonoSingleton<UserInfo>.Instance.Honor = GetValueToInt("total_honor");
    }

    private static void UpdateAchievement(S_WorldConquest.ResultType result)
    {
        // The battle counter is updated for every result; the region achievement gets isWin and 1
        // or 0, and regions other than EAST and WEST get no region update.
        MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_WORLD_CONQUEST_BATTLE, 1);

        bool isWin = (result == S_WorldConquest.ResultType.WIN);
        int resultValue = isWin ? 1 : 0;

        switch (MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion)
        {
            case RegionType.EAST:
                MonoSingleton<AchManager>.Instance.Update_Achievement(isWin, AchievementEventType.eSPECIAL_WORLD_CONQUEST_EAST, resultValue);
                MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_PLAY_AREA_1);
                break;
            case RegionType.WEST:
                MonoSingleton<AchManager>.Instance.Update_Achievement(isWin, AchievementEventType.eSPECIAL_WORLD_CONQUEST_WEST, resultValue);
                MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_PLAY_AREA_2);
                break;
        }

        MonoSingleton<GPGSManager>.Instance.Achievement_Increment("ACHIEVEMENT_ID_ADVANCED_COMMANDER", 1); // 嶸滌
        MonoSingleton<GPGSManager>.Instance.Achievement_Increment("ACHIEVEMENT_ID_EXPERT_COMMANDER", 1); // 捫陛
        MonoSingleton<GPGSManager>.Instance.Achievement_Increment("ACHIEVEMENT_ID_MASTER_COMMANDER", 1); // 堅榆

        if (result == S_WorldConquest.ResultType.WIN)
        {
            MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_WORLD_CONQUEST_WIN, 1);

            // Uses the stored point total before ParsingHonor replaces it; beating an opponent
            // with 1200 points while holding 1100 counts as overcoming.
            if (MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent.point >
                MonoSingleton<UserInfo>.Instance.WCInfo.GetData(RegionType.NONE).Point)
            {
                MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_WORLD_CONQUEST_OVERCOME, 1);
            }

            // Tiers are tried from 4 down to 1 and stop at the first true result, so if tier 4
            // returns false and tier 3 true, tiers 2 and 1 are skipped.
            if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_WIN_WORLD_CONQUEST4)) { return; }
            if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_WIN_WORLD_CONQUEST3)) { return; }
            if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_WIN_WORLD_CONQUEST2)) { return; }
            if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_WIN_WORLD_CONQUEST1)) { return; }
        }
        else if (result == S_WorldConquest.ResultType.LOSE)
        {
            MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_WORLD_CONQUEST_LOSE, 1);
        }
    }
}
