/*
 * Builds and reads the request/response packet pairs for card synthesis and upgrades, skill
 * upgrades, chat and special events, periodic "new" checks, session checks, heartbeats, settings,
 * coupons and decks. A constructor taking plain arguments fills key/value fields with AddValue and
 * sets PacketID and ResID, the type the reply should carry. A constructor taking a received Packet
 * re-reads its bytes, usually checks "error", and on zero writes the results into shared
 * singletons such as UserInfo, UIManager, AchManager and TimeManager. S_ChatInfo and Server_New
 * are plain holders filled by the chat, event and check-new replies.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Asks the server to feed material cards into a target card and applies the returned experience,
/// level and gold.
/// </summary>
public class SynthesisCardPacket : Packet
{
    public int Status { get; private set; }
    public int CardExp { get; private set; } 
    public int CardLevel { get; private set; } 

    /// <summary>
    /// The material cards go out as two parallel JSON arrays, "mcu" for unique indexes and "mci"
    /// for card indexes, kept in the same order as subList. An empty subList sends two empty
    /// arrays.
    /// </summary>
    public SynthesisCardPacket(UserCardInfo card, List<UserCardInfo> subList) : base()
    {
        AddValue("card_uid", card.UniqueIndex);
        AddValue("card_index", card.CardIndex);

        JSONArray mcuArray = new JSONArray();
        JSONArray mciArray = new JSONArray();

        for (int i = 0; i < subList.Count; ++i)
        {
            mcuArray.Add(subList[i].UniqueIndex);
            mciArray.Add(subList[i].CardIndex);
        }

        AddValue("mcu", mcuArray);
        AddValue("mci", mciArray);

        PacketID = PacketType.Req_Synthesis_Card;
        ResID = PacketType.Res_Synthesis_Card;
    }

    /// <summary>
    /// Nothing is parsed beyond "error" unless it is zero. Status then picks the branch, and
    /// statuses other than SUCCESS and NOT_ENOUGH_GOLD are read but produce no UI.
    /// </summary>
    public SynthesisCardPacket(Packet packet, UserCardInfo card) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            if (Status == (int)EvolutionStatus.SUCCESS)
            {
                CardExp = GetValueToInt("card_exp");
                CardLevel = GetValueToInt("card_level");

                int use_gold = GetValueToInt("use_gold");
                int total_gold = GetValueToInt("total_gold");

                // Gold is set to the server's total, while the top bar gets the negative cost as a
                // change amount. With use_gold 500 and total_gold 9500, Gold becomes 9500 and the
                // bar is told -500.
                MonoSingleton<UserInfo>.Instance.Gold = total_gold;
                // The cast result is used without a null check, so the top UI must be registered
                // when this reply arrives.
                TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
                topUI.ValueChange(ItemIndexType.GOLD, -use_gold);

                MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_ENCHANT_HERO, 1);

                // HERO_CHALLENGE
                MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 1, AchievementEventType.eHC_1D_ENCHANT_HERO, 1);

                // The tiers are tried from HERO5 down to HERO1, and the chain stops at the first
                // call that returns true. If the HERO5 update returns true, tiers 4 to 1 are not
                // updated for this synthesis.
                if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_ENCHANT_HERO5, 1)) return;
                if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_ENCHANT_HERO4, 1)) return;
                if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_ENCHANT_HERO3, 1)) return;
                if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_ENCHANT_HERO2, 1)) return;
                if (MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_ENCHANT_HERO1, 1)) return;
            }
            else if (Status == (int)EvolutionStatus.NOT_ENOUGH_GOLD)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Gold, 2.0f);
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

/// <summary>
/// Asks the server to raise a card's grade using material cards, then resets the card's level and
/// updates gold and items from the reply.
/// </summary>
public class UpgradeCardPacket : Packet
{
    public int Status { get; private set; }

    /// <summary>
    /// Builds the same "card_uid", "card_index", "mcu" and "mci" layout as the synthesis request,
    /// but with the grade-upgrade packet types.
    /// </summary>
    public UpgradeCardPacket(UserCardInfo card, List<UserCardInfo> subList) : base()
    {
        AddValue("card_uid", card.UniqueIndex);
        AddValue("card_index", card.CardIndex);

        JSONArray mcuArray = new JSONArray();
        JSONArray mciArray = new JSONArray();

        for (int i = 0; i < subList.Count; ++i)
        {
            mcuArray.Add(subList[i].UniqueIndex);
            mciArray.Add(subList[i].CardIndex);
        }

        AddValue("mcu", mcuArray);
        AddValue("mci", mciArray);

        PacketID = PacketType.Req_Upgrade_Card_Grade;
        ResID = PacketType.Res_Upgrade_Card_Grade;
    }

    /// <summary>
    /// On SUCCESS the card, goods and item steps run in that order. The two shortage statuses each
    /// show their own notice, and any other status does nothing.
    /// </summary>
    public UpgradeCardPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            if (Status == (int)EvolutionStatus.SUCCESS)
            {
                Parsing_Card();
                Parsing_Goods();
                Parsing_UseItem();

                MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 7, AchievementEventType.eHC_7D_UPGRADE_HERO, 1);
            }
            else if (Status == (int)EvolutionStatus.NOT_ENOUGH_GOLD)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Gold, 2.0f);
            }
            else if (Status == (int)EvolutionStatus.NOT_ENOUGH_MATERIAL)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Stuff, 2.0f);
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }

    /// <summary>
    /// The card is found by the uid the server returns, not by the one sent. If it is not in
    /// UserInfo, none of the steps below run, including the achievements.
    /// </summary>
    private void Parsing_Card()
    {
        long uid = GetValueToLong("card_uid");
        UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(uid, false);
        if (card != null)
        {
            // The new card index carries the raised grade. Level and accumulated experience then
            // go back to the start, so the card begins levelling again.
            card.SetCardIndex = GetValueToInt("card_index");
            card.InitLevel((int)UserCardInfo.UserCardLv.START_LEVEL);
            card.AccumExp = 0;

            // The check reads the grade after the index change. A card now at grade 3 counts
            // toward the 2-to-3 achievement. Grades outside 3 to 6 update no grade achievement.
            if (card.GetCardInfo.grade == 3) MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_UPGRADE_HERO_2TO3, 1);
            else if (card.GetCardInfo.grade == 4) MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_UPGRADE_HERO_3TO4, 1);
            else if (card.GetCardInfo.grade == 5) MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_UPGRADE_HERO_4TO5, 1);
            else if (card.GetCardInfo.grade == 6) MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_UPGRADE_HERO_5TO6, 1);

            MonoSingleton<AchManager>.Instance.Check_HaveHero(false);
        }
    }

    /// <summary>
    /// Sets gold to the server total and shows the spent amount as a negative change on the top
    /// bar.
    /// </summary>
    private void Parsing_Goods()
    {
        int use_gold = GetValueToInt("use_gold");
        int total_gold = GetValueToInt("total_gold");

        MonoSingleton<UserInfo>.Instance.Gold = total_gold;
        TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
        topUI.ValueChange(ItemIndexType.GOLD, -use_gold);
    }

    /// <summary>
    /// "items" may be absent, and then no counts change. Each entry gives an item index ("uii") and
    /// a total quantity ("tiq") that is passed to SetItemCount with true.
    /// </summary>
    private void Parsing_UseItem()
    {
        JSONArray ItemArray = GetJSONArray("items");
        if (ItemArray != null)
        {
            for (int i = 0; i < ItemArray.Length; ++i)
            {
                JSONObject item = ItemArray[i].Obj;
                int ItemIndex = item.GetInt("uii");
                int ItemCount = item.GetInt("tiq");
                MonoSingleton<UserInfo>.Instance.SetItemCount(true, ItemIndex, ItemCount);
            }
        }
    }
}

/// <summary>
/// Asks the server to level one skill of a card and applies the gold and item cost it reports.
/// </summary>
public class UpgradeSkillLevelPacket : Packet
{
    /// <summary>
    /// skillNum selects a slot in the card's SkillIndex and SkillLevel arrays and must be a valid
    /// index into both. The current level is sent under "sl".
    /// </summary>
    public UpgradeSkillLevelPacket(UserCardInfo card, int skillNum) : base()
    {
        AddValue("card_uid", card.UniqueIndex);
        AddValue("card_index", card.CardIndex);
        AddValue("skill_index", card.SkillIndex[skillNum]);
        AddValue("sl", card.SkillLevel[skillNum]);

        PacketID = PacketType.Req_Upgrade_Skill_Level;
        ResID = PacketType.Res_Upgrade_Skill_Level;
    }

    public UpgradeSkillLevelPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            int use_gold = GetValueToInt("use_gold");
            int total_gold = GetValueToInt("total_gold");

            MonoSingleton<UserInfo>.Instance.Gold = total_gold;
            TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
            topUI.ValueChange(ItemIndexType.GOLD, -use_gold);

            // Unlike the grade upgrade, this reply carries a single item index and total at the
            // top level rather than an "items" array.
            int ItemIndex = GetValueToInt("uii");
            int ItemCount = GetValueToInt("tiq");
            MonoSingleton<UserInfo>.Instance.SetItemCount(true, ItemIndex, ItemCount);

            // HERO_CHALLENGE
            MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 4, AchievementEventType.eHC_4D_UPGRADE_SKILL, 1);
            // One skill upgrade counts toward both the 4-day and 7-day hero challenge entries.
            MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 7, AchievementEventType.eHC_7D_UPGRADE_SKILL, 1);
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
 
/// <summary>
/// Joins a chat channel, sending the user's identity and colosseum grade along with the wanted
/// channel number.
/// </summary>
public class JoinChannelPacket : Packet
{
    public int ChannelNum { get; private set; }

    public JoinChannelPacket(int channel_num) : base()
    {
        // The colosseum entry from WCInfo must exist, because its old_grade is read below without
        // a check.
        S_WorldConquest.WorldConquestData wcd = MonoSingleton<UserInfo>.Instance.WCInfo.GetData(RegionType.COLOSSEUM);

        AddValue("user_index", MonoSingleton<UserInfo>.Instance.UserIndex);
        AddValue("gno", MonoSingleton<UserInfo>.Instance.GameDB);
        AddValue("user_nick", MonoSingleton<UserInfo>.Instance.NickName);
        AddValue("colo_grade", wcd.old_grade);
        AddValue("channel_no", channel_num);

        PacketID = PacketType.Req_Join_Channel;
        ResID = PacketType.Res_Join_Channel;
    }

    /// <summary>
    /// Only ChannelNum is set on success. A failing reply leaves it at 0 and shows no error
    /// message.
    /// </summary>
    public JoinChannelPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            ChannelNum = GetValueToInt("channel_no");
        }
    }
}

/// <summary>
/// Holds one chat line or broadcast event in a form the chat views can show. Which fields are
/// filled depends on the packet that built it.
/// </summary>
public class S_ChatInfo
{
    public enum ChatType
    {
        eNotice = 0,		//점검 공지
        eChatting,			//유저 채팅
        eAlarm,				//특수 이벤트
        eBroadCast,			//이벤트 알림
        /// <summary>
        /// Count sits after the four real types, so it equals 4 and can size arrays or bound loops
        /// over them.
        /// </summary>
        Count
    }

    public ChatType chat_type;

    public long user_uid;	        //상대 uid
    public int gno;                 //날개 상태
    public int colo_grade;          //콜로 등급 정보
    public string nick;				//닉네임
    public string text;				//채팅 내용

    // SpecialEvent 에 사용되는 부분
    public enum EventType
    {
        eGetHero = 1,       //영웅 획득 (고용)
        eUpgradeHero,       //영웅 승급
        eGetEquip,          //컬렉션 획득
        eUpgradeEquip,      //컬렉션 강화
        eClearEC,           //제국 정복 클리어
        eAllCampaign,       //암흑 던전 모든 지역 클리어
        eMaxLevel,          //만렙 달성
        eBreakLimit,        //영혼석
        eAbyssTower,        //어비스 마탑
        eHeroTower,         //영웅 등용문
        /// <summary>
        /// This value is 100, apart from the gameplay events numbered 1 to 10. SendEventPacket uses
        /// it to tell a plain notice from a gameplay broadcast.
        /// </summary>
        eNotice = 100,      //채널내 공지 메시지
    }

    public EventType event_type;
    public int sub_event;
    public int event_value;
    /// <summary>
    /// For hero and equipment events this is the hero or equipment index. SendEventPacket casts it
    /// to int to build the display object.
    /// </summary>
    public long eventIndex;
    public S_EquipInfo sEquip;
    public UserCardInfo sHero;

    // SubEventType 은 event_type == 1 && event_type == 3 일때 서브 이벤트 타입임.
    public enum SubEventType_Hero
    {
        eHighQuailtyEmploy = 1,     //고급 고용
        eLuxuryEmploy,              //최고급 고용
        eSpecialEmploy,             //특별 고용
        ePremiumEmploy,             //프리미엄 고용
        eFriendEmploy,			    //친구 고용
    }

    public enum SubEventType_Equip
    {
        eAdventure = 1,         //모험
        eAcient,                //고대
        eCreation,              //창조
        eMailBox,               //우편
        eEmpireConquest,        //제국정복
        eMileageShop,           //마일리지샵
    }
}

/// <summary>
/// Sends a chat message and turns a received chat reply into an S_ChatInfo of the chatting type.
/// </summary>
public class SendChatPacket : Packet
{
    public S_ChatInfo ChatInfo;

    public SendChatPacket(string msg) : base()
    {
        AddValue("msg", msg);
        
        PacketID = PacketType.Req_Send_ChatMessage;
        ResID = PacketType.Res_Send_ChatMessage;
    }

    /// <summary>
    /// This reply constructor reads no "error" field. Every reply becomes an eChatting entry with
    /// the sender's uid, gno, colosseum grade, nickname and text.
    /// </summary>
    public SendChatPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ChatInfo = new S_ChatInfo();
        ChatInfo.chat_type = S_ChatInfo.ChatType.eChatting;
        ChatInfo.user_uid = GetValueToLong("user_index");
        ChatInfo.gno = GetValueToInt("gno");
        ChatInfo.colo_grade = GetValueToInt("colo_grade");
        ChatInfo.nick = GetValueToString("user_nick");
        ChatInfo.text = GetValueToString("msg");
    }
}

/// <summary>
/// Turns a server special-event push into an S_ChatInfo. It has no request constructor here.
/// </summary>
public class SendEventPacket : Packet
{
    public S_ChatInfo ChatInfo;

    // Special Event.
    public SendEventPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ChatInfo = new S_ChatInfo();
        ChatInfo.event_type = (S_ChatInfo.EventType)GetValueToInt("event");
        // A notice only carries its text. Every other event is treated as a broadcast and reads
        // the sender and event fields.
        if (ChatInfo.event_type == S_ChatInfo.EventType.eNotice)
        {
            ChatInfo.chat_type = S_ChatInfo.ChatType.eNotice;
            ChatInfo.text = GetValueToString("msg");
        }
        else
        {
            ChatInfo.chat_type = S_ChatInfo.ChatType.eBroadCast;
            ChatInfo.user_uid = GetValueToLong("user_index");
            ChatInfo.gno = GetValueToInt("gno");
            ChatInfo.nick = GetValueToString("user_nick");
            ChatInfo.sub_event = GetValueToInt("sub_event");
            // Unlike the other reads here, this one passes false as a second argument.
            ChatInfo.event_value = GetValueToInt("event_value", false);
            ChatInfo.eventIndex = GetValueToLong("event_index");
            switch (ChatInfo.event_type)
            {
                // Hero acquisition, hero upgrade and limit break all build a display card from the
                // event's hero index.
                case S_ChatInfo.EventType.eGetHero:
                case S_ChatInfo.EventType.eUpgradeHero:
                case S_ChatInfo.EventType.eBreakLimit:
                    {
                        //Hero Information.
                        ChatInfo.sHero = new UserCardInfo();
                        // The card is built locally from the index, not loaded from the user's
                        // cards. It is then shown at maximum level with all three skill slots at
                        // their maximum, so the data must list at least three skills.
                        ChatInfo.sHero.CreateNewCard(1, (int)ChatInfo.eventIndex);
                        ChatInfo.sHero.InitLevel(ChatInfo.sHero.GetCardInfo.max_level);
                        for (int i = 0; i < 3; ++i)
                        {
                            ChatInfo.sHero.SkillLevel[i] = ChatInfo.sHero.GetCardInfo.skill_data[i].skill_maxup;
                        }
                        // Only a limit-break event sets the break count. Acquisitions and upgrades
                        // keep whatever CreateNewCard left.
                        if (ChatInfo.event_type == S_ChatInfo.EventType.eBreakLimit)
                        {
                            ChatInfo.sHero.BreakLimitCount = (int)UserCardInfo.UserCardLv.BREAK_LIMIT_COUNT;
                        }
                    }
                    break;
                case S_ChatInfo.EventType.eGetEquip:
                    {
                        // Both equipment events share one parser. It checks the event type itself
                        // to decide the upgrade count.
                        ResEquipInfo();
                    }
                    break;
                case S_ChatInfo.EventType.eUpgradeEquip:
                    {
                        ResEquipInfo();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the displayed equipment from the option object stored under "msg". If "msg" is not an
    /// object, sEquip stays null.
    /// </summary>
    private void ResEquipInfo()
    {
        JSONObject optionObj = GetJSONObject("msg");
        if (optionObj != null)
        {
            ChatInfo.sEquip = new S_EquipInfo();            //Equip Information.
            // The uid is a fixed 1 and the equipment index comes from the event. An upgrade event
            // shows upgrade count 10, while an acquisition keeps the default.
            ChatInfo.sEquip.uid = 1;
            ChatInfo.sEquip.EquipIndex = (int)ChatInfo.eventIndex;
            if (ChatInfo.event_type == S_ChatInfo.EventType.eUpgradeEquip)
            {
                ChatInfo.sEquip.upgrade_count = 10;
            }
            ChatInfo.sEquip.mainOptionIndex = optionObj.GetInt("mot");
            ChatInfo.sEquip.mainOptionValue = optionObj.GetInt("mov");
            for (int i = 0; i < 3; ++i)
            {
                string index = "sot";
                string value = "sov";

                // The first sub-option keys carry no number and later ones append i + 1. For i =
                // 0, 1, 2 this reads "sot"/"sov", then "sot2"/"sov2", then "sot3"/"sov3".
                if (i > 0)
                {
                    index += i + 1;
                    value += i + 1;
                }
                ChatInfo.sEquip.subOptionIndex[i] = optionObj.GetInt(index);
                ChatInfo.sEquip.subOptionValue[i] = optionObj.GetInt(value);
            }
        }
    }
}

/// <summary>
/// Asks the server whether a gift box is waiting. This check only ever sets the flag, never clears
/// it.
/// </summary>
public class CheckNew1HourPacket : Packet
{
    public CheckNew1HourPacket() : base()
    {
        PacketID = PacketType.Req_Check_New_1Hour;
        ResID = PacketType.Res_Check_New_1Hour;
    }

    public CheckNew1HourPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            bool isGiftBox = GetValueToBool("gb", false);
            // A false or missing "gb" leaves the current flag as it is. Clearing it is left to
            // CheckNewPacket, which assigns the value directly.
            if (isGiftBox) MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox = true;
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

/// <summary>
/// Holds the "new content" flags that the check-new replies fill.
/// </summary>
public class Server_New
{
    private bool mIsGiftBox = false;

    public bool IsGiftBox
    {
        get { return mIsGiftBox; }
        set
        {
            // The setter acts only on a change. Setting the same value twice does not refresh the
            // UI again.
            if (value != mIsGiftBox)
            {
                mIsGiftBox = value;

                // IsGiftBox 값 변경에 의해 할 일.
                if (mIsGiftBox)
                {
                    // The refresh runs only when the flag turns on and the main UI exists and is
                    // open. Turning it off updates the stored value alone.
                    MainUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
                    if (ui != null && ui.IsOpen)
                        ui.GetSideUI.Update_UI();
                }
            }
        }
    }

    public bool IsFriend = false;
    public bool IsEmpireConquest = false;
    public bool IsColosseum = false;
}

/// <summary>
/// Fetches the full set of new-content flags, current currencies and campaign buffs, and keeps a
/// repeating check timer running.
/// </summary>
public class CheckNewPacket : Packet
{
    public CheckNewPacket() : base()
    {
        PacketID = PacketType.Req_Check_New;
        ResID = PacketType.Res_Check_New;
    }

    public CheckNewPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox = GetValueToBool("gb", false);
            MonoSingleton<UserInfo>.Instance.NewInfo.IsFriend = GetValueToBool("f", false);
            MonoSingleton<UserInfo>.Instance.NewInfo.IsEmpireConquest = GetValueToBool("e", false);

            // The trace lock is forced on while the currencies are overwritten, then put back to
            // what it was. This lets a resync set Gold, Cash and Honor without losing an earlier
            // lock state.
            bool isTraceLock = GameAnalytics.IsTraceLock;
            GameAnalytics.SetTraceLock = true;
            MonoSingleton<UserInfo>.Instance.Gold = GetValueToInt("gold");
            MonoSingleton<UserInfo>.Instance.Cash = GetValueToInt("cash");
            MonoSingleton<UserInfo>.Instance.Honor = GetValueToInt("honor");
            GameAnalytics.SetTraceLock = isTraceLock;

            // Buff times are shortened by the time the packet spent paused, so they match the
            // moment of arrival.
            Parsing_Buff(packet.PauseTime);

            // The timer starts only if none exists, so repeated replies do not stack timers. Its
            // third argument is 60 × 60 = 3600.
            if (!MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.CHECK_NEW))
            {
                MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.CHECK_NEW, 0L, 60.0 * 60.0, null);
            }
        }
        else
        {
            ShowErrorMessage();
        }
    }

    /// <summary>
    /// Replaces the whole buff list. The old list and the buff timer are cleared first, so a buff
    /// the server no longer reports disappears even when "buff" is missing.
    /// </summary>
    private void Parsing_Buff(long pauseTime)
    {
        MonoSingleton<UserInfo>.Instance.CampaignBuffList.Clear();
        MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.CAMPAIGN_BUFF);

        JSONArray arrayBuff = GetJSONArray("buff");
        if (arrayBuff != null)
        {
            for (int i = 0; i < arrayBuff.Length; ++i)
            {
                JSONObject buffObj = arrayBuff[i].Obj;

                int buff_index = buffObj.GetInt("bi");
                int remainingTime = buffObj.GetInt("rs");

                CampaignBuffInfo info = CampaignBuffTable.GetCampaignBuffInfo(buff_index);
                // Buff indexes not found in CampaignBuffTable are skipped.
                if (info != null)
                {
                    S_CampaignBuff buff = new S_CampaignBuff();
                    buff.buff_index = info.index;
                    // With "rs" 300 and a pause of 20, the stored remaining time is 280.
                    buff.remainingTime = remainingTime - (int)pauseTime;

                    MonoSingleton<UserInfo>.Instance.AddCampaignBuff(info, buff);
                }
            }
        }
    }
}

/// <summary>
/// Revalidates the session and resyncs experience, currencies and stamina timers.
/// </summary>
public class CheckSessionPacket : Packet
{
    public CheckSessionPacket() : base()
    {
        AddValue("user_index", MonoSingleton<UserInfo>.Instance.UserIndex);
        AddValue("session_id", MonoSingleton<UserInfo>.Instance.SessionID);
        AddValue("server_index", 1);
        AddValue("gno", MonoSingleton<UserInfo>.Instance.GameDB);
        AddValue("rno", MonoSingleton<UserInfo>.Instance.RankDB);
        
        // A progress uid goes out only when it is positive, under a key chosen by the current
        // battle type. Battle types not listed send no progress key.
        if (MonoSingleton<UserInfo>.Instance.ProgressUID > 0)
        {
            switch (TempValue.CurrBattleType)
            {
                case BattleType.CAMPAIGN:
                    AddValue("c-puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
                    break;
                case BattleType.SPECIAL_CAMPAIGN:
                    AddValue("sc-puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
                    break;
                case BattleType.DUNGEON:
                    AddValue("d-puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
                    break;
                case BattleType.WORLD_CONQUEST:
                    AddValue("w-puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
                    break;
                case BattleType.EMPIRE_CONQUEST:
                    AddValue("e-puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
                    break;
                case BattleType.ABYSS_TOWER:
                    AddValue("at-puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
                    break;
                case BattleType.HERO_TOWER:
                    AddValue("ht-puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
                    break;
            }
        }

        PacketID = PacketType.Req_CheckSessionPacket;
        ResID = PacketType.Res_CheckSessionPacket;
    }

    /// <summary>
    /// A failing reply expires the session instead of showing a message.
    /// </summary>
    public CheckSessionPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            ParsingBaseInfo();
            ParsingGoods(packet.PauseTime);
        }
        else
        {
            MonoSingleton<GameManager>.Instance.ExpireSession();
        }
    }

    private void ParsingBaseInfo()
    {
        MonoSingleton<UserInfo>.Instance.TotalExp = GetValueToInt("exp");
        MonoSingleton<UserInfo>.Instance.CSB = GetValueToInt("csb");
    }

    /// <summary>
    /// The currency writes use the same save, lock and restore pattern on GameAnalytics as
    /// CheckNewPacket.
    /// </summary>
    private void ParsingGoods(long pauseTime)
    {
        bool isTraceLock = GameAnalytics.IsTraceLock;
        GameAnalytics.SetTraceLock = true;
        MonoSingleton<UserInfo>.Instance.Gold = GetValueToInt("gold");
        MonoSingleton<UserInfo>.Instance.Cash = GetValueToInt("cash");
        MonoSingleton<UserInfo>.Instance.FP = GetValueToInt("ally_point");
        MonoSingleton<UserInfo>.Instance.Energy = GetValueToInt("cp");
        MonoSingleton<UserInfo>.Instance.Key = GetValueToInt("bp");
        MonoSingleton<UserInfo>.Instance.Sword = GetValueToInt("kp");
        MonoSingleton<UserInfo>.Instance.Honor = GetValueToInt("honor");
        GameAnalytics.SetTraceLock = isTraceLock;

        // These three ETAs, minus the paused time, restart the stamina timers keyed 1005, 1006 and
        // 1007 for cp, bp and kp.
        int eta_cp = GetValueToInt("eta_cp");
        int eta_bp = GetValueToInt("eta_bp");
        int eta_kp = GetValueToInt("eta_kp");

        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005L, eta_cp - pauseTime, null);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006L, eta_bp - pauseTime, null);
        MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007L, eta_kp - pauseTime, null);

        // Here the top UI is looked up with false and checked for null, and its timer callbacks
        // are reset only when it exists.
        TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
        if (topUI != null)
        {
            topUI.Reset_TimerCallback(1005);
            topUI.Reset_TimerCallback(1006);
            topUI.Reset_TimerCallback(1007);
        }
    }
}

/// <summary>
/// Fetches the key that IABManager uses. A failed reply hands GameManager's ResetApp to the error
/// display.
/// </summary>
public class GetGoogleRSAKeyPacket : Packet
{
    public GetGoogleRSAKeyPacket() : base()
    {
        PacketID = PacketType.Req_Get_Google_RSA_Key;
        ResID = PacketType.Res_Get_Google_RSA_Key;
    }

    public GetGoogleRSAKeyPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            MonoSingleton<IABManager>.Instance.RSA_Key = GetValueToString("key");
        }
        else
        {
            ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
        }
    }
}

/// <summary>
/// Keeps a server clock estimate by pinging and adjusting the returned time.
/// </summary>
public class HeartBeatPacket : Packet
{
    public HeartBeatPacket() : base()
    {
        PacketID = PacketType.Req_Heart_Beat;
        ResID = PacketType.Res_Heart_Beat;
    }

    public HeartBeatPacket(Packet packet, long pingSendTime) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            var serverTime = GetValueToLong("time");
            // The server time is pushed forward by the time elapsed since the ping was sent and by
            // the paused time. With server time 1000, ping sent at 50, now 52 and no pause,
            // ServerTime becomes 1002.
            var diff = TimeManager.RealTimeSinceStartUp - pingSendTime;
            MonoSingleton<TimeManager>.Instance.ServerTime = serverTime + diff + packet.PauseTime;
        }
        else
        {
            ShowErrorMessage();
        }
    }
}


#region 임시로 구현한 Packet (CS에서 HeartBeat를 처리하려고 임시로 만든 Packet입니다.)

/// <summary>
/// Writes header id 1000 directly and sets no PacketID or ResID. There is no reply constructor.
/// </summary>
public class ChatHeartBeatPacket : Packet
{
    public ChatHeartBeatPacket() : base()
    {
        packetHeader.id = 1000;
    }
}
#endregion

public class ResetSequencePacket : Packet
{
    public ResetSequencePacket() : base()
    {
        PacketID = PacketType.Req_Reset_Sequence;
        ResID = PacketType.Res_Reset_Sequence;
    }

    /// <summary>
    /// Success needs no parsing. Only a non-zero error is reported.
    /// </summary>
    public ResetSequencePacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
        {
            ShowErrorMessage();
        }
    }
}

/// <summary>
/// Sends the push options as 1 or 0 flags, plus the start and end of the quiet period taken from
/// OptionConfig.
/// </summary>
public class SaveSettingsPacket : Packet
{
    public SaveSettingsPacket() : base()
    {
        AddValue("sp", OptionConfig.IsOptionActive(SaveDataType.PUSH_SYSTEM) ? 1 : 0);                  //시스템 알림 설정. 0 = OFF, 1 = ON
        AddValue("ecp", OptionConfig.IsOptionActive(SaveDataType.PUSH_EMPIRECONQUEST) ? 1 : 0);         //제국 정복 결과 알림 설정. 0 = OFF, 1 = ON
        AddValue("rpts", OptionConfig.IsOptionActive(SaveDataType.PUSH_NORECV_TIME) ? 1 : 0);          //푸시 - 야간알림 설정. 0 = OFF, 1 = ON
        AddValue("rst", OptionConfig.PushNoRecvTime_Start);         //야간알림 시작 시간.
        AddValue("ret", OptionConfig.PushNoRecvTime_End);         //야간알림 마지막 시간.

        PacketID = PacketType.Req_Save_Settings;
        ResID = PacketType.Res_Save_Settings;
    }

    /// <summary>
    /// Success changes nothing locally, because the values were already taken from OptionConfig.
    /// </summary>
    public SaveSettingsPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
        {
            ShowErrorMessage();
        }
    }
}

/// <summary>
/// Redeems a coupon string and shows a dialog for each failure status.
/// </summary>
public class RequestCouponRewardPacket : Packet
{
    public int Status { get; private set; }

    public RequestCouponRewardPacket(string cs) : base()
    {
        AddValue("cs", cs);

        PacketID = PacketType.Req_Request_Coupon_Reward;
        ResID = PacketType.Res_Request_Coupon_Reward;
    }

    public RequestCouponRewardPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            Status = GetValueToInt("status");
            // Used and expired coupons get their own messages. Any other status except SUCCESS
            // gets the generic one, and SUCCESS shows nothing here.
            if (Status == (int)CouponStatus.USED_COUPON)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eCoupon_Error_Used, null, false);
            }
            else if (Status == (int)CouponStatus.EXPIRED_COUPON)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eCoupon_Error_End, null, false);
            }
            else if (Status != (int)CouponStatus.SUCCESS)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eCoupon_Error, null, false);
            }
        }
        else
        {
            // coupon packet error은 별도의 response를 내지않는다
            ShowErrorMessage();
        }
    }
}

/// <summary>
/// Loads the saved decks into UserInfo and pads them to fixed sizes.
/// </summary>
public class GetDeckPacket : Packet
{
    private readonly int MAX_DECK_COUNT = 3;            // 개발자가 임의로 정한 값.

    public GetDeckPacket() : base()
    {
        PacketID = PacketType.Req_Get_Decks;
        ResID = PacketType.Res_Get_Decks;
    }

    /// <summary>
    /// isLoading only changes failure handling. During loading, ResetApp is handed to the error
    /// display.
    /// </summary>
    public GetDeckPacket(Packet packet, bool isLoading = false) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            JSONArray JsonCardDeck = GetJSONArray("deck_cards");
            if (JsonCardDeck != null)
            {
                for (int i = 0; i < JsonCardDeck.Length; ++i)
                {
                    JSONObject deckInfo = JsonCardDeck[i].Obj;

                    int deck_num = deckInfo.GetInt("deck_num");
                    long card_uid = deckInfo.GetLong("card_uid");
                    // Each server row adds one card uid to its deck number in row order.
                    MonoSingleton<UserInfo>.Instance.AddCardDeck(deck_num, card_uid);
                }
            }

            // Decks 1 to MAX_DECK_COUNT are padded to five slots with uid 0. A deck with three
            // cards gets two zeros. A deck that doesn't exist yet counts as empty and gets five.
            for (int i = 1; i <= MAX_DECK_COUNT; ++i)
            {
                List<long> deck = MonoSingleton<UserInfo>.Instance.GetDeck(i);
                if (deck == null)
                {
                    deck = new List<long>();
                }
                for (int k = deck.Count; k < 5; ++k)
                {
                    MonoSingleton<UserInfo>.Instance.AddCardDeck(i, 0L);
                }
            }

            // Deck number 99 gets five uid-0 entries added on every successful load.
            for (int i = 0; i < 5; ++i)
            {
                MonoSingleton<UserInfo>.Instance.AddCardDeck(99, 0L);
            }
			
        }
        else if (isLoading)
        {
            ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
        }
        else
        {
            ShowErrorMessage();
        }
    }
}

/// <summary>
/// Saves one deck as numbered fields, starting at 1: "card_uid_1", "card_index_1", and so on.
/// </summary>
public class SaveDeckPacket : Packet
{
    public SaveDeckPacket(int deck_num, List<long> deckList) : base()
    {
        AddValue("deck_num", deck_num);

        for (int i = 0; i < deckList.Count; ++i)
        {
            long card_uid = deckList[i];
            int card_index = 0;

            // An empty slot (uid 0) or a uid not found in UserInfo is sent with card index 0.
            if (card_uid > 0)
            {
                UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(card_uid, false);
                if (card != null)
                {
                    card_index = card.CardIndex;
                }
            }

            AddValue(string.Format("card_uid_{0}", i + 1), card_uid);
            AddValue(string.Format("card_index_{0}", i + 1), card_index);
        }

        PacketID = PacketType.Req_Save_Deck;
        ResID = PacketType.Res_Save_Deck;
    }

    /// <summary>
    /// On success the local deck is replaced with a copy of the list that was sent, so later
    /// changes to the caller's list do not reach DeckList.
    /// </summary>
    public SaveDeckPacket(Packet packet, int deckIndex, List<long> deckList) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // The old entry is removed first because Dictionary.Add throws when the key already
            // exists.
            if (MonoSingleton<UserInfo>.Instance.DeckList.ContainsKey(deckIndex))
            {
                MonoSingleton<UserInfo>.Instance.DeckList.Remove(deckIndex);
            }
            MonoSingleton<UserInfo>.Instance.DeckList.Add(deckIndex, new List<long>(deckList));

			if(deckIndex == 2) 
			{ // cs 우주의끝 업적입니다.
			  MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_SET_SECOND_DECK, 1);
			}
        }
        else
        {
            ShowErrorMessage();
        }
    }
}
