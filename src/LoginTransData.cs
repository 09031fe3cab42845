/*
 * Builds the login-flow requests and applies their replies. Each login request (id and password,
 * guest, Google, Naver and Facebook) stores the chosen server index on UserInfo as soon as it is
 * built. Each successful reply fills the same fields: user index, game and rank DB numbers,
 * session id, and the game and chat server addresses. InitDataPacket later sends those stored
 * values back with a nickname, so it depends on a login reply having set them. NicknameCheckPacket
 * exposes the reply's status for the caller to read.
 */
using UnityEngine;

public class InitDataPacket : Packet
{
    public InitDataPacket(string nick)
    {
        // Every value except the nickname comes from UserInfo, which a successful login reply
        // fills. SessionID is stored as an int and widened to long here.
        AddValue("server_index", (long)MonoSingleton<UserInfo>.Instance.ServerIndex);
        AddValue("nick", nick);
        AddValue("user_index", MonoSingleton<UserInfo>.Instance.UserIndex);
        AddValue("session_id", (long)MonoSingleton<UserInfo>.Instance.SessionID);

        PacketID = PacketType.Req_Init_Data;
        ResID = PacketType.Res_Init_Data;
    }
    /// <summary>
    /// Success changes no state; only a nonzero error is acted on, by showing the error message.
    /// </summary>
    public InitDataPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
        {
            ShowErrorMessage();
        }
    }
}

public class LoginPacket : Packet
{
    public LoginPacket(string id, string pwd, int server_index)
    {
        AddValue("id", id);
        AddValue("pwd", pwd);
        AddValue("server_index", (long)server_index);

        // The server index is stored when the request is built, before the reply, so it stays set
        // even if the login fails.
        MonoSingleton<UserInfo>.Instance.ServerIndex = server_index;

        PacketID = PacketType.Req_Login;
        ResID = PacketType.Res_Login;

    }
    public LoginPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // The reply's "session_id" is read as an int; InitDataPacket later sends it widened to
            // long.
            MonoSingleton<UserInfo>.Instance.UserIndex = GetValueToLong("user_index");
            MonoSingleton<UserInfo>.Instance.GameDB = GetValueToInt("gno");
            MonoSingleton<UserInfo>.Instance.RankDB = GetValueToInt("rno");
            MonoSingleton<UserInfo>.Instance.SessionID = GetValueToInt("session_id");

            // The game and chat server addresses go to two separate network managers; nothing here
            // opens a connection.
            MonoSingleton<NetworkManager>.Instance.GameServerIP = GetValueToString("gs_ip");
            MonoSingleton<NetworkManager>.Instance.GameServerPort = GetValueToInt("gs_port");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerIP = GetValueToString("cs_ip");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerPort = GetValueToInt("cs_port");
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

public class GuestLoginPacket : Packet
{
    public GuestLoginPacket(long guest_id, string device_id, int server_index)
    {
        AddValue("guest_id", guest_id);
        AddValue("device_id", device_id);
        AddValue("server_index", (long)server_index);

        MonoSingleton<UserInfo>.Instance.ServerIndex = server_index;

        PacketID = PacketType.Req_Login_Guest_User;
        ResID = PacketType.Res_Login_Guest_User;
    }
    public GuestLoginPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // The guest id is stored as text, which keeps every digit of the long.
            MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.GUEST_ID, GetValueToLong("guest_id").ToString());
            // PlayerPrefs.Save writes the stored data to disk right away, so the guest id survives
            // the app closing before Unity's own save.
            PlayerPrefs.Save();

            // From here on, the fields match the other login replies exactly, so a change to the
            // login reply fields has to be made in all five login packets.
            MonoSingleton<UserInfo>.Instance.UserIndex = GetValueToLong("user_index");
            MonoSingleton<UserInfo>.Instance.GameDB = GetValueToInt("gno");
            MonoSingleton<UserInfo>.Instance.RankDB = GetValueToInt("rno");
            MonoSingleton<UserInfo>.Instance.SessionID = GetValueToInt("session_id");

            MonoSingleton<NetworkManager>.Instance.GameServerIP = GetValueToString("gs_ip");
            MonoSingleton<NetworkManager>.Instance.GameServerPort = GetValueToInt("gs_port");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerIP = GetValueToString("cs_ip");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerPort = GetValueToInt("cs_port");
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

public class GoogleLoginPacket : Packet
{
    public GoogleLoginPacket(string authcode, int server_index)
    {
        AddValue("token", authcode);
        AddValue("server_index", (long)server_index);

        // As with the other logins, the server index is recorded on UserInfo before the reply
        // arrives.
        MonoSingleton<UserInfo>.Instance.ServerIndex = server_index;

        PacketID = PacketType.Req_Login_Google_User;
        ResID = PacketType.Res_Login_Google_User;
    }
    public GoogleLoginPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // Same user and server fields as the other login replies.
            MonoSingleton<UserInfo>.Instance.UserIndex = GetValueToLong("user_index");
            MonoSingleton<UserInfo>.Instance.GameDB = GetValueToInt("gno");
            MonoSingleton<UserInfo>.Instance.RankDB = GetValueToInt("rno");
            MonoSingleton<UserInfo>.Instance.SessionID = GetValueToInt("session_id");

            MonoSingleton<NetworkManager>.Instance.GameServerIP = GetValueToString("gs_ip");
            MonoSingleton<NetworkManager>.Instance.GameServerPort = GetValueToInt("gs_port");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerIP = GetValueToString("cs_ip");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerPort = GetValueToInt("cs_port");
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

public class NaverLoginPacket : Packet
{
    public NaverLoginPacket(string id, string token, int server_index)
    {
        AddValue("naver_id", id);
        AddValue("token", token);
        AddValue("server_index", (long)server_index);

        // Stored immediately; a later NicknameCheckPacket or InitDataPacket reads this value back.
        MonoSingleton<UserInfo>.Instance.ServerIndex = server_index;

        PacketID = PacketType.Req_Login_Naver_User;
        ResID = PacketType.Res_Login_Naver_User;
    }
    public NaverLoginPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // Same user and server fields as the other login replies.
            MonoSingleton<UserInfo>.Instance.UserIndex = GetValueToLong("user_index");
            MonoSingleton<UserInfo>.Instance.GameDB = GetValueToInt("gno");
            MonoSingleton<UserInfo>.Instance.RankDB = GetValueToInt("rno");
            MonoSingleton<UserInfo>.Instance.SessionID = GetValueToInt("session_id");

            MonoSingleton<NetworkManager>.Instance.GameServerIP = GetValueToString("gs_ip");
            MonoSingleton<NetworkManager>.Instance.GameServerPort = GetValueToInt("gs_port");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerIP = GetValueToString("cs_ip");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerPort = GetValueToInt("cs_port");
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

public class FacebookLoginPacket : Packet
{
    public FacebookLoginPacket(string id, string token, int server_index)
    {
        AddValue("facebook_id", id);
        AddValue("token", token);
        AddValue("server_index", (long)server_index);

        // Stored immediately, like the other login requests.
        MonoSingleton<UserInfo>.Instance.ServerIndex = server_index;

        PacketID = PacketType.Req_Login_Facebook_User;
        ResID = PacketType.Res_Login_Facebook_User;
    }
    public FacebookLoginPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // Same user and server fields as the other login replies.
            MonoSingleton<UserInfo>.Instance.UserIndex = GetValueToLong("user_index");
            MonoSingleton<UserInfo>.Instance.GameDB = GetValueToInt("gno");
            MonoSingleton<UserInfo>.Instance.RankDB = GetValueToInt("rno");
            MonoSingleton<UserInfo>.Instance.SessionID = GetValueToInt("session_id");

            MonoSingleton<NetworkManager>.Instance.GameServerIP = GetValueToString("gs_ip");
            MonoSingleton<NetworkManager>.Instance.GameServerPort = GetValueToInt("gs_port");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerIP = GetValueToString("cs_ip");
            MonoSingleton<ChatNetworkManager>.Instance.ChattingServerPort = GetValueToInt("cs_port");
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

public class NicknameCheckPacket : Packet
{
    /// <summary>
    /// Holds the reply's status for the caller to read; it is set only when the error code is zero.
    /// </summary>
    public int Status;

    public NicknameCheckPacket(string user_nick)
    {
        AddValue("user_nick", user_nick);
        // Sends the server index that a login request stored, so the nickname is checked against
        // that server.
        AddValue("server_index", (long)MonoSingleton<UserInfo>.Instance.ServerIndex);

        PacketID = PacketType.Req_Check_Nickname;
        ResID = PacketType.Res_Check_Nickname;
    }
    public NicknameCheckPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            // Status 1 shows the duplicate-name dialog. Any other status shows nothing, and the
            // caller decides how to go on.
            if(Status == 1)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eDuplicateID, null, false);
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
