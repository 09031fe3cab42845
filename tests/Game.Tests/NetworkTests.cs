/*
 * Drives the client through sign-in and its networking against an in-process server, by clicking
 * the same UI handlers a player would and waiting on frames with ServerFixture.RunUntil. OpenLogin
 * and AssertMainScreen bracket the sign-in tests: one walks from start-up to LoginUI, the other
 * checks the player data and MainUI against the server's ServerAccount. The rest of the file tests
 * the wire itself. It covers encoding and checking packet bytes in both directions, routing
 * replies to callbacks by type, reassembling a reply split across reads, and the dialog shown once
 * the server stops.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Sign-in to the main screen against the server stand-in, and the rules the connection rests on.
/// </summary>
public class NetworkTests
{
    public static bool IsOpen(UI_ID id)
    {
        // The UIManager existence check comes first, so asking before the manager is created gives
        // false rather than creating or touching a missing singleton.
        return SingletonList.IsExist<UIManager>() && MonoSingleton<UIManager>.Instance.IsOpen(id);
    }

    public static T GetUI<T>(UI_ID id) where T : UIBase
    {
        // The `as` cast yields null when the open UI is not of type T.
        return MonoSingleton<UIManager>.Instance.GetUI(id, false) as T;
    }

    /// <summary>
    /// Returns the component of the first child with that exact name, or null when no child has the
    /// name or the match lacks T.
    /// </summary>
    static T Find<T>(Component panel, string name) where T : Component
    {
        // The true argument includes inactive children, so hidden widgets are found too.
        foreach (Transform t in panel.GetComponentsInChildren<Transform>(true))
            if (t.name == name)
                return t.GetComponent<T>();
        return null;
    }

    /// <summary> From IntroScene to the login screen, choosing the first language on a first start. </summary>
    static void OpenLogin()
    {
        // A first start stops at the language choice before reaching Running, while a later start
        // goes straight on, so either outcome ends the wait.
        Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.SelectLanguageUI) || GameManager.AppState == GameManager.AppStateType.Running, 30f));
        if (IsOpen(UI_ID.SelectLanguageUI))
            GetUI<SelectLanguageUI>(UI_ID.SelectLanguageUI).OnClick_OK();
        Assert.True(ServerFixture.RunUntil(() => GameManager.AppState == GameManager.AppStateType.Running, 30f));
        // LoginUI is asserted right after the click, without waiting, so the intro must open it
        // within the same call.
        GetUI<IntroUI>(UI_ID.IntroUI).OnClick_TouchScreen();
        Assert.True(IsOpen(UI_ID.LoginUI));
    }

    static void AssertMainScreen(ServerAccount account)
    {
        // MainUI and TopUI are both required, because the user data is only filled in once the
        // whole main screen is up.
        Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.MainUI) && IsOpen(UI_ID.TopUI), 60f));
        UserInfo user = MonoSingleton<UserInfo>.Instance;
        Assert.Equal("Tester", user.NickName);
        Assert.Equal(account.Level, user.Level);
        Assert.Equal(account.Gold, user.Gold);
        Assert.Equal(account.Cards.Count, user.CardList.Count);
        UserCardInfo leader = user.GetRepresentativeCard();
        Assert.Equal(account.RepresentativeCard, leader.UniqueIndex);

        // what MainUI shows: the name, the level and the representative hero's picture
        MainUI main = GetUI<MainUI>(UI_ID.MainUI);
        // The first Main_UserInfo is used, found including inactive children.
        Main_UserInfo info = main.GetComponentsInChildren<Main_UserInfo>(true)[0];
        Assert.Equal("Tester", Find<UILabel>(info, "lbName").text);
        Assert.Equal(account.Level.ToString(), Find<UILabel>(info, "lbLevel").text);
        // Only the ending of the texture name is compared, so a prefix on the loaded texture's
        // name does not fail the check.
        Assert.EndsWith(leader.GetCardInfo.image_name, Find<UITexture>(main, "texLeader").mainTexture.name);
    }

    /// <summary>
    /// This test needs the ServerFixture's account store to hold exactly one account after the two
    /// starts.
    /// </summary>
    [Fact]
    public void GoogleSignInReachesTheMainScreenAndASecondStartSkipsTermsAndNickname()
    {
        using (ServerFixture server = new ServerFixture())
        {
            // Start comes before PointClient because the fixture's ports must be set after
            // GameHost's reset, or the reset would overwrite them.
            GameHost.Start();
            server.PointClient();
            OpenLogin();
            GetUI<LoginUI>(UI_ID.LoginUI).OnClick_Google();

            Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.TermsUI), 30f));
            TermsUI terms = GetUI<TermsUI>(UI_ID.TermsUI);
            Find<UICheckBox>(terms, "checkPrivate").value = true;
            Find<UICheckBox>(terms, "checkService").value = true;
            terms.OnToggle_Event();

            Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.NicknameUI), 30f));
            NicknameUI nickname = GetUI<NicknameUI>(UI_ID.NicknameUI);
            UIInput input = Find<UIInput>(nickname, "inputNickname");
            // The input is still empty here, so OK must not send a request.
            nickname.Click_OK();                        // empty: refused, nothing sent
            // The condition is never true, so this just runs one second of frames for any reply to
            // arrive; the result is ignored.
            ServerFixture.RunUntil(() => false, 1f);
            Assert.False(IsOpen(UI_ID.DialogUI));
            input.value = "Tester";
            nickname.Click_OK();
            Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.DialogUI), 30f));
            GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
            Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.PrologueUI), 30f));   // a new account's prologue
            GetUI<PrologueUI>(UI_ID.PrologueUI).Click_Next();

            // At this point the new Google sign-in has made the only account, so the first one is
            // it.
            ServerAccount account = System.Linq.Enumerable.First(server.Server.Handlers.Accounts);
            AssertMainScreen(account);

            // second start: same device, same account, no terms or nickname
            GameHost.Start(true);
            server.PointClient();
            OpenLogin();
            GetUI<LoginUI>(UI_ID.LoginUI).OnClick_Google();
            // Waiting on any of the three screens lets a wrong turn into terms or nickname fail on
            // the asserts below instead of timing out.
            Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.MainUI) || IsOpen(UI_ID.TermsUI) || IsOpen(UI_ID.NicknameUI), 60f));
            Assert.False(IsOpen(UI_ID.TermsUI));
            Assert.False(IsOpen(UI_ID.NicknameUI));
            AssertMainScreen(account);
            // A second account here would mean the device was not matched to the first.
            Assert.Single(server.Server.Handlers.Accounts);
        }
    }

    /// <summary>
    /// The guest id of a login reply, past a float's 2^24, is kept whole on the device and sent at
    /// the next guest login.
    /// </summary>
    [Fact]
    public void AGuestIdIsKeptWholeForTheNextGuestLogin()
    {
        using (ServerFixture server = new ServerFixture())
        {
            GameHost.Start();
            server.PointClient();
            OpenLogin();
            // 16777217 is 2^24 + 1. A float has a 24-bit significand, so read as a float it would
            // round to 16777216 and the saved id would be off by one. Building the packet from
            // this reply is what stores the id; the object itself is discarded.
            new GuestLoginPacket(new Packet(Encoding.UTF8.GetBytes("{\"error\":0,\"guest_id\":16777217}"), PacketType.Res_Login_Guest_User));

            // The login has to reach the server and come back, so the stored id is checked only
            // after TermsUI shows the round trip finished.
            MonoSingleton<LoginManager>.Instance.Req_Login(LoginManager.LoginType.eGuest, string.Empty, string.Empty);
            Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.TermsUI), 30f));      // signed in: a new account's terms
            // The default "0" is returned only if nothing was saved, which would fail the match.
            Assert.Equal("16777217", MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.GUEST_ID, "0"));
        }
    }

    // the rules the connection rests on

    const string LongReply = "{\"error\":0,\"key\":\"a reply long enough to fill several cipher blocks\"}";

    /// <summary>
    /// Mirrors the client's receive path. The header is read from the leading bytes, and the body
    /// is everything after PacketHeader.headerSize, with its length passed alongside.
    /// </summary>
    static Packet Received(byte[] bytes)
    {
        PacketHeader header = new PacketHeader();
        header.SetByte(bytes);
        Packet packet = new Packet();
        packet.SetHeader(header);
        packet.SetBytes(bytes.AsSpan(PacketHeader.headerSize).ToArray(), bytes.Length - PacketHeader.headerSize);
        return packet;
    }

    [Fact]
    public void PacketBytesPassAesAndCrcAndAreRefusedWhenAltered()
    {
        // a request as the client builds it, read by the server
        byte[] request = new LockCardPacket(123456789012L, true).GetBytes();
        PacketHeader header;
        // ReadPacket gives back the body's JSON text, where the lock flag true is written as 1.
        Assert.Equal("{\"cu\":123456789012,\"lock\":1}", GameServer.ReadPacket(new MemoryStream(request), out header));
        // XOR 0x20 flips a single bit in the body's second byte; the server's read must then
        // return null.
        request[PacketHeader.headerSize + 1] ^= 0x20;
        Assert.Null(GameServer.ReadPacket(new MemoryStream(request), out header));

        // a reply as the server writes it, verified by the client
        MemoryStream reply = new MemoryStream();
        // Sequence 0 is used since no request is being answered; LongReply spans several cipher
        // blocks.
        GameServer.WritePacket(reply, (ushort)PacketType.Res_Get_Google_RSA_Key, 0, LongReply);
        Packet good = Received(reply.ToArray());
        Assert.True(good.Verification());
        Assert.Equal(LongReply, Encoding.UTF8.GetString(good.DataByte));

        byte[] altered = reply.ToArray();
        // The same one-bit flip as on the request side, now caught by the client's Verification.
        altered[PacketHeader.headerSize + 1] ^= 0x20;
        Assert.False(Received(altered).Verification());
    }

    /// <summary> A client NetworkManager pointed at host:port, before its first frame. </summary>
    static NetworkManager Client(string host, int port)
    {
        // Reset and StartApplication give a fresh client, and the login host and port are set
        // before any frame runs, so the first connection goes to them.
        GameHost.Reset();
        MonoSingleton<GameManager>.Instance.StartApplication();
        MonoSingleton<GameSetting>.Instance.LoginServerIP = host;
        MonoSingleton<GameSetting>.Instance.LoginServerPort = port;
        return MonoSingleton<NetworkManager>.Instance;
    }

    [Fact]
    public void EachReplyGoesToTheCallbackWaitingForItsType()
    {
        using (ServerFixture server = new ServerFixture())
        {
            NetworkManager net = Client(server.Server.Host, server.Server.Port);
            Packet key = null, beat = null;
            // Both requests are in flight at once, so each reply must be matched to its own
            // callback by type, not by arrival order.
            net.Send(new GetGoogleRSAKeyPacket(), p => key = p);
            net.Send(new HeartBeatPacket(), p => beat = p);

            Assert.True(ServerFixture.RunUntil(() => key != null && beat != null, 30f));
            Assert.Equal(PacketType.Res_Get_Google_RSA_Key, key.PacketID);
            // The callback's packet is wrapped in a new Packet so its JSON body is parsed, which
            // lets its "key" be read.
            Assert.Equal("local", new Packet(key.DataByte, key.PacketID).GetValueToString("key"));
            Assert.Equal(PacketType.Res_Heart_Beat, beat.PacketID);
        }
    }

    [Fact]
    public void AReplySplitAcrossReadsIsReassembled()
    {
        string host;
        int port;
        // Only the host is used; port 0 below lets the OS pick a free port.
        ServerSettings.Read(null, out host, out port);
        TcpListener listener = new TcpListener(IPAddress.Parse(host), 0);
        listener.Start();
        string key = new string('k', 20000);   // a body over two receive buffers long

        Thread server = new Thread(() => {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                Stream stream = client.GetStream();
                PacketHeader header;
                GameServer.ReadPacket(stream, out header);
                MemoryStream reply = new MemoryStream();
                // The reply type is the request type plus one and carries the request's sequence
                // number, as the client expects.
                GameServer.WritePacket(reply, (ushort)(header.id + 1), header.seq, "{\"error\":0,\"key\":\"" + key + "\"}");
                byte[] bytes = reply.ToArray();
                // Each pair is an offset and a count: bytes 0–15, then 16–5015, then 5016 to the
                // end. The split cuts across both the header and the body.
                foreach (int[] part in new[] { new[] { 0, 16 }, new[] { 16, 5000 }, new[] { 5016, bytes.Length - 5016 } })
                {
                    stream.Write(bytes, part[0], part[1]);
                    stream.Flush();
                    // The pause after each write makes the parts likely to arrive as separate
                    // reads on the client.
                    Thread.Sleep(100);
                }
                // The connection stays open for a second before disposal so the client can finish
                // reading.
                Thread.Sleep(1000);
            }
        });
        // As a background thread it does not keep the test process alive if the client never
        // connects.
        server.IsBackground = true;
        server.Start();

        NetworkManager net = Client(host, ((IPEndPoint)listener.LocalEndpoint).Port);
        Packet reply = null;
        net.Send(new GetGoogleRSAKeyPacket(), p => reply = p);
        Assert.True(ServerFixture.RunUntil(() => reply != null, 30f));
        // Parsing the reply through the packet's constructor stores its key in IABManager.RSA_Key.
        new GetGoogleRSAKeyPacket(reply);
        Assert.Equal(key, MonoSingleton<IABManager>.Instance.RSA_Key);
        listener.Stop();
    }

    [Fact]
    public void WithTheServerStoppedTheClientReconnectsAndThenAsks()
    {
        // The fixture is not in a using block because the test stops the server itself partway
        // through.
        ServerFixture server = new ServerFixture();
        NetworkManager net = Client(server.Server.Host, server.Server.Port);
        Packet beat = null;
        net.Send(new HeartBeatPacket(), p => beat = p);
        Assert.True(ServerFixture.RunUntil(() => beat != null, 30f));

        // Stopping the server after a successful heartbeat leaves the client's connection dead
        // while it is running.
        server.Dispose();
        Assert.True(ServerFixture.RunUntil(() => IsOpen(UI_ID.DialogUI), 60f));
        // The message is compared with the not-connected text from MessageManager, not a literal.
        Assert.Equal(MessageManager.GetMessage(MessageID.eNotConnectServer), Find<UILabel>(GetUI<DialogUI>(UI_ID.DialogUI), "lbMessage").text);
    }
}
