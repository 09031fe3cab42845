/// <summary>
/// Deck sizes and deck numbers.
/// </summary>
public static class Define
{
    public const int MAX_CARD_SLOT = 5;         // 덱의 영웅 수
    public const int MAX_CARD_SKILL = 3;        // 영웅의 스킬 수
    public const int DECK_ABYSSTOWER = ConstValue.ABYSS_TOWER_DECK_NUM;
}
