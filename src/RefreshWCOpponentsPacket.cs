/// <summary>
/// Asks for a new opponent list of the region; the reply is read as the opponent list's.
/// </summary>
public class RefreshWCOpponentsPacket : GetWCOpponentsPacket
{
    public RefreshWCOpponentsPacket(RegionType region, bool isFree) : base(region)
    {
        AddValue("free", isFree ? 1 : 0);

        PacketID = PacketType.Req_Refresh_WorldConquest_Opponents;
        ResID = PacketType.Res_Refresh_WorldConquest_Opponents;
    }

    public RefreshWCOpponentsPacket(Packet packet, RegionType region) : base(packet, region)
    {
    }
}
