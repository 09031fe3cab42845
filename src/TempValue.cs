/// <summary>
/// Values kept between screens and scenes for the running session only (nothing is saved).
/// </summary>
public static class TempValue
{
    /// <summary>
    /// The screen the lobby opens on its next start. A campaign episode is EP_01 plus its number
    /// (EP_02 is episode 1), a special campaign episode SPECIAL_CAMPAIGN_MIN plus its number.
    /// </summary>
    public enum OpenUIType
    {
        NONE = -1,
        EP_01 = 0,
        CAMPAIGN_MIN = 0,
        EP_02 = 1,
        LIMIT_CAMPAIGN = 10,
        SPECIAL_CAMPAIGN_MIN = 10,
        EPS_01_WEEK = 10,
        LIMIT_SPECIAL_CAMPAIGN = 20,
        HOME = 21,
        DUNGEON,
        WORLD_CONQUEST,
        EMPIRE_CONQUEST,
        ABYSS_TOWER,
        HERO_TOWER,
    }

    public static OpenUIType FirstOpenType = OpenUIType.HOME;
    public static int FirstOpenType_Extra = 0;

    public static bool IsFirstStart = true;
    public static bool IsShowNotice = false;
    public static bool StarterPackageAlram = false;

    // 전투
    public static BattleType CurrBattleType;
    public static int BattleIndex;
    public static bool IsGold_x2 = false;
    public static bool IsAutoPlay = false;
    public static int AutoPlayCount = 0;

    public static CampaignInfo LastCampaignInfo;
    public static DungeonInfo SelectDungeonInfo;
    public static DailyDungeonType TodayDailyType;
    public static AbyssTowerInfo SelectAbyssTowerInfo;
    public static HeroTowerInfo SelectHeroTowerInfo;
    public static int FirstEnterAbyssTowerStep = 0;
}
