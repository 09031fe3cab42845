// Stand-in for the game server's account store: a hero account's bought slots and its archive.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerAccount
{
    public int CardSlotBonus;           // csb: hero slot extensions bought
    public int ArchiveSlot;             // cas: the archive's slots
    public readonly List<ServerCard> ArchivedCards = new List<ServerCard>();

    /// <summary> The cards of these uids taken out of the hero list and the archive (sold or used up). </summary>
    public List<ServerCard> TakeCards(JsonNode uids)
    {
        List<ServerCard> taken = new List<ServerCard>();
        foreach (long uid in uids.AsArray().Select(u => (long)u))
            foreach (List<ServerCard> list in new[] { Cards, ArchivedCards })
            {
                taken.AddRange(list.Where(c => c.Uid == uid));
                list.RemoveAll(c => c.Uid == uid);
            }
        return taken;
    }

    /// <summary> Moves the cards of these uids between the hero list and the archive. </summary>
    public void ArchiveCards(JsonNode uids, bool archive)
    {
        List<ServerCard> from = archive ? Cards : ArchivedCards, to = archive ? ArchivedCards : Cards;
        foreach (long uid in uids.AsArray().Select(u => (long)u))
        {
            to.AddRange(from.Where(c => c.Uid == uid));
            from.RemoveAll(c => c.Uid == uid);
        }
    }
}
