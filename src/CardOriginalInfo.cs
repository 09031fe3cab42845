/// <summary>
/// An original (the hero book a card belongs to). filter is its slot in the hero filter.
/// </summary>
public class CardOriginalInfo
{
    public int index;
    public int name_id;
    public RegionType region;
    public int filter;
    public bool use;

    public string GetOriginalName
    {
        get { return MessageManager.GetMessage(name_id); }
    }
}
