/// <summary>
/// Builds the request that switches the account's login method and reads the reply. The request
/// sends a numeric provider code, the token and a 0/1 force flag; the reply keeps the returned
/// status or shows the error.
/// </summary>
public class ChangeLoginMethodPacket : Packet
{
    public int Status;

    public ChangeLoginMethodPacket(LoginManager.LoginType loginType, string id, string token, bool force)
    {
        switch (loginType)
        {
            case LoginManager.LoginType.eGoogle: AddValue("cc", 1); break;
            case LoginManager.LoginType.eNaver: AddValue("cc", 2); break;
            case LoginManager.LoginType.eFacebook: AddValue("cc", 3); AddValue("player_id", id); break;
            // An unlisted login type returns here, leaving the request without token, force flag
            // or packet ids.
            default: return;
        }
        AddValue("token", token);
        AddValue("force", (force ? 1 : 0));
        PacketID = PacketType.Req_Change_Login_Method;
        ResID = PacketType.Res_Change_Login_Method;
    }

    public ChangeLoginMethodPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
            Status = GetValueToInt("status");
        else
            ShowErrorMessage(null);
    }
}
