// Stand-in for the game's server: listens for the client on one port and for chat on a second,
// speaks the client's framing (16-byte PacketHeader, AES body, CRC32 of the json text) and answers
// each request with its reply type (Res = Req + 1), built by ServerHandlers from one in-memory
// account per sign-in; the chat relays a channel's lines and tells it its members' deeds (Alarm);
// ServerWeb answers the web pages on a third port. No game rules beyond handing back what the
// client asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
    static readonly byte[] Key = new byte[16];  // the all-zero key Packet uses
    // the replies' text as written, not escaped (a nickname or a mail's message in any language)
    public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly TcpListener mGame;
    readonly TcpListener mChat;
    readonly List<TcpClient> mClients = new List<TcpClient>();
    readonly List<ChatMember> mChatMembers = new List<ChatMember>();
    public readonly ServerHandlers Handlers;
    public readonly ServerWeb Web;

    public string Host { get; private set; }
    public int Port { get { return ((IPEndPoint)mGame.LocalEndpoint).Port; } }
    public int ChatPort { get { return ((IPEndPoint)mChat.LocalEndpoint).Port; } }
    public int WebPort { get { return Web.Port; } }

    /// <summary> A chat connection and what its join told about the user. </summary>
    class ChatMember
    {
        public Stream Stream;
        public JsonObject Join;
        public int Channel = -1;
    }

    /// <summary> A webPort of 0 takes a free port. </summary>
    public GameServer(string host, int port, int webPort = 0)
    {
        Host = host;
        mGame = new TcpListener(IPAddress.Parse(host), port);
        mChat = new TcpListener(IPAddress.Parse(host), 0);
        Handlers = new ServerHandlers(this);
        Web = new ServerWeb(host, webPort);
    }

    public void Start()
    {
        mGame.Start();
        mChat.Start();
        Web.Start();
        new Thread(() => AcceptLoop(mGame, false)) { IsBackground = true }.Start();
        new Thread(() => AcceptLoop(mChat, true)) { IsBackground = true }.Start();
        Console.WriteLine("[Server] game {0}:{1}, chat {0}:{2}, web {0}:{3}", Host, Port, ChatPort, WebPort);
    }

    public void Stop()
    {
        mGame.Stop();
        mChat.Stop();
        Web.Stop();
        lock (mClients)
        {
            foreach (TcpClient c in mClients)
                c.Close();
            mClients.Clear();
        }
    }

    void AcceptLoop(TcpListener listener, bool isChat)
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { return; }   // stopped
            client.NoDelay = true;
            lock (mClients)
                mClients.Add(client);
            new Thread(() => Serve(client, isChat)) { IsBackground = true }.Start();
        }
    }

    void Serve(TcpClient client, bool isChat)
    {
        NetworkStream stream;
        try { stream = client.GetStream(); }
        catch (Exception) { return; }   // closed before it was served
        ServerSession session = new ServerSession();
        ChatMember member = isChat ? new ChatMember { Stream = stream } : null;
        if (member != null)
            lock (mChatMembers)
                mChatMembers.Add(member);
        try
        {
            while (true)
            {
                PacketHeader header;
                string json = ReadPacket(stream, out header);
                if (json == null)
                    break;
                JsonObject req = json.Length > 0 ? (JsonNode.Parse(json) as JsonObject ?? new JsonObject()) : new JsonObject();
                PacketType type = (PacketType)header.id;
                if (type != PacketType.Req_Heart_Beat && type != PacketType.Req_Chat_Heart_Beat)
                    Console.WriteLine("[Recv] {0} {1}", type, json);

                if (isChat)
                    Chat(member, type, req);
                else
                    WritePacket(stream, (ushort)(header.id + 1), header.seq, Handlers.Handle(session, type, req).ToJsonString(Json));
            }
        }
        catch (Exception e)
        {
            if (!(e is IOException || e is SocketException || e is ObjectDisposedException))
                Console.WriteLine("[Server] {0}", e);
        }
        if (member != null)
            lock (mChatMembers)
                mChatMembers.Remove(member);
        lock (mClients)
            mClients.Remove(client);
        client.Close();
    }

    /// <summary> 채팅: join answers with the channel, a chat line goes to everyone in the channel. </summary>
    void Chat(ChatMember member, PacketType type, JsonObject req)
    {
        if (type == PacketType.Req_Join_Channel)
        {
            member.Join = req;
            int channel = (int)req["channel_no"];
            member.Channel = channel > 0 ? channel : 1;
            JsonObject res = new JsonObject { ["error"] = 0, ["channel_no"] = member.Channel };
            WritePacket(member.Stream, (ushort)PacketType.Res_Join_Channel, 0, res.ToJsonString(Json));
        }
        else if (type == PacketType.Req_Send_ChatMessage && member.Join != null)
        {
            JsonObject res = new JsonObject {
                ["user_index"] = (long)member.Join["user_index"],
                ["gno"] = (int)member.Join["gno"],
                ["colo_grade"] = (int)member.Join["colo_grade"],
                ["user_nick"] = (string)member.Join["user_nick"],
                ["msg"] = (string)req["msg"],
            };
            List<ChatMember> members;
            lock (mChatMembers)
                members = mChatMembers.FindAll(m => m.Channel == member.Channel);
            foreach (ChatMember m in members)
                WritePacket(m.Stream, (ushort)PacketType.Res_Send_ChatMessage, 0, res.ToJsonString(Json));
        }
    }

    /// <summary>
    /// 알림: a deed (ServerHandlers.Alarms) to everyone in the channel of the user's last chat
    /// join, the doer too, named as its join named it; nothing for a user not in the chat.
    /// </summary>
    public void Alarm(long userIndex, JsonObject alarm)
    {
        List<ChatMember> members;
        lock (mChatMembers)
        {
            ChatMember doer = mChatMembers.FindLast(m => m.Join != null && (long)m.Join["user_index"] == userIndex);
            if (doer == null)
                return;
            alarm["user_index"] = userIndex;
            alarm["gno"] = (int)doer.Join["gno"];
            alarm["user_nick"] = (string)doer.Join["user_nick"];
            members = mChatMembers.FindAll(m => m.Channel == doer.Channel);
        }
        foreach (ChatMember m in members)
        {
            try { WritePacket(m.Stream, (ushort)PacketType.Res_Send_Event, 0, alarm.ToJsonString(Json)); }
            catch (Exception) { }   // a member that left meanwhile: the deed's reply goes on
        }
    }

    /// <summary>
    /// Reads one packet; null when the connection ends. The request's CRC covers the json text with
    /// its terminating zero, as Packet builds it; a packet that fails the check ends the connection.
    /// </summary>
    public static string ReadPacket(Stream stream, out PacketHeader header)
    {
        header = new PacketHeader();
        byte[] head = new byte[PacketHeader.headerSize];
        if (!ReadAll(stream, head))
            return null;
        header.SetByte(head);
        byte[] body = new byte[header.size - PacketHeader.headerSize];
        if (!ReadAll(stream, body))
            return null;

        string json;
        try { json = Utility.AES_Decrypt128(body, Key); }
        catch (CryptographicException) { json = null; }
        if (json == null || CRC32.getCRC(json + "\0") != header.crc)
        {
            Console.WriteLine("[Server] CRC mismatch on packet {0}", header.id);
            return null;
        }
        return json;
    }

    static bool ReadAll(Stream stream, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n <= 0)
                return false;
            read += n;
        }
        return true;
    }

    /// <summary> Writes header and body in one write; the reply's CRC covers the json text as the client decrypts it. </summary>
    public static void WritePacket(Stream stream, ushort id, ushort seq, string json)
    {
        byte[] body = Utility.AES_Encrypt128(json, Key);
        PacketHeader header = new PacketHeader();
        header.id = id;
        header.seq = seq;
        header.size = (ushort)(PacketHeader.headerSize + body.Length);
        header.crc = CRC32.getCRC(json);

        byte[] bytes = new byte[header.size];
        header.GetByte().CopyTo(bytes, 0);
        body.CopyTo(bytes, PacketHeader.headerSize);
        lock (stream)
            stream.Write(bytes, 0, bytes.Length);
    }
}
