/*
 * Performs the lobby entry call and loads the user snapshot from its response. The request sends
 * the stored session identifiers and market type. On success, status 0 runs the parsers in a fixed
 * sequence, status 2 shows the block message and ends the app, and status 3 reports a failed
 * session check. Error codes 350 and 351 end the app, and any other error resets it.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// 로비 진입(게임 시작시) 
/// </summary>
public class UserMainPacket : Packet
{
    public int Status;
    /// <summary>
    /// Set only by ParsingBaseInfo from lre, so it stays false when status is not 0.
    /// </summary>
    public bool ExistLevelReward;

    public UserMainPacket()
    {
        // These identifiers are read from UserInfo, so they must already be set when this request
        // is built.
        AddValue("user_index", MonoSingleton<UserInfo>.Instance.UserIndex);
        AddValue("server_index", MonoSingleton<UserInfo>.Instance.ServerIndex);
        AddValue("session_id", MonoSingleton<UserInfo>.Instance.SessionID);
        AddValue("gno", MonoSingleton<UserInfo>.Instance.GameDB);
        AddValue("rno", MonoSingleton<UserInfo>.Instance.RankDB);
        AddValue("store", (int)MonoSingleton<GameSetting>.Instance.MarketType);

        PacketID = PacketType.Req_Main;
        ResID = PacketType.Res_Main;
    }

    public UserMainPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            // Status values other than 0, 2 and 3 are accepted without any action.
            if (Status == 0)
            {
                ParsingBaseInfo();
                // Receives the response's PauseTime so the timers it starts are shortened by it.
                ParsingGoods(packet.PauseTime);
                ParsingVIP();
                ParsingItem();
                ParsingTutorial();
                ParsingSetting();
            }
            else if (Status == 2)
            {
                // bed is passed as the block message's argument, and the dialog's callback ends
                // the application.
                string block_date = GetValueToString("bed");
                string message = MessageManager.GetMessage(MessageID.eError_BlockUser, block_date);
                MonoSingleton<UIManager>.Instance.ShowDialog(message, MonoSingleton<GameManager>.Instance.EndApplication, false);
            }
            else if (Status == 3)  // 세션체크 실패
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_CheckSession);
            }
        }
        else if (ErrorCode == 350 || ErrorCode == 351)  // 점검 (점검중 & 클라이언트 구버전)
        {
            ShowErrorMessage(MonoSingleton<GameManager>.Instance.EndApplication);
        }
        else
        {
            ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
        }
    }

    // 유저 기본 정보
    private void ParsingBaseInfo()
    {
        MonoSingleton<UserInfo>.Instance.NickName           = GetValueToString("nick");
        MonoSingleton<UserInfo>.Instance.Level              = GetValueToInt("level");
        MonoSingleton<UserInfo>.Instance.TotalExp           = GetValueToInt("exp");
        MonoSingleton<UserInfo>.Instance.IsFirstLogin       = GetValueToBool("dfl", false);
        MonoSingleton<UserInfo>.Instance.BaseDeck           = GetValueToInt("last_deck_num");
        MonoSingleton<UserInfo>.Instance.RepresentativeCard = GetValueToLong("rcu");
        MonoSingleton<UserInfo>.Instance.CSB                = GetValueToInt("csb");
        MonoSingleton<UserInfo>.Instance.CardArchiveSlot    = GetValueToInt("cas");
        MonoSingleton<UserInfo>.Instance.EquipSlot          = GetValueToInt("equip_slot");
        MonoSingleton<UserInfo>.Instance.LastDailyReward    = GetValueToInt("lard");
        ExistLevelReward                                    = GetValueToBool("lre", false);
    }

    // 유저 재화 정보 
    private void ParsingGoods(long pauseTime)
    {
        // These overwrite the stored amounts outright; EndWCBattlePacket reads the same three
        // points from total_cp, total_bp and total_kp instead of cp, bp and kp.
        MonoSingleton<UserInfo>.Instance.Energy = GetValueToInt("cp");
        MonoSingleton<UserInfo>.Instance.Key    = GetValueToInt("bp");
        MonoSingleton<UserInfo>.Instance.Sword  = GetValueToInt("kp");
        MonoSingleton<UserInfo>.Instance.Gold   = GetValueToInt("gold");
        MonoSingleton<UserInfo>.Instance.Cash   = GetValueToInt("cash");
        MonoSingleton<UserInfo>.Instance.FP     = GetValueToInt("ally_point");
        MonoSingleton<UserInfo>.Instance.Mileage= GetValueToInt("mileage");
        MonoSingleton<UserInfo>.Instance.Honor  = GetValueToInt("honor");

        int energyETASec = GetValueToInt("eta_cp");
        int keyETASec = GetValueToInt("eta_bp");
        int swordETASec = GetValueToInt("eta_kp");
        // Same pattern as EndWCBattlePacket: each ETA minus PauseTime starts one of the timers
        // keyed 1005, 1006 and 1007, whatever the resulting value.
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005, energyETASec - pauseTime);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006, keyETASec - pauseTime);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007, swordETASec - pauseTime);

        // Unlike the three timers above, the hidden shop timer starts only when time remains; an
        // eta_hs of 10 with a PauseTime of 30 gives -20 and no timer.
        float hiddenShopETASec = GetValueToInt("eta_hs", false) - pauseTime;
        if (hiddenShopETASec > 0)
        {
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.HIDDEN_SHOP, 0, hiddenShopETASec);
        }
    }

    // 유저 VIP 정보 
    private void ParsingVIP()
    {
        MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel = GetValueToInt("vl");
        MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point = GetValueToInt("vp");

        MonoSingleton<UserInfo>.Instance.CampaignImmediatelyCount = GetValueToInt("skip", false);
        MonoSingleton<UserInfo>.Instance.ECInfo.TicketCount = GetValueToInt("ec_ticket", false);
    }

    // 유저 아이템 정보
    private void ParsingItem()
    {
        JSONArray itemArray = GetJSONArray("items");

        // The item list is emptied first, and only entries with a positive iq are passed to
        // SetItemCount, so an entry with 0 is never added back.
        MonoSingleton<UserInfo>.Instance.ItemList.Clear();
        for (int i = 0; i < itemArray.Length; ++i)
        {
            JSONObject obj = itemArray[i].Obj;
            var count = obj.GetInt("iq");
            if (count > 0)
            {
                var index = obj.GetInt("ii");
                MonoSingleton<UserInfo>.Instance.SetItemCount(false, index, count);
            }
        }
    }

    // 튜토리얼
    private void ParsingTutorial()
    {
        // Both lists are emptied first and refilled from tutorials and ti; the Contains checks
        // keep each value once even if the server repeats it.
        MonoSingleton<UserInfo>.Instance.TutorialList.Clear();
        MonoSingleton<UserInfo>.Instance.TutorialRequestList.Clear();

        JSONArray tutorialArray = GetJSONArray("tutorials");
        if(tutorialArray != null)
        {
            for (int i = 0; i < tutorialArray.Length; ++i)
            {
                // Each tutorials element is a bare integer cast to TutorialType, not an object.
                TutorialType t_type = (TutorialType)tutorialArray[i].Int;
                if (MonoSingleton<UserInfo>.Instance.TutorialList.Contains(t_type) == false)
                    MonoSingleton<UserInfo>.Instance.TutorialList.Add(t_type);
            }
        }

        tutorialArray = GetJSONArray("ti");
        if(tutorialArray != null)
        {
            for (int i = 0; i < tutorialArray.Length; ++i)
            {
                TutorialRequestType t_type = (TutorialRequestType)tutorialArray[i].Int;
                if (MonoSingleton<UserInfo>.Instance.TutorialRequestList.Contains(t_type) == false)
                    MonoSingleton<UserInfo>.Instance.TutorialRequestList.Add(t_type);

                if(t_type == TutorialRequestType.Request_Gift_Hero) // 영웅 선물 받기는 튜토리얼이기에 추가
                {
                    if (MonoSingleton<UserInfo>.Instance.TutorialList.Contains(TutorialType.GiftHero) == false)
                        MonoSingleton<UserInfo>.Instance.TutorialList.Add(TutorialType.GiftHero);
                }
            }
        }        
    }
	
	private void ParsingSetting()
	{
		// Every entry overwrites the same push options, so with several entries the last one wins;
		// a missing settings array leaves the stored options untouched.
		JSONArray settings = GetJSONArray("settings", false);
		if (settings != null)			
		{
			for (int i = 0; i < settings.Length; ++i)
			{
				JSONObject obj = settings[i].Obj;
				
				bool system = obj.GetBoolean("sp", false);
				OptionConfig.SetGameOption(SaveDataType.PUSH_SYSTEM, system);
				
				bool empireConquest = obj.GetBoolean("ecp", false);
				OptionConfig.SetGameOption(SaveDataType.PUSH_EMPIRECONQUEST, empireConquest);
				
				bool noReceiveTime = obj.GetBoolean("rpts", false);
				OptionConfig.SetGameOption(SaveDataType.PUSH_NORECV_TIME, noReceiveTime);
				OptionConfig.PushNoRecvTime_Start = obj.GetInt("rst", false);   // 0 ~ 23
                OptionConfig.PushNoRecvTime_End = obj.GetInt("ret", false);     // 0 ~ 23
			}
		}
		
		// ClearContent runs before ct is read, so it applies even when ct is missing.
		OptionConfig.ClearContent();
		JSONArray contentArray = GetJSONArray("ct");
		if(contentArray != null)
		{
			for(int i=0; i<contentArray.Length; ++i)
			{
                // The array position is the content type: with a ct of [1, 0, 1], SetContentOn is
                // called for content types 0 and 2 only.
                bool isInfo = (contentArray[i].Int == 1);
                if (isInfo)
				    OptionConfig.SetContentOn((ContentsType)i);
			}
		}
	}
}
