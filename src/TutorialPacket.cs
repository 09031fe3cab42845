/// <summary>
/// Reports the tutorial index reached to the server; the reply is checked only for an error to
/// show.
/// </summary>
public class TutorialPacket : Packet
{
    public TutorialPacket(int iIndex)
    {
        AddValue("tutorial", iIndex);
        PacketID = PacketType.Req_Update_Tutorial;
        ResID = PacketType.Res_Update_Tutorial;
    }

    public TutorialPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
            ShowErrorMessage(null);
    }
}
