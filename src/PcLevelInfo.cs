/// <summary>
/// A player level: its exp, the caps it raises and the gift it grants.
/// </summary>
public class PcLevelInfo
{
    public enum GiftType
    {
        NONE = 0,
        ITEM = 1,
        BUFF = 2,
        RANDOM_BOX = 3,
        HERO = 4,
        ITEM_SET = 5,
    }

    public int level;
    public LevelInfo level_info = new LevelInfo();
    public int max_energy;
    public int max_key;
    public int max_card_slot;
    public GiftType gift_type;
    public int gift_index;
    public int gift_value;
}
