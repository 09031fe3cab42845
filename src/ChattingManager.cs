/*
 * Runs the client side of chat: it connects to the chat server, joins a channel, and routes
 * incoming chat, event and join-result packets into the ChatUI. Initialize starts the connection,
 * a one-time notice download and a watcher coroutine that checks the link every five seconds and
 * starts ReConnectServer when it is down. The current channel is stored only when the server
 * confirms a join, so each reconnect rejoins the last confirmed channel. Awake parents the object
 * under the DontDestroy root, so it lives as long as that root.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Boomlagoon.JSON;

// 채팅 매니저
public class ChattingManager : MonoSingleton<ChattingManager> 
{
    // 차단 해제 시간 - 단위 초(초는 서버에서 현재시간을 가져와서 산정)
    readonly int BLOCK_CHECK_TIME = 30;
    /// <summary>
    /// Used twice: as the watcher's polling interval and as the pause between failed reconnect
    /// attempts.
    /// </summary>
    readonly float ReConnectionTime = 5.0f;

	/// <summary>
	/// True for the whole run of ReConnectServer, so Check_Connect_CR does not start a second
	/// reconnect loop while one is active.
	/// </summary>
	private bool bReconnecting = false;
	/// <summary>
	/// While true, DelayChat_CR holds queued messages, polling once per frame until the flag is
	/// cleared.
	/// </summary>
	[System.NonSerialized]
	public bool IsDelayMyBroadCast = false;

    /// <summary>
    /// Upper bound for requested channels; ChangeChannel lowers larger numbers to this, so 12000
    /// becomes 9999.
    /// </summary>
    readonly int MaxChannel = 9999;
	
    /// <summary>
    /// -1 until the first successful join; only Res_JoinChannel writes it, so it holds the last
    /// channel the server confirmed.
    /// </summary>
    int mChannelNum = -1;
    public int ChannelNum { get { return mChannelNum; } }
    
    // 도배 방지
    [System.NonSerialized]
    public int ChatLimitCount = 0;

    [System.NonSerialized]
    public S_ChatInfo LastChatItem;

    [System.NonSerialized]
    public float LastChatTime = 0.0f;

    private List<string> mNoticeList = new List<string>();  // 공지사항
    private bool mIsGetNotice = false;                      // 공지여부

    void Awake()
    {
        transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
    }

    // 당분간은 들어가자마자 채팅 서버와 연결해서 사용한다.    
    public void Initialize()
    {
        // 공지 정보가 없으면 여기서 가져옴
        if (mIsGetNotice == false)
        {
            // Set before the download starts, so later Initialize calls do not request the notice
            // again, even if this load fails.
            mIsGetNotice = true;
            base.StartCoroutine(MonoSingleton<ChattingManager>.Instance.LoadNotice_CR());
        }

        // Connect and join run only when not connected; the first join asks for channel -1 because
        // no channel has been confirmed yet.
        if(MonoSingleton<ChatNetworkManager>.Instance.IsConnected() == false)
        {
	        MonoSingleton<ChatNetworkManager>.Instance.ConnectServer();
	        Req_JoinChannel(mChannelNum);

			StartCoroutine(Check_Connect_CR());
        }
    }

	private IEnumerator	Check_Connect_CR()
	{
		while(true)
		{
			if(MonoSingleton<ChatNetworkManager>.Instance.IsNotConnected() && bReconnecting == false)
			{
				StartCoroutine(ReConnectServer());
			}

			yield return new WaitForSeconds(ReConnectionTime);
		}
	}

    // 채널번호를 바꿔준다.
    public void ChangeChannel(int iChannelNum)
    {
        if(mChannelNum == iChannelNum)
        {
            return;
        }

        // Only the upper end is clamped; the stored channel changes only when the server's reply
        // arrives.
        if(iChannelNum > MaxChannel)
        {
            iChannelNum = MaxChannel;
        }

        Req_JoinChannel(iChannelNum);
    }
    
    // 채널 이동 요청
    private void Req_JoinChannel(int channel)
    {        
		JoinChannelPacket pkt = new JoinChannelPacket(channel);
        // Res_JoinChannel is the reply handler, so every join request, including rejoins after a
        // reconnect, ends there.
        MonoSingleton<ChatNetworkManager>.Instance.Send(pkt, Res_JoinChannel);
    }

    // 채널 이동 요청의 결과
    public void Res_JoinChannel(Packet packet)    
    {
        JoinChannelPacket pkt = new JoinChannelPacket(packet);
        if(pkt.ErrorCode == 0)
        {
            // The UI enters a channel only on an actual change, so rejoining the same channel
            // after a reconnect does not enter it again.
            if(mChannelNum != pkt.ChannelNum)
            {
                ChatUI ui = (MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ChatUI, true)) as ChatUI;
                if (ui != null) ui.EnterChannel(pkt.ChannelNum);
            }

            mChannelNum = pkt.ChannelNum;
        }
        else
        {
            // The lookup passes false here, unlike the success path; the alarm is added only if a
            // ChatUI comes back.
            ChatUI ui = (MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ChatUI, false)) as ChatUI;
            if (ui != null) 
            {
                S_ChatInfo info = new S_ChatInfo();
                info.chat_type = S_ChatInfo.ChatType.eAlarm;

                // Error 301 gets the channel-full text; any other nonzero code goes through the
                // generic join error message with the code as its argument.
                if(pkt.ErrorCode == 301)
                {
                	info.text = MessageManager.GetMessage(MessageID.eChattingChannelFull);
                }
                else
                {
                	info.text = MessageManager.GetMessage(MessageID.eError_JoinChannel, pkt.ErrorCode);
                }

                ui.AddChat(info);
            }
            
            // After a full-channel error the client asks again with -1 and keeps its previous
            // channel number.
            if(pkt.ErrorCode == 301)
            {
            	Req_JoinChannel(-1);
            }
        }
    }

    // 채팅 메시지(브로드캐스팅)
    public void Res_ChatMessage(Packet packet)
    {
        ChatUI ui = (MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ChatUI, true)) as ChatUI;
        if(ui != null)
        {
            SendChatPacket pkt = new SendChatPacket(packet);
            ui.AddChat(pkt.ChatInfo);

            // Only the local user's own chatting messages count toward spam protection: each one
            // increments ChatLimitCount and starts the CHATTING_BLOCK timer for BLOCK_CHECK_TIME
            // seconds, and only if the UI lookup returned a ChatUI.
            if(pkt.ChatInfo.chat_type == S_ChatInfo.ChatType.eChatting && 
               pkt.ChatInfo.user_uid == MonoSingleton<UserInfo>.Instance.UserIndex)
            {
                MonoSingleton<ChattingManager>.Instance.ChatLimitCount++;

                // 자신의 채팅기록이 들어오면 도배방지 타이머 채크한다.
                MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.CHATTING_BLOCK, 0, BLOCK_CHECK_TIME, null);
            }
        }
    }	

    // 이벤트 메시지(브로드캐스팅)
    public void Res_EventMessage(Packet packet)
    {
        SendEventPacket json = new SendEventPacket(packet);

        ChatUI ui = (MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ChatUI, true)) as ChatUI;
        if(ui != null)
        {
            ui.AddChat(json.ChatInfo);
        }
    }
    
    /// <summary>
    /// Queues a message until IsDelayMyBroadCast is false; if the flag is already false, the
    /// coroutine adds it right away on its first step.
    /// </summary>
    public void DelayChat(S_ChatInfo info)
    {
        base.StartCoroutine(DelayChat_CR(info));
    }

    IEnumerator DelayChat_CR(S_ChatInfo info)
    {
        while(IsDelayMyBroadCast)
        {
            yield return null;
        }

        ChatUI ui = (MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ChatUI, true)) as ChatUI;
        if(ui != null)
        {
            ui.AddChat(info);
        }       
    }
    
    // 채팅 서버와 연결이 끊어졌을때 재접속 시도.
    IEnumerator ReConnectServer()
	{
		bReconnecting = true;
		int iRetryCount = 0;

		while(true)
		{
		    MonoSingleton<ChatNetworkManager>.Instance.ConnectServer();
            while(MonoSingleton<ChatNetworkManager>.Instance.IsConnecting())
            {
                yield return null;
            }

            if(MonoSingleton<ChatNetworkManager>.Instance.IsConnected())
            {
                bReconnecting = false;
                // Rejoins the last confirmed channel, or -1 if none was ever confirmed.
                Req_JoinChannel(mChannelNum);
                yield break;
            }

            // A failed attempt waits five seconds and tries again; the loop ends only on a
            // successful connection.
            yield return new WaitForSeconds(ReConnectionTime);
            ++iRetryCount;
		}
	}

    // 공지사항 리스트
    public List<string> GetNoticeList { get { return mNoticeList; } }

    // 공지사항 얻기
    public IEnumerator LoadNotice_CR()
    {
        // The list is emptied first, so GetNoticeList returns an empty list until this request
        // completes, and it stays empty if the request fails.
        mNoticeList.Clear();
        string url = string.Empty;

        string param_server = string.Empty;
        // Maps the publish range to a server label; any other value leaves the label empty.
        switch(MonoSingleton<GameSetting>.Instance.PublishType)
        {
            case PublishRangeType.INNER : param_server = "development"; break;
            case PublishRangeType.OUTTER : param_server = "extend"; break;
            case PublishRangeType.LIVE : param_server = "live"; break;
        }

        // Live builds take the URL template from MessageManager, all others from MessageDev.
        if(MonoSingleton<GameSetting>.Instance.PublishType == PublishRangeType.LIVE)
        {
            url = MessageManager.GetMessage(MessageID.eChatNotice_URL);
        }
        else
        {
            url = MessageDev.get(MessageID.eChatNotice_URL);
        }

        // The template gets the publish range's numeric value as {0} and the server label as {1}.
        url = string.Format(url, (int)MonoSingleton<GameSetting>.Instance.PublishType, param_server);

        using (WWW w = new WWW(url))
        {
            yield return w;
            if (!w.isDone)
            {
                LogManager.Log(LogType.Error, "[LoadNotice_CR] Failed to get notice : timeout");
            }
            else if (!string.IsNullOrEmpty(w.error))
            {
                LogManager.Log(LogType.Error, "[LoadNotice_CR] Failed to get notice : {0}", w.error);
            }
            else
            {
                LogManager.Log(LogType.Log, "[LoadNotice] {0}", w.text);

                JSONObject jObj = JSONObject.Parse(w.text.Trim());
                if(jObj != null)
                {
                    // 이전거
                    if (jObj.ContainsKey("result") == true)
                    {
                        JSONArray result = jObj.GetArray("result", true);
                        if (result != null)
                        {
                            for (int i = 0; i < result.Length; ++i)
                            {
                                mNoticeList.Add(Utility.MultiLangMsg(result[i].Str));
                            }
                        }
                    }
                    // 새로운 시스템
                    else
                    {
                        JSONArray msg = jObj.GetArray("msg", true);
                        if(msg != null)
                        {
                            for (int i = 0; i < msg.Length; ++i)
                            {
                                mNoticeList.Add(msg[i].Str);
                            }
                        }
                    }
                }

                // The chat UI is refreshed only if it exists and is open.
                ChatUI uiChat = (MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ChatUI, false)) as ChatUI;
                if (uiChat != null && uiChat.IsOpen == true)
                {
                    uiChat.UpdateNotice();
                }
            }
        }
    }
}
