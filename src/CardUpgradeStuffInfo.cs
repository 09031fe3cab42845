/// <summary>
/// The items a hero upgrade takes besides the heroes: two item and count pairs, item 0 unused.
/// </summary>
public class CardUpgradeStuffInfo
{
    public int index;
    public int[] stuff_index = new int[2];
    public int[] stuff_count = new int[2];
}
