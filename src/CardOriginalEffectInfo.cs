/// <summary>
/// The set effect of an original: with at least condition of its cards in the deck, the sub effect
/// effect_type applies with effect_value.
/// </summary>
public class CardOriginalEffectInfo
{
    public int index;
    public int os_index;
    public int condition;
    public int effect_type;
    public int effect_value;
}
