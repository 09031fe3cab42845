/*
 * Keeps one TCP connection to the chat server, moving through None, Connecting and Connected, and
 * back to None when the socket closes. A background task reads framed packets into a locked queue.
 * Update drains that queue on the main thread, checks each packet, and hands it to a one-shot
 * callback keyed by response ID or to ChattingManager. Packets sent while connecting are held and
 * sent from Update once the connection is up.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 채팅 서버 연결: the game server's framing (header, AES body, CRC) on its own socket. Replies go
/// to the callback waiting for them; broadcasts (chat lines, events) go to ChattingManager.
/// </summary>
public class ChatNetworkManager : MonoSingleton<ChatNetworkManager>
{
    enum ChatState { None, Connecting, Connected }

    public string ChattingServerIP;     // 채팅서버 ip (로그인 응답)
    public int ChattingServerPort;      // 채팅서버 port

    TcpClient mSocket;
    /// <summary>
    /// Volatile because the connect continuation and the receive task write it off the main thread,
    /// while Update and Send read it.
    /// </summary>
    volatile ChatState mState = ChatState.None;
    readonly Queue<Packet> mRecvQueue = new Queue<Packet>();
    readonly Dictionary<PacketType, Action<Packet>> mRecvCallbackList = new Dictionary<PacketType, Action<Packet>>();
    readonly List<Packet> mWaitSendList = new List<Packet>();   // 연결 중에 보낸 패킷

    void Awake()
    {
        // Parenting under the DontDestroy object ties this manager's lifetime to that object.
        transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
    }

    public bool IsConnected() { return mState == ChatState.Connected; }
    public bool IsConnecting() { return mState == ChatState.Connecting; }
    public bool IsNotConnected() { return mState == ChatState.None; }

    public void ConnectServer()
    {
        // Runs only from None, so calling it while connecting or connected does nothing.
        if (mState != ChatState.None)
            return;

        mState = ChatState.Connecting;
        // Drops packets held from an earlier attempt.
        mWaitSendList.Clear();
        TcpClient socket = new TcpClient();
        // Stored before connecting so the continuation can tell whether its socket is still the
        // current one. A replaced socket is closed and never becomes Connected.
        mSocket = socket;
        socket.NoDelay = true;
        // The continuation may run off the main thread, so it only sets the volatile state and
        // starts the read loop.
        socket.ConnectAsync(ChattingServerIP, ChattingServerPort).ContinueWith((Task t) => {
            if (t.IsFaulted || socket != mSocket)
            {
                LogManager.Log(LogType.NetWork, "[Chat] Connect Failed");
                Close(socket);
                return;
            }
            mState = ChatState.Connected;
            Task.Run(() => RecvLoop(socket));
        });
    }

    async Task RecvLoop(TcpClient socket)
    {
        try
        {
            NetworkStream stream = socket.GetStream();
            byte[] headerBytes = new byte[PacketHeader.headerSize];
            while (true)
            {
                await stream.ReadExactlyAsync(headerBytes, 0, headerBytes.Length);
                PacketHeader header = new PacketHeader();
                header.SetByte(headerBytes);

                // header.size counts the header too, so a size equal to headerSize gives an empty
                // body. A size below it gives a negative length and throws, which ends the loop.
                byte[] body = new byte[header.size - PacketHeader.headerSize];
                await stream.ReadExactlyAsync(body, 0, body.Length);

                Packet packet = new Packet();
                packet.SetHeader(header);
                packet.SetBytes(body, body.Length);
                // Locked because Update dequeues from the main thread at the same time.
                lock (mRecvQueue)
                    mRecvQueue.Enqueue(packet);
            }
        }
        catch (Exception e)
        {
            // End of stream or any read error ends the loop and closes the socket.
            LogManager.Log(LogType.NetWork, "[Chat] Recv : {0}", e.Message);
            Close(socket);
        }
    }

    void Close(TcpClient socket)
    {
        socket.Close();
        // Only the current socket resets the state, so closing a stale socket leaves a newer
        // connection alone.
        if (socket == mSocket)
            mState = ChatState.None;
    }

    void Update()
    {
        // Copies and clears before sending, so the held list is empty before any send runs.
        // Callbacks were registered when each packet was first sent, so null is passed here.
        if (mState == ChatState.Connected && mWaitSendList.Count > 0)
        {
            List<Packet> waitList = new List<Packet>(mWaitSendList);
            mWaitSendList.Clear();
            foreach (Packet packet in waitList)
                Send(packet, null);
        }

        while (true)
        {
            Packet packet;
            lock (mRecvQueue)
            {
                if (mRecvQueue.Count == 0)
                    return;
                packet = mRecvQueue.Dequeue();
            }

            // A packet that fails verification is dropped, and any callback waiting for its ID
            // stays registered.
            if (!packet.Verification())
            {
                LogManager.Log(LogType.NetWork, "[Chat] Packet Verification is Failed : {0}", packet.PacketID);
                continue;
            }

            Action<Packet> action;
            if (mRecvCallbackList.TryGetValue(packet.PacketID, out action))
            {
                // Removed before the call so each callback fires once. A callback that sends again
                // can register a new one.
                mRecvCallbackList.Remove(packet.PacketID);
                action(packet);
            }
            else if (packet.PacketID == PacketType.Res_Send_ChatMessage)
            {
                MonoSingleton<ChattingManager>.Instance.Res_ChatMessage(packet);
            }
            else if (packet.PacketID == PacketType.Res_Send_Event)
            {
                MonoSingleton<ChattingManager>.Instance.Res_EventMessage(packet);
            }
        }
    }

    public void Send(Packet packet, Action<Packet> callback)
    {
        // Keyed by response ID, so a second send with the same ResID before the reply replaces the
        // first callback.
        if (callback != null)
            mRecvCallbackList[packet.ResID] = callback;

        // Sent while connecting, the packet waits for the connection.
        if (mState != ChatState.Connected)
        {
            // In the None state the packet is dropped.
            if (mState == ChatState.Connecting)
                mWaitSendList.Add(packet);
            return;
        }

        // Any send (re)starts the chat ping timer, so a heartbeat keeps it going.
        if (!MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.CHATTING_PING))
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.CHATTING_PING, 0, MonoSingleton<GameSetting>.Instance.PING_TIME);

        try
        {
            byte[] bytes = packet.GetBytes();
            // The write is synchronous and blocks the main thread until the bytes are handed to
            // the socket.
            mSocket.GetStream().Write(bytes, 0, bytes.Length);
        }
        catch (Exception e)
        {
            LogManager.Log(LogType.NetWork, "[Chat] Send : {0}", e.Message);
            // A failed write closes the socket and returns the state to None, so later sends are
            // dropped until ConnectServer runs again.
            Close(mSocket);
        }
    }

    /// <summary> 채팅 서버 핑 (응답 없음) </summary>
    public void SendChatHeartBeat()
    {
        // No callback, because the server sends no reply.
        Send(new ChatHeartBeatPacket(), null);
    }
}
