using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The shared test harness: a fresh world (its own persistent data folder, the engine reset, the
/// game's static state cleared) started from IntroScene, stepped in frames of 1/30 s.
/// </summary>
public static class GameHost
{
    public const float FRAME_TIME = 1f / 30f;

    /// <summary>
    /// The persistent data folder of the current start (PlayerPrefs live here).
    /// </summary>
    public static string DataPath { get; private set; }

    /// <summary>
    /// Starts the game from IntroScene. With keepData the saved data of the last start stays, as
    /// a second start on the same device.
    /// </summary>
    public static void Start(bool keepData = false)
    {
        Reset(keepData);
        Engine.LoadScene("IntroScene");
    }

    /// <summary>
    /// A clean world with no scene loaded. Resets the statics the game keeps across a scene load:
    /// SingletonList, GameManager.AppState, TempValue, OptionConfig's content flags and push hours,
    /// the analytics record and, on a new device, the store's purchases. Scene statics (IntroScene's instance) are set again when the
    /// scene loads.
    /// </summary>
    public static void Reset(bool keepData = false)
    {
        if (keepData == false || DataPath == null)
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
        }
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);

        Engine.Reset();
        SingletonList.Clear();

        GameManager.AppState = GameManager.AppStateType.None;

        TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
        TempValue.FirstOpenType_Extra = 0;
        TempValue.IsFirstStart = true;
        TempValue.IsShowNotice = false;
        TempValue.StarterPackageAlram = false;
        TempValue.CurrBattleType = default(BattleType);
        TempValue.BattleIndex = 0;
        TempValue.IsGold_x2 = false;
        TempValue.IsAutoPlay = false;
        TempValue.AutoPlayCount = 0;
        TempValue.LastCampaignInfo = null;
        TempValue.SelectDungeonInfo = null;
        TempValue.TodayDailyType = default(DailyDungeonType);
        TempValue.SelectAbyssTowerInfo = null;
        TempValue.SelectHeroTowerInfo = null;
        TempValue.FirstEnterAbyssTowerStep = 0;

        OptionConfig.ClearContent();
        OptionConfig.PushNoRecvTime_Start = 0;
        OptionConfig.PushNoRecvTime_End = 0;

        Analytics.Screens.Clear();
        Analytics.Events.Clear();
        if (keepData == false)
            Billing.Clear();
    }

    public static void Frame()
    {
        Engine.Frame(FRAME_TIME);
    }

    /// <summary>
    /// Runs frames until the condition holds or the game time runs out; returns the condition.
    /// </summary>
    public static bool RunUntil(Func<bool> cond, float seconds)
    {
        int frames = (int)Math.Ceiling(seconds / FRAME_TIME);
        for (int i = 0; i < frames; i++)
        {
            if (cond())
                return true;
            Frame();
        }
        return cond();
    }

    public static void Run(float seconds)
    {
        RunUntil(() => false, seconds);
    }

    /// <summary>
    /// The panel of that id if UIManager has it (open or not), without making one.
    /// </summary>
    public static T GetUI<T>(UI_ID id) where T : UIBase
    {
        if (SingletonList.IsExist<UIManager>() == false)
            return null;

        return MonoSingleton<UIManager>.Instance.GetUI(id, false) as T;
    }

    public static bool IsOpen(UI_ID id)
    {
        return SingletonList.IsExist<UIManager>() && MonoSingleton<UIManager>.Instance.IsOpen(id);
    }
}
