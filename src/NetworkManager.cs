/*
 * Keeps one TCP connection to a game server and carries request packets out and response packets
 * in. A coroutine waits for the state to become Connecting, starts an asynchronous connect, and
 * passes the outcome to ConnectResultProcess, which either schedules a retry or starts the receive
 * chain. Reads run in socket callbacks: header, then body in chunks into a stream buffer, then a
 * finished Packet is queued. Update drains that queue on the main thread, runs the one-shot
 * callback registered for the response ID and sends the next waiting request. Send moves the state
 * to WaitRecv, so further sends are parked in a wait list until a response arrives. The state
 * field and receive queue, written from callbacks, are guarded by queueLock.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Text;
using System.Net.Sockets;
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// 네트워크 매니져
/// </summary>
public class NetworkManager : MonoSingleton<NetworkManager> {
    /// <summary>
    /// Largest single read from the socket; a body bigger than this is read in several chunks.
    /// </summary>
    private const int RECV_BUFFER_SIZE = 8192;              //[c]recvBuffer    
    /// <summary>
    /// Upper bound on a packet body; a header announcing more is rejected as a packet error.
    /// </summary>
    private const int STREAM_BUFFER_SIZE = 1024 * 1024 * 5; //[c]mStreamBuffer 5MB

    /// <summary>
    /// Connecting is polled by the Connecting coroutine, WaitRecv means a request is outstanding
    /// under the SEND_TIMEOUT timer, and CloseSocket is set by receive callbacks and handled in
    /// Update.
    /// </summary>
    public enum NetState {
        None = 0,
        Connecting,
        ConnectFailed,
        ConnectionTimeout,
        Connected,
        WaitRecv,
        CloseSocket
    }

    NetState mNetworkState;                 //[c]한번이라도 연결이된 상태인
    /// <summary>
    /// Pre-incremented when assigned, so the first sequenced request gets 1; set back to 0 when a
    /// Res_Reset_Sequence response succeeds.
    /// </summary>
    ushort mCurrSeq;                        //[c]연결되고 패킷 시퀀스
    /// <summary>
    /// Until ConnectGameServer sets this, requests other than CheckSession go out without a
    /// sequence number.
    /// </summary>
    bool mIsSeqStart;                       //[c]시퀀스 시작여부
    /// <summary>
    /// Only ConnectGameServer clears this, so once set, later connects started from state None also
    /// go through ReConnection.
    /// </summary>
    bool mIsReconnect;                      //[c]재접속여부
    /// <summary>
    /// Compared with RECONNECT_COUNT in RetryConnect and SendTimeOut, and cleared when any verified
    /// response is handled.
    /// </summary>
    int mReConnectCount;                    //[c]재접속 횟수

    string mGameServerIP;                   //서버 ip
    private int mGameServerPort;            //[c]서버 port    

    /// <summary>
    /// Set by callbacks on failure and logged by CheckCloseSocket on the main thread.
    /// </summary>
    string mErrorText;                      //[c]통신에러 텍스트
    /// <summary>
    /// When true, a completed reconnect sends a CheckSessionPacket first; otherwise it just resends
    /// the first waiting request.
    /// </summary>
    bool mIsRecvMainPacket;                 //[c]메인패킷 수신여부


    /// <summary>
    /// 게임서버 결정
    /// </summary>
    public string GameServerIP {
        // Read by the connect coroutine on its next attempt; a connection already open is not
        // affected.
        set {
            mGameServerIP = value;
        }
    }

    /// <summary>
    /// 게임서버 포트
    /// </summary>
    public int GameServerPort
    {
        set
        {
            mGameServerPort = value;
        }
    }

    /// <summary>
    /// 메인패킷 수신 여부
    /// </summary>
    public bool IsRecvMainPacket
    {
        set
        {
            mIsRecvMainPacket = value;
        }
    }

    TcpClient mSocket;                      //[c]소켓

    /// <summary>
    /// Holds the stream and buffer given in RecvStart plus the offset and byte counts the read
    /// callbacks use for the current chunk.
    /// </summary>
    ClientState mClientState;               //[c]클라이언트 상태

    /// <summary>
    /// Target of every socket read; each finished chunk is copied into mStreamBuffer before the
    /// next read reuses it.
    /// </summary>
    byte[] mRecvBuffer;                     //[c]리시브 버퍼
    /// <summary>
    /// Assembles one packet body; each chunk lands at the offset equal to the body bytes already
    /// collected.
    /// </summary>
    byte[] mStreamBuffer;                   //[c]리시브 스트림

    /// <summary>
    /// Filled from the receive callback in AddQueue and drained by Update through GetMessage.
    /// </summary>
    Queue mRecvPacketQueue;                 //[c]큐

    /// <summary>
    /// Shared by the header and body callbacks; reset after each packet and when the socket closes.
    /// </summary>
    PacketHeader mPacketHeader;             //[c]패킷 헤더
    /// <summary>
    /// Distinguishes a broken packet or exception from a plain close; SendTimeOut then shows the
    /// dialog instead of reconnecting.
    /// </summary>
    bool mIsPacketError;                    //[c]패킷 에러여부

    /// <summary>
    /// Body length announced by the header, with the header size already subtracted.
    /// </summary>
    int mTotalRecvSize;                     //[c]전체 사이즈
    int mAccumRecvSize;                     //[c]스트림 누적사이즈

    /// <summary>
    /// Keyed by response ID; a second registration for the same ID replaces the first, and the
    /// entry is removed when its response is dispatched, so each callback runs at most once.
    /// </summary>
    Dictionary<PacketType, Action<Packet>> mRecvCallbackList;               //[c]수신 콜백 리스트

    /// <summary>
    /// Requests not yet sent; ReSendPacket takes from the front, and an unanswered request is put
    /// back at the front so it goes before newer ones.
    /// </summary>
    List<Packet> mWaitSendList;             //[c]요청 send 리스트
    /// <summary>
    /// The request awaiting a reply; requeued at the front on close or timeout and cleared when any
    /// response is handled.
    /// </summary>
    Packet mLastSendPacket;

    /// <summary>
    /// Both buffers are allocated once here and reused for every packet.
    /// </summary>
    public NetworkManager()
    {
        mClientState    = new ClientState();
        mRecvBuffer     = new byte[RECV_BUFFER_SIZE];
        mStreamBuffer   = new byte[STREAM_BUFFER_SIZE];
        mRecvPacketQueue = new Queue();
        mPacketHeader   = new PacketHeader();
        mRecvCallbackList = new Dictionary<PacketType, Action<Packet>>();
        mWaitSendList   = new List<Packet>();
        mErrorText      =string.Empty;
        mSocket         = new TcpClient();
    }

    

    /// <summary>
    /// Starts on the login server address without sequencing; the connect loop idles until some
    /// call sets Connecting.
    /// </summary>
    void Start()
    {
        transform.parent = DontDestroy.Instance.transform;

        mCurrSeq        = 0;
        mIsSeqStart     = false;
        mGameServerIP   = GameSetting.Instance.LoginServerIP;
        mGameServerPort = GameSetting.Instance.LoginServerPort;

        StartCoroutine(Connecting());
    }

    /// <summary>
    /// queueLock guards both the state field and the receive queue, since callbacks write both.
    /// </summary>
    readonly static object queueLock = new object();
    readonly static object sendLock = new object();

    /// <summary>
    /// Called from the main thread and from socket callback threads.
    /// </summary>
    void ChangeNetState(NetState nState)
    {
        
        lock (queueLock)
        {
            mNetworkState = nState;
        }

    }

    /// <summary>
    /// Only requests a connection; the Connecting coroutine acts on it next frame.
    /// </summary>
    void Connection()
    {
        ChangeNetState(NetState.Connecting);
    }

    /// <summary>
    /// 연결
    /// </summary>
    IEnumerator Connecting()
    {
        // Runs for the life of the object: each pass waits for Connecting, starts one connect with
        // a CONNECT_TIMEOUT timer, keeps the UI blocked while the state stays Connecting, then
        // handles the result.
        while (true)
        {
            while (mNetworkState != NetState.Connecting) { yield return null; }
            
            try
            {
                // A fresh TcpClient per attempt, since CloseSocket closes and nulls the previous
                // one.
                mSocket = new TcpClient();
                mSocket.BeginConnect(mGameServerIP, mGameServerPort, ConnectCallback, mSocket);
                
                //연결 타임 아웃 체크
                TimeManager.Instance.StartTimer(TimerType.CONNECT_TIMEOUT, 0, GameSetting.Instance.NETWORK_TIME_OUT);
            }
            catch (SocketException e)
            {
                LogManager.Log(LogType.NetWork, "[Connecting] : {0} | {1}" , e.Message, e.ErrorCode);
            }

            UIManager.Instance.Lock("Net");

            // Ends when ConnectCallback sets a result, or when the CONNECT_TIMEOUT timer is gone,
            // which is read as expiry.
            while (mNetworkState == NetState.Connecting)
            {
                if (!TimeManager.Instance.IsTimerExist(TimerType.CONNECT_TIMEOUT))
                {
                    ChangeNetState(NetState.ConnectionTimeout);
                }
                yield return null;
            }

            UIManager.Instance.UnLock("Net");


            ConnectResultProcess();
        }
    }

    /// <summary>
    /// 연결 콜백
    /// </summary>
    /// <param name="asyncResult"></param>
    void ConnectCallback(IAsyncResult asyncResult)
    {
        try
        {
            // The client passed as state to BeginConnect, so the callback finishes the attempt
            // that started it.
            TcpClient client = (TcpClient)asyncResult.AsyncState;
            // Disables Nagle's algorithm so small request packets are sent without delay.
            client.NoDelay = true;
            client.EndConnect(asyncResult);
        }
        catch (SocketException e)
        {
            mErrorText = string.Format("[ConnectCallback] : {0} | {1}", e.Message, e.ErrorCode);    //에러 텍스트

            // The timeout error code leads to ConnectionTimeout, retried without the one-second
            // pause; other errors lead to ConnectFailed.
            if (e.ErrorCode == 10060) //타임아웃 오류잇을경우 다시 접속시킴.(LTE망으로 간헐적으로 연결실패됨.)
            {
                ChangeNetState(NetState.ConnectionTimeout);
            }
            else
            {
                ChangeNetState(NetState.ConnectFailed);
            }
            return;
        }

        // Set on a callback thread; the coroutine notices it next frame and starts receiving on
        // the main thread.
        ChangeNetState(NetState.Connected);
    }

    /// <summary>
    /// 연결 결과 처리
    /// </summary>
    void ConnectResultProcess()
    {
        // Failure closes, waits one second and retries; timeout closes and retries at once; both
        // count toward RECONNECT_COUNT in RetryConnect.
        if (mNetworkState == NetState.ConnectFailed)           //실패후 재시도 해야함
        {
            LogManager.Log(LogType.NetWork, "[ConnectResultProcess] : Connect Faild");

            CloseSocket();
            StartCoroutine(RetryConnect(1f));
        }
        else if (mNetworkState == NetState.ConnectionTimeout)  //타임아웃이후 재시도 해야함
        {
            LogManager.Log(LogType.NetWork, "[ConnectResultProcess] : Connect Timeout");
            CloseSocket();
            StartCoroutine(RetryConnect());
        }
        else
        {
            // Reached only with Connected, since the wait loop exits on no other state.
            RecvStart();

            if (mIsReconnect)
            {
                LogManager.Log(LogType.NetWorkImportant, "[Net] ReConnection complete");
                // Clears the network block left from the request that failed before the reconnect.
                UIManager.Instance.UnLock("Net");

                if(mIsRecvMainPacket)
                {
                    // Sent directly since the state is Connected; its response lets Send mark the
                    // matching waiting request for resend.
                    Send(new CheckSessionPacket());
                }
                else
                {
                    // Sends the first waiting request; the rest follow one per response.
                    ReSendPacket();
                }

            }
            else
            {
                LogManager.Log(LogType.NetWorkImportant, "[Net] Connection complete");
                ReSendPacket();
            }
        }
    }

    /// <summary>
    /// 연결 실패 및 타임아웃후 재시도
    /// </summary>
    /// <param name="delay"></param>
    IEnumerator RetryConnect(float delay = 0f)
    {
        if (delay > 0f)
        {
            UIManager.Instance.Lock("ReConnect");
            yield return new WaitForSeconds(delay);
            UIManager.Instance.UnLock("ReConnect");
        }

        // With RECONNECT_COUNT 3, the first attempt plus three retries run; the next failure
        // leaves the state None, resets the count and shows eNotConnectServer.
        if (mReConnectCount < GameSetting.Instance.RECONNECT_COUNT)
        {
            ChangeNetState(NetState.Connecting);
            mReConnectCount++;
        }
        else
        {
            ChangeNetState(NetState.None);
            UIManager.Instance.UnLock("Net");
			// The dialog's answer goes to SendTimeOutCallback: yes reconnects, no resets the app.
			UIManager.Instance.ShowDialog(MessageID.eNotConnectServer, SendTimeOutCallback);
            mReConnectCount = 0;
        }
    }
    /// <summary>
    /// 게임서버 접속
    /// </summary>
    public void ConnectGameServer()
    {
        // Only sets the state; the coroutine's next pass connects to whatever address and port are
        // set then.
        mIsSeqStart = true;
        mIsReconnect = false;

        ChangeNetState (NetState.Connecting);
    }    

    /// <summary>
    /// 소켓 닫기
    /// 앱닫을때 not respond 체크한경우 dispose코드에서 Close시 종료가 되지 않음.
    /// </summary>
    void CloseSocket()
    {
        
        if (mSocket != null)
        {
            try
            {
                // Cleared so a half-received packet is not continued on the next socket.
                mPacketHeader.Reset();
                mClientState.Reset();

                mSocket.Close();
                // A null socket makes Send reconnect instead of writing.
                mSocket = null;

                LogManager.Log(LogType.Warning, "[Net] Close Socket");
            }
            catch(Exception e)
            {
                LogManager.Log(LogType.Warning, "[Net] Close Socket Error : {0}", e.Message);
            }
            
        }
    }

    /// <summary>
    /// With state None, the next Send starts a new connection.
    /// </summary>
    public void NetworkEnd()
    {
        CloseSocket();
        ChangeNetState(NetState.None);
    }

    /// <summary>
    /// 보내기 타임아웃
    /// </summary>
    void SendTimeOut()
    {
        UIManager.Instance.UnLock("Net");

        // A packet error goes straight to the dialog; otherwise a reconnect is tried and counted.
        // With RECONNECT_COUNT 3, three timeouts reconnect quietly and the fourth shows the
        // dialog.
        if (mIsPacketError || mReConnectCount >= GameSetting.Instance.RECONNECT_COUNT)
        {
            mIsPacketError = false;
            mReConnectCount = 0;
			UIManager.Instance.ShowDialog(MessageID.eNotConnectServer, SendTimeOutCallback);
        }
        else
        {
            ReConnection();
            mReConnectCount++;
        }
    }

    /// <summary>
    /// 재접속 체크
    /// </summary>
    /// <param name="ok"></param>
    void SendTimeOutCallback(bool ok)
    {
        if( ok) 
        {
            ReConnection();
        } else 
        {
            GameManager.Instance.ResetApp( true);	
        }

    }

    /// <summary>
    /// Marks later connections as reconnects, closes the socket and lets the coroutine connect
    /// again.
    /// </summary>
    void ReConnection()
    {
        LogManager.Log(LogType.NetWorkImportant, "[Net] ReConnection");
        mIsReconnect = true;
        CloseSocket();
        Connection();
    }

    // Update is called once per frame
    void Update()
    {
        // The close check runs first; it sets the state to None, so the timeout check cannot also
        // act on the same frame.
        CheckCloseSocket();     //[c]소켓닫히면?
        CheckTimeout();         //[c]타임아웃여부체크
        CheckGetMessage();      //[c]메시지 받기체크
    }

    void CheckCloseSocket()
    {
        // Handling the state here keeps socket teardown and UI work on the main thread.
        if (mNetworkState == NetState.CloseSocket)
        {
            LogManager.Log(LogType.NetWork, mErrorText);

            // Puts the unanswered request back at the front with its old sequence, so Send later
            // marks it resend = 1.
            if (mLastSendPacket != null)
            {
                AddSendWaitQueue(mLastSendPacket, true);
                mLastSendPacket = null;
            }

            CloseSocket();
            ChangeNetState(NetState.None);
            SendTimeOut();
            mErrorText = string.Empty;
        }
    }

    /// <summary>
    /// 요청후 응답 타임아웃 확인
    /// </summary>
    void CheckTimeout()
    {
        if (mNetworkState == NetState.WaitRecv)
        {
            // SEND_TIMEOUT is started in Send; its absence while waiting is read as expiry.
            if (!TimeManager.Instance.IsTimerExist(TimerType.SEND_TIMEOUT))
            {
                LogManager.Log(LogType.NetWork, "[Net] Send Timeout");

                if (mLastSendPacket != null)
                {
                    AddSendWaitQueue(mLastSendPacket, true);
                    mLastSendPacket = null;
                }

                CloseSocket();
                ChangeNetState(NetState.None);
                SendTimeOut();
            }
            else
            {
                int nRemainTime = TimeManager.Instance.GetRemainingTime(TimerType.SEND_TIMEOUT, 0);
                // With NETWORK_TIME_OUT 10, the block appears once 3 or fewer seconds remain.
                if (nRemainTime <= 3) //타임아웃 3초전에 네트웍 터치 블럭 생성
                {
                    UIManager.Instance.Lock("Net");
                }
            }
        }
    }

    /// <summary>
    /// 메시지 받기 처리
    /// </summary>
    void CheckGetMessage()
    {
        // Drains every queued packet in the same frame.
        if (mRecvPacketQueue.Count > 0)
        {
            Packet tPacket = null;

            while ((tPacket = GetMessage()) != null)
            {
                RecvMessage(tPacket);
            }
        }
    }

    /// <summary>
    /// 수신 시작 
    /// </summary>
    void RecvStart()
    {
        try
        {
        // Failure to get the stream is answered with a reconnect.
        NetworkStream netStream = mSocket.GetStream();
        mClientState.SetNetStream(netStream);
        mClientState.SetBuffer(mRecvBuffer);
        // Each packet starts with a read of exactly the header size into the start of mRecvBuffer.
        mClientState.BeginRead(0, PacketHeader.headerSize, RecvPacketHeader);
        }
        catch(Exception e)
        {
            LogManager.Log(LogType.NetWork, "[RecvStart] : {0}", e.Message);
            ReConnection();
        }
    }

    /// <summary>
    /// 패킷 헤더 수신
    /// </summary>
    /// <param name="asyncResult"></param>
    void RecvPacketHeader(IAsyncResult asyncResult)
    {
        // Returning without a new read ends the receive chain for this socket.
        if (GameManager.AppState == GameManager.AppStateType.Expire)
        {
            return;
        }

        ClientState client = (ClientState)asyncResult.AsyncState;

        int recvNum = 0;
        try
        {
            recvNum = client.NetStream.EndRead(asyncResult);
        }
        catch (SocketException e)
        {
            mIsPacketError   = true;
            mErrorText       = string.Format("[RecvPacketHeader] {0} - {1}", e.Message, e.SocketErrorCode);
            ChangeNetState(NetState.CloseSocket);
            // A SocketException is not the only thing EndRead can throw; an I/O exception from a
            // dropped link is caught below and also sets CloseSocket.
            return;
        }
        catch (System.IO.IOException e)
        {
            mIsPacketError   = true;
            mErrorText       = string.Format("[RecvPacketHeader] {0}", e.Message);
            ChangeNetState(NetState.CloseSocket);
            return;
        }

        // Zero bytes means the peer closed; it is not a packet error, so SendTimeOut may
        // reconnect.
        if (recvNum == 0)
        {
            mErrorText = "[RecvPacketHeader] RecvSize is zero";
            ChangeNetState(NetState.CloseSocket);
            return;
        }

        // Any count other than the full header size is treated as a packet error.
        if (recvNum != PacketHeader.headerSize)
        {
            mIsPacketError  = true;
            mErrorText      = "[RecvPacketHeader] Wrong Header Size : " + recvNum;
            ChangeNetState(NetState.CloseSocket);
            return;
        }

        if (!mPacketHeader.bComplete)
        {
            // The size field includes the header, so a size of headerSize + 100 gives a 100-byte
            // body.
            mPacketHeader.SetByte(client.ByteBuffer);

            mTotalRecvSize = mPacketHeader.size - PacketHeader.headerSize;
            mAccumRecvSize = 0;

            // Negative means the size was smaller than a header; the upper bound keeps the copy
            // inside mStreamBuffer.
            if (mTotalRecvSize < 0 || mTotalRecvSize > STREAM_BUFFER_SIZE)
            {
                mIsPacketError  = true;
                mErrorText      = "[RecvPacketHeader] Wrong Packet Size : " + mPacketHeader.size;
                mTotalRecvSize  = 0;
                ChangeNetState(NetState.CloseSocket);
                return;
            }

            // First chunk target: a 20000-byte body reads 8192 first; a 300-byte body reads all
            // 300.
            int recvSize = mTotalRecvSize > RECV_BUFFER_SIZE ? RECV_BUFFER_SIZE : mTotalRecvSize;

            // Offset is where the chunk goes in mStreamBuffer; 0 for the first chunk.
            client.SetOffset(0);
            client.TotalRecvBytes = recvSize;
            client.BeginRead(0, recvSize, RecvBodyCallBack);
        }        
    }

    /// <summary>
    /// 바디 수신
    /// </summary>
    /// <param name="asyncResult"></param>
    void RecvBodyCallBack(IAsyncResult asyncResult)
    {               
        // Called again for every partial read until the current chunk is full.
        ClientState client = (ClientState)asyncResult.AsyncState;

        int recvBytes = 0;
        try
        {
            recvBytes = client.NetStream.EndRead(asyncResult);
        }
        catch (SocketException e)
        {
            mIsPacketError = true;
            mErrorText     = string.Format("[RecvBodyCallBack] {0} - {1}", e.Message, e.SocketErrorCode);
            ChangeNetState(NetState.CloseSocket);
            return;
        }
        catch (System.IO.IOException e)
        {
            mIsPacketError = true;
            mErrorText     = string.Format("[RecvBodyCallBack] {0}", e.Message);
            ChangeNetState(NetState.CloseSocket);
            return;
        }

        if (recvBytes == 0)
        {
            mErrorText = "[RecvBodyCallBack] RecvSize is zero";
            ChangeNetState(NetState.CloseSocket);            
            return;            
        }

        // A read can return fewer bytes than asked; for a 8192-byte chunk returning 5000, the next
        // read asks for 3192 at buffer index 5000.
        client.AddRecvBytes(recvBytes);

        int residual = client.TotalRecvBytes - client.AccumRecvBytes;

        if (residual > 0)
        {
            client.BeginRead(client.AccumRecvBytes, residual, RecvBodyCallBack);
            return;
        }

        // Copies the full chunk to its offset and adds it to the body total.
        Array.Copy(client.ByteBuffer, 0, mStreamBuffer, client.Offset, client.TotalRecvBytes);
        mAccumRecvSize += client.TotalRecvBytes;
        
        // A 20000-byte body is read as chunks of 8192, 8192 and 3616 at offsets 0, 8192 and 16384.
        if (mTotalRecvSize - mAccumRecvSize > 0)
        {            
            int recvSize = mTotalRecvSize - mAccumRecvSize;

            // Clears the finished chunk's counters and moves the offset to the end of the
            // assembled data.
            client.Reset();
            client.SetOffset(mAccumRecvSize);

            if (recvSize > RECV_BUFFER_SIZE)
            {
                client.TotalRecvBytes = RECV_BUFFER_SIZE;
                client.BeginRead(0, RECV_BUFFER_SIZE, RecvBodyCallBack);
            }
            else
            {
                client.TotalRecvBytes = recvSize;
                client.BeginRead(0, recvSize, RecvBodyCallBack);
            }
        }
        else
        {
            //패킷 수신 완료
            RecvComplete(client);
        }
    }

    /// <summary>
    /// 수신 완료
    /// </summary>
    /// <param name="cs"></param>
    void RecvComplete(ClientState cs)
    {
        // A packet is queued only if the header reports itself complete; the receive state below
        // is cleared either way.
        if (mPacketHeader.bComplete)
        {
            Packet recvPacket = new Packet();
            recvPacket.SetHeader(mPacketHeader);
            
            // The collected length bounds the copy, because the shared buffer can still hold bytes
            // of an earlier, longer packet.
            recvPacket.SetBytes(mStreamBuffer, mAccumRecvSize);

            // Dispatch happens later on the main thread in CheckGetMessage.
            AddQueue(recvPacket);
        }

        mPacketHeader.Reset();
        mTotalRecvSize = 0;
        mAccumRecvSize = 0;

        cs.Reset();

        try
        {
            cs.NetStream.Flush();
            // Starts the next header read so the chain continues.
            cs.BeginRead(0, PacketHeader.headerSize, RecvPacketHeader);
        }
        catch (Exception e)
        {
            mErrorText = e.Message;
        }
    }

    void AddQueue(Packet packet)
    {            
        lock (queueLock)
        {
            mRecvPacketQueue.Enqueue(packet);
        }

    }

    Packet GetMessage()
    {
        Packet packet = null;            
        // Returns null on an empty queue, which ends the drain loop in CheckGetMessage.
        if (mRecvPacketQueue.Count > 0)
        {
            lock (queueLock)
            {
                packet = (Packet)mRecvPacketQueue.Dequeue();
            }
            return packet;
        }         

        return null;
    }

    /// <summary>
    /// 받은 메시지 처리
    /// </summary>
    /// <param name="packet"></param>
    void RecvMessage(Packet packet)
    {
        // Any handled packet lifts the block set by Send or CheckTimeout.
        UIManager.Instance.UnLock("Net");

        if (GameManager.AppState == GameManager.AppStateType.Expire)
        {
            return;
        }

        //서버 암호화 시든 스레딩 문제인지 암호화 에러가 간헐적으로 나서 추가
        if (!packet.Verification() )
        {            
            // The packet is not dispatched; the dialog's handler ends the application.
            LogManager.Log(LogType.NetWork, "Packet Verification is Failed : {0}({1})", packet.PacketID, (int)packet.PacketID);
            UIManager.Instance.ShowDialog(MessageID.ePacketCryptError, GameManager.Instance.EndApplication, false);            
            return;
        }

        // A verified response shows the link works, so the retry count starts over.
        mReConnectCount = 0;

        byte[] data = packet.DataByte; //데이터 복사 후 분기처리 하기위해 byte[]로 처리 //string으로 바로처리시 조건에 따라 랙발생
        string dataString = Encoding.UTF8.GetString(data);
		if (packet.PacketID != PacketType.Res_Heart_Beat) {
			LogManager.Log(LogType.NetWorkImportant, "[Recv] {0} : {1} | ({3})\n{2}", (int)packet.PacketID, packet.PacketID, dataString, TimeManager.RealTimeSinceStartUp);
		}

        if (packet.PacketID == PacketType.Res_Reset_Sequence)
        {
            // On success the waiting requests lose their sequence numbers, so Send gives them new
            // ones from 1.
            ResetSequencePacket tPacket = new ResetSequencePacket(packet);
            if (tPacket.ErrorCode == (int)ErrorCode.NONE)
            {
                //시퀀스 초기화 성공
                mCurrSeq = 0;
                for (int i = 0; i < mWaitSendList.Count; i++)
                {
                    //대기 중인 패킷
                    Packet waitPacket = mWaitSendList[i];

                    waitPacket.Header.seq = 0;
                }
            }
        }
        else if (packet.PacketID == PacketType.Res_CheckSessionPacket)
        {
            // The response object is built and discarded; any effect comes from its constructor.
            new CheckSessionPacket(packet);
        }

        // Back to Connected so the next Send writes at once instead of parking.
        ChangeNetState(NetState.Connected);

        mLastSendPacket = null;

        Action<Packet> action = null;

        // Removed before it runs, so a callback that sends the same request again can register a
        // new callback.
        if (mRecvCallbackList.TryGetValue(packet.PacketID, out action))
        {
            mRecvCallbackList.Remove(packet.PacketID);
            if (action != null)
            {
                action(packet);
            }
        }

        // Each response releases at most one waiting request.
        ReSendPacket();

    }

    public void Send(Packet packet, Action<Packet> callback = null)
    {
        if (GameManager.AppState == GameManager.AppStateType.Expire)
        {
            return;
        }

        // The block lasts until a response is handled or the request times out.
        UIManager.Instance.Lock("Net", packet.IsShowWait);

        if (callback != null)   //[c]수신후 처리해줄 콜백
        {
            // Keyed by the response ID expected, not the request ID.
            if (mRecvCallbackList.ContainsKey(packet.ResID))
            {
                mRecvCallbackList[packet.ResID] = callback;
            }
            else
            {
                mRecvCallbackList.Add(packet.ResID, callback);
            }
        }

        // With no connection, the request waits in the list and goes out from ReSendPacket after
        // the connect.
        if (mNetworkState == NetState.None)
        {
            if (mIsReconnect)
            {
                ReConnection(); //[c]재접속
            }
            else
            {
                Connection();   //[c]최초 접속
            }
            AddSendWaitQueue(packet, false);  
            
            return;
        }
        
        if (mNetworkState == NetState.WaitRecv || mNetworkState == NetState.Connecting) //[c]대기 큐에 추가후 처리
        {
            AddSendWaitQueue(packet, false);
            return;
        }
        
        // A closed or null socket starts a reconnect; the request waits for it.
        if (mSocket == null || !mSocket.Connected) //[c]재접속 처리
        {
            ReConnection();                         
            
            AddSendWaitQueue(packet, false);
            return;
        }

        //if 패킷 seq가 max 도달시 or 세션 확인, 시퀀스 초기화 패킷이나 핑패킷이 아니라면
        if (mCurrSeq >= GameSetting.Instance.MAX_SEQ_NUMBER && packet.PacketID != PacketType.Req_CheckSessionPacket && packet.PacketID != PacketType.Req_Reset_Sequence && packet.PacketID != PacketType.Req_Heart_Beat) {
            AddSendWaitQueue(packet, false);
            packet = new ResetSequencePacket();
        };

        // Set before writing so sends made until the reply are parked.
        ChangeNetState(NetState.WaitRecv);

            lock (sendLock) {

                // CheckTimeout watches this timer while the state is WaitRecv.
                TimeManager.Instance.StartTimer(TimerType.SEND_TIMEOUT, 0, GameSetting.Instance.NETWORK_TIME_OUT);

                //세션 확인 패킷
                if (packet.PacketID == PacketType.Req_CheckSessionPacket) {
                    //대기 중인 패킷에서 시퀀스 가져오기
                    //CheckSession을 요청했다는 것은 마지막으로 보낸 패킷의 response를 못받았다는 의미이지만,
                    //성공/실패 값까지 체크하지는 않았기 때문에 성공/실패를 체크하지 않고, 대기 중인 모든 패킷의 시퀀스만 가져오고
                    //보내진 마지막 패킷의 재전송을 요청한다.
                    //(서버에서의 처리는 무조건 처리를 성공했다는 조건하에 시퀀스를 리셋시키기 때문에, 항상 마지막 패킷의 재전송을 요청)
                    for (int i = 0; i < mWaitSendList.Count; i++) {
                        //대기 중인 패킷
                        Packet waitPacket = mWaitSendList[i];

                        if (waitPacket.PacketID == PacketType.Req_Heart_Beat)
                            continue;	//하트비트는 CheckSession에 대한 ResetSequence에 영향을 미치지 않기 때문에 무시, 따라서 하트비트에 대한 재전송 요청도 무시

                        //대기 중인 패킷에 순서가 부여가 돼있으면 해당 순서로 재요청
                        if (waitPacket.Header.seq > 0) {
                            packet.Header.seq = waitPacket.Header.seq;
                            break;
                        }
                    }

                    //대기 중인 패킷에 순서가 없으면 신규 패킷 전송으로 판단
                    if (packet.Header.seq == 0) {
                        packet.Header.seq = ++mCurrSeq;
                    } else {
                        //이전에 보낸 패킷임으로 체크
                        packet.Header.resend = 1;
                    }
                } else {
                    //패킷 시퀀스 부여(1부터), 시퀀스 초기화 패킷이나 CheckSessionPacket이라면
                    //기존의(혹은 없으면 부여되는) 시퀀스 유지
                    if (mIsSeqStart && packet.PacketID != PacketType.Req_Heart_Beat) {
                        // With mCurrSeq 4 a new request gets 5; a requeued request keeps its
                        // number and is flagged resend.
                        if (packet.Header.seq == 0) {
                            packet.Header.seq = ++mCurrSeq;
                        } else {
                            packet.Header.resend = 1;
                        }
                    }

                    // CheckSession is the only kind not recorded, so it is never requeued.
                    mLastSendPacket = packet;
                }

                byte[] bytePacket = packet.GetBytes();          //패킷 바이트 가져오기
                int nPacketSize = bytePacket.Length;            //패킷 전체 바이트 길이

                if (packet.PacketID != PacketType.Req_Heart_Beat) {
                    if (packet.Header.resend == 0) {
                        LogManager.Log(LogType.NetWorkImportant, "[Send] {0} : {1}({2}) | ({4})\n{3}", packet.Header.id, (PacketType)packet.Header.id, packet.Header.seq, packet.GetPacketToString(), TimeManager.RealTimeSinceStartUp);
                    } else {
                        LogManager.Log(LogType.NetWorkImportant, "[ReSend] {0} : {1}({2}) | ({4})\n{3}", packet.Header.id, (PacketType)packet.Header.id, packet.Header.seq, packet.GetPacketToString(), TimeManager.RealTimeSinceStartUp);
                    }
                }

                NetworkStream ns = mSocket.GetStream();
                // The write completes asynchronously; SendCallBack only ends it.
                ns.BeginWrite(bytePacket, 0, nPacketSize, SendCallBack, ns);
            }
    }

    /// <summary>
    /// 패킷 리젠드
    /// </summary>
    void ReSendPacket()
    {
        // Send may park the packet again if the state is not Connected.
        if (mWaitSendList.Count > 0)
        {
            //[c]대기중인 패킷
            Packet packet = mWaitSendList[0];
            mWaitSendList.RemoveAt(0);

            packet.CheckChangeValue();

            Send(packet);
        }
    }

    /// <summary>
    /// 보낸 패킷 중 응답이 없음 큐에 추가
    /// </summary>
    /// <param name="packet"></param>
    /// <param name="isFirst"></param>
    void AddSendWaitQueue(Packet packet, bool isFirst)
    {
        if (packet == null)
        {
            return;
        }

        // CheckSession is never parked; a reconnect sends a fresh one when needed.
        if (packet.PacketID == PacketType.Req_CheckSessionPacket)
        {
            return;
        }

        // The front is used for an unanswered request so it goes before newer ones.
        if (isFirst)
        {
            mWaitSendList.Insert(0, packet);
        }
        else
        {
            mWaitSendList.Add(packet);
        }
    }

    /// <summary>
    /// Only records error text; a broken link changes state through the receive callbacks.
    /// </summary>
    void SendCallBack(IAsyncResult asyncResult)
    {
        try
        {
            NetworkStream netStream = (NetworkStream)asyncResult.AsyncState;
            netStream.EndWrite(asyncResult);
            
        }
        catch (SocketException e)
        {            
            mErrorText = string.Format("[SendCallback] : {0} | {1}", e.Message, e.ErrorCode);
        }
        catch (System.IO.IOException e)
        {
            mErrorText = string.Format("[SendCallback] : {0}", e.Message);
        }
    }

    /// <summary>
    /// ping send
    /// </summary>
    public void SendPingPacket()
    {
        //[c]timer 사용해서 호출처리
		long sendTime = TimeManager.RealTimeSinceStartUp;	//[c]보낸시간
        HeartBeatPacket packet = new HeartBeatPacket ();
        // sendTime is captured by the callback and given to the response constructor.
        this.Send (packet, (Packet) => {
            HeartBeatPacket rPacket = new HeartBeatPacket(Packet, sendTime);

            if (rPacket.ErrorCode == (int)ErrorCode.NONE)
            {
                // The PING timer is restarted only after a successful reply.
                TimeManager.Instance.StartTimer(TimerType.PING, 0, GameSetting.Instance.PING_TIME);
            }
        });

    }

    //[c]푸시정보 수정용
    public void SendPushInfo()
    {
        StartCoroutine(SendPushInfo_CR());
    }
    /// <summary>
    /// Posts push settings over HTTP, separate from the socket and its state.
    /// </summary>
    IEnumerator SendPushInfo_CR()
    {
        JSONObject jObj = new JSONObject();
        jObj.Add("type", 201);  //[c]푸시정보 수정 요청
        jObj.Add("uidx", MonoSingleton<UserInfo>.Instance.UserIndex);
        jObj.Add("pType", (int)GameSetting.Instance.PublishType);
        jObj.Add("sp", OptionConfig.IsOptionActive(SaveDataType.PUSH_SYSTEM) ? 1 : 0);
        jObj.Add("ecp", OptionConfig.IsOptionActive(SaveDataType.PUSH_EMPIRECONQUEST) ? 1 : 0);
        jObj.Add("rpts", OptionConfig.IsOptionActive(SaveDataType.PUSH_NORECV_TIME) ? 1 : 0);
        jObj.Add("rst", OptionConfig.PushNoRecvTime_Start);
        jObj.Add("ret", OptionConfig.PushNoRecvTime_End);

        string url = string.Empty;

        //[c]실서버 주소로 요청
        if (GameSetting.Instance.PublishType == PublishRangeType.LIVE)
        {
            // The URL comes from the live or development message table by publish type.
            url = MessageManager.GetMessage(MessageID.ePushInfo_URL);
        }
        //[c]개발서버 주소로 요청
        else
        {
            url = MessageDev.get(MessageID.ePushInfo_URL);
        }

        WWWForm form = new WWWForm();
        form.AddField("req", jObj.ToString());

		LogManager.Log(LogType.NetWorkImportant, "[Push] REQ Save Info \nurl : {0}\nform : req{1}", url, jObj.ToString());

        // The using block disposes the request after the coroutine resumes.
        using (WWW www = new WWW(url, form))
        {
            yield return www;

            if (!www.isDone)
            {
				LogManager.Log(LogType.NetWork, "[Push] Failed to save info : timeout");
            }
            else if (!string.IsNullOrEmpty(www.error))
            {
                //[c]네트워크 에러
				LogManager.Log(LogType.NetWork, "[Push] Failed to save info : {0}", www.error);
            }
            else
            {
                string msg = www.text.Trim();

                LogManager.Log(LogType.NetWorkImportant, "[Push] RES Save Info : {0}", msg);

                // The response is parsed only to log its message; nothing else is changed.
                JSONObject json = JSONObject.Parse(msg);
                if (json != null)
                {
                    string message = json.GetString("message");
                    LogManager.Log(LogType.NetWorkImportant, message);
                }
            }
        }
    }

    /// <summary>
    /// 유저 이벤트 상태 확인
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isOpen_S"> 서버에서 열림 true / 닫힘 false</param>
    /// <param name="CallBack"></param>
    public void CheckUserEvent(S_EventListInfo.EventType type, bool isOpen_S, Action CallBack = null)
    {
        // The event is open on the client if the user's event list holds it.
        bool isOpen_C = UserInfo.Instance.EventList.ContainsKey(type);

        //클라이언트 관련이벤트 리스트랑 서버상태가 맞지 않으면.
        if (isOpen_C == isOpen_S)
        {
            // A refresh happens only on a mismatch, e.g. the server reports open and the list
            // lacks the event.
            return;
        }

        //유저의 이벤트리스트 갱신
        CheckUserEvent(CallBack);
    }

    /// <summary>
    /// 유저 이벤트리스트 확인
    /// </summary>
    /// <param name="CallBack"></param>
    public void CheckUserEvent(Action CallBack = null)
    {
        GetUserEventListPacket tempPacket = new GetUserEventListPacket();
        // CallBack runs only if the refreshed list comes back with ErrorCode.NONE.
        this.Send(tempPacket, (packet) => {
            GetUserEventListPacket rPacket = new GetUserEventListPacket(packet,false);
            if (rPacket.ErrorCode == (int)ErrorCode.NONE)
            {
                if (CallBack != null)
                    CallBack();
            }
        });
    }
}
