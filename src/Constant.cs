/// <summary>
/// Column counts of the data tables: how many skills, enemies, phases or rewards a row holds.
/// </summary>
public static class Constant
{
    public const int mMaxCardSkillCount = 3;            // 카드 스킬 수
    public const int mMaxBattleEnemyCount = 5;          // 전투 적 수
    public const int mMaxDeungeonPhaseCount = 3;        // 던전 페이즈 수
    public const int mMaxDeungeonDropEquipCount = 5;    // 던전 드랍 장비 수
    public const int mMaxEcStageEnemyCount = 5;         // 제국 정복 스테이지 적 수
    public const int mMaxEcStageRewardCount = 3;        // 제국 정복 스테이지 보상 수
    public const int mMaxEcBossEnemyCount = 5;          // 제국 정복 보스 적 수
    public const int mMaxGenderType = 2;                // 성별 수
    public const int mEcTraitMaxSuggest = 3;            // 특성 추천 영웅 수
}
