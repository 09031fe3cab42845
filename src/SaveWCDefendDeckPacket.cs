using System.Collections.Generic;

/// <summary>
/// Saves the region's defend deck; it is kept under deck key 100 plus the region, as the login
/// loads it.
/// </summary>
public class SaveWCDefendDeckPacket : SaveDeckPacket
{
    public SaveWCDefendDeckPacket(RegionType region, List<long> deckList) : base(100 + (int)region, deckList)
    {
        AddValue("region", (int)region);

        PacketID = PacketType.Req_Save_WorldConquest_Defend_Deck;
        ResID = PacketType.Res_Save_WorldConquest_Defend_Deck;
    }

    public SaveWCDefendDeckPacket(Packet packet, RegionType region, List<long> deckList) : base(packet, 100 + (int)region, deckList)
    {
    }
}
