/*
 * Reads and writes the player's options through SaveDataManager, choosing the per-user or the
 * device store by the save type. It also keeps two things the server sends: the push quiet hours
 * and the set of opened contents. Only the Language setter calls PlayerPrefs.Save here; the other
 * setters leave that to their caller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's options, kept in PlayerPrefs through SaveDataManager. Types between
/// USER_DATA_START and USER_DATA_END are kept per user, the others for the device.
/// </summary>
public static class OptionConfig
{
    /// <summary>
    /// Battle speed read when the user has none saved; SetMaxBattleSpeed overwrites it with
    /// MaxBattleSpeed's 2.5.
    /// </summary>
    public const float DEFAULT_BATTLE_SPEED = 1.5f;

    // 푸시 받지 않는 시간 (0 ~ 23시, 서버에서 받음)
    public static int PushNoRecvTime_Start = 0;
    public static int PushNoRecvTime_End = 0;

    // 열린 컨텐츠 (서버에서 받음)
    private static List<ContentsType> mContentList = new List<ContentsType>();

    /// <summary>
    /// NONE is what the getter returns until a language has been chosen.
    /// </summary>
    public static LanguageType Language
    {
        get { return (LanguageType)MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.SELECT_LANGUAGE, (int)LanguageType.NONE); }
        set
        {
            MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.SELECT_LANGUAGE, (int)value);
            PlayerPrefs.Save();
        }
    }

    public static float BGMVolume
    {
        get { return MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.BGM, 1f); }
    }

    public static float EffectSoundVolume
    {
        get { return MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.EFFECT_SOUND, 1f); }
    }

    public static float MaxBattleSpeed
    {
        get { return 2.5f; }
    }

    /// <summary>
    /// Kept per user, so each account on the device has its own speed.
    /// </summary>
    public static float BattleSpeed
    {
        get { return MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.BATTLE_SPEED, DEFAULT_BATTLE_SPEED); }
        set { MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.BATTLE_SPEED, value); }
    }

    public static bool IsBattleAuto
    {
        get { return MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.BATTLE_AUTO, false); }
        set { MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.BATTLE_AUTO, value); }
    }

    public static bool IsADAuto
    {
        get { return MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.AD_AUTO_STEP, false); }
        set { MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.AD_AUTO_STEP, value); }
    }

    public static void SetMaxBattleSpeed()
    {
        BattleSpeed = MaxBattleSpeed;
    }

    /// <summary>
    /// Both bounds are exclusive, so the two marker types themselves count as device data.
    /// </summary>
    private static bool IsUserData(SaveDataType type)
    {
        return type > SaveDataType.USER_DATA_START && type < SaveDataType.USER_DATA_END;
    }

    /// <summary>
    /// On/off options are on until turned off, except skipping the boss entrance.
    /// </summary>
    public static bool IsOptionActive(SaveDataType type)
    {
        // For example, PUSH_SYSTEM with nothing saved reads true, while SKIP_PRODUCE_BOSS reads
        // false.
        bool defaultValue = type != SaveDataType.SKIP_PRODUCE_BOSS;

        if (IsUserData(type))
            return MonoSingleton<SaveDataManager>.Instance.GetUserData(type, defaultValue);

        return MonoSingleton<SaveDataManager>.Instance.GetData(type, defaultValue);
    }

    /// <summary>
    /// Uses the same store that IsOptionActive reads, so a value set here is what it returns next.
    /// </summary>
    public static void SetGameOption(SaveDataType type, bool isActive)
    {
        if (IsUserData(type))
            MonoSingleton<SaveDataManager>.Instance.SetUserData(type, isActive);
        else
            MonoSingleton<SaveDataManager>.Instance.SetData(type, isActive);
    }

    /// <summary>
    /// Reads the logged-in user's options afresh.
    /// </summary>
    public static void GetUserSaveData()
    {
        MonoSingleton<SaveDataManager>.Instance.RefreshUserData();
    }

    /// <summary>
    /// A type not passed to SetContentOn since the last ClearContent reads as off.
    /// </summary>
    public static bool IsContentsOn(ContentsType type)
    {
        return mContentList.Contains(type);
    }

    public static void ClearContent()
    {
        mContentList.Clear();
    }

    /// <summary>
    /// Adding a type twice keeps one entry; the list is emptied only by ClearContent.
    /// </summary>
    public static void SetContentOn(ContentsType type)
    {
        if (mContentList.Contains(type) == false)
            mContentList.Add(type);
    }
}
