// Stand-in for the game server's account store, its battles' part: the campaign run in progress
// (its deck, route and finds) and the special campaigns found.
using System.Collections.Generic;

public partial class ServerAccount
{
    public int CampaignDeck = 1;                                    // the deck of the run in progress
    public readonly List<int> CampaignCards = new List<int>();      // the cards its route's events found
    public readonly Dictionary<int, long> SpecialCampaigns = new Dictionary<int, long>();  // found: index, its end (unix seconds)

    /// <summary> The cards of a deck, its empty slots left out. </summary>
    public List<ServerCard> DeckCards(int deckNum)
    {
        List<ServerCard> cards = new List<ServerCard>();
        List<long> deck;
        if (Decks.TryGetValue(deckNum, out deck))
            foreach (long uid in deck)
                if (GetCard(uid) != null)
                    cards.Add(GetCard(uid));
        return cards;
    }
}
