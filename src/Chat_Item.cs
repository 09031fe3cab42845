/*
 * Builds one chat line in NGUI labels from an S_ChatInfo, picks text and color by chat type, then
 * sizes the widget and, for broadcasts, places touch labels over the nickname and item name.
 * SetItem is the entry point: it calls Clear, stores the chat, runs one Set_* method for the type,
 * then runs Update_Size, which measures the labels those methods filled. In simple mode
 * Update_Size returns at once, so the line is not resized and no touch labels are placed.
 * Touch_Name and Touch_Detail read the stored chat, so they depend on SetItem having run.
 */
using UnityEngine;

public class Chat_Item : MonoBehaviour {

    [SerializeField] private UIWidget       widget;
    [SerializeField] private UISprite       spClass;
    [SerializeField] private UILabel        lbName;
    [SerializeField] private UILabel        lbText;
    [SerializeField] private UILabel        lbSpace;

    [SerializeField] private UILabel        lbBroadCast;

    [SerializeField] private UILabel        lbTouchName;
    [SerializeField] private UILabel        lbTouchGet;

    /// <summary>
    /// Compared by reference in SetItem to skip a redraw. A different object with identical
    /// contents is still redrawn.
    /// </summary>
    private S_ChatInfo mChatInfo    = null;
    /// <summary>
    /// Set by SetItem; when true, Update_Size skips all layout and Set_Chatting uses the compact
    /// name offset.
    /// </summary>
    private bool mIsSimple  = false;

    /// <summary>
    /// Cached transforms, filled lazily by Clear. SetItem always calls Clear first, so Set_Chatting
    /// and Update_Size can use them without null checks.
    /// </summary>
    private Transform tfName    = null;
    private Transform tfText    = null;
    private Transform tfSpace   = null;

    /// <summary>
    /// Reflects the height Update_Size last assigned; in simple mode this class never changes it.
    /// </summary>
    public  int     GetHeight   { get { return widget.height; } }

    /// <summary>
    /// Returns the item to a blank state: name and broadcast labels hidden, no class icon, name
    /// back at the origin, encoding back on. The touch labels are treated as optional here and are
    /// hidden only if assigned.
    /// </summary>
    public void     Clear() { 
        NGUITools.SetActive(lbName.gameObject, false);
        NGUITools.SetActive(lbBroadCast.gameObject, false);

        spClass.spriteName = string.Empty;

        if ( tfName == null )
            tfName = lbName.transform;

        if ( tfText == null )
            tfText = lbText.transform;

        if ( tfSpace == null ) 
            tfSpace = lbSpace.transform;

        tfName.localPosition    = Vector3.zero;
        // Set_Chatting turns encoding off, so it is turned back on here for the other types, whose
        // text starts with an NGUI color tag.
        lbName.supportEncoding  = true;

        if ( lbTouchName != null )
            NGUITools.SetActive( lbTouchName.gameObject, false );

        if ( lbTouchGet != null )
            NGUITools.SetActive( lbTouchGet.gameObject, false );
    }

    public void     SetItem(S_ChatInfo item, bool isSimple) { 
        // Passing the same object again returns before Clear, so the current layout stays exactly
        // as it is.
        if ( mChatInfo == item )
            return;

        Clear();
        mChatInfo   = item;
        mIsSimple   = isSimple;

        // In non-simple mode the label first sizes to its content; Update_Size later switches it
        // to ResizeHeight with a computed width. In simple mode the overflow setting is left as it
        // is.
        if ( isSimple == false )
            lbText.overflowMethod = UILabel.Overflow.ResizeFreely;

        // A chat type not listed here leaves the labels as Clear set them, and Update_Size still
        // runs.
        switch ( item.chat_type)
        {
        case S_ChatInfo.ChatType.eNotice:           Set_Notice();       break;
        case S_ChatInfo.ChatType.eChatting:         Set_Chatting();     break;
        case S_ChatInfo.ChatType.eAlarm:            Set_Alram();        break;
        case S_ChatInfo.ChatType.eBroadCast:        Set_BroadCast();    break;
        }

        // This must follow the Set_* call because it measures the widths and printed sizes of the
        // text just assigned.
        Update_Size();
    }

    private void    Set_Notice() { 
        NGUITools.SetActive(lbName.gameObject, true);

        // The bracketed hex prefix is an NGUI color tag; the name label shows the localized notice
        // title, and the body uses the same color.
        lbName.text = string.Format("[9e6aff]{0}", MessageManager.GetMessage(MessageID.eChannel_Notice));
        lbSpace.text= " ";
        lbText.text = string.Format("[9e6aff]{0}", mChatInfo.text);
    }

    private void    Set_Chatting() { 
        NGUITools.SetActive(lbName.gameObject, true);

        if ( mIsSimple == false ) 
        {
            // In full mode the name always shifts 24 units right, even without a grade icon. In
            // simple mode it shifts 20 only when a grade icon is shown.
            tfName.localPosition    = UIInvert.VectorRight * 24.0f;
            if ( mChatInfo.colo_grade >= 1 )
            {
                // The format "{0:00}" pads to two digits, so grade 3 gives "icon_colloclass_03". A
                // grade below 1 leaves the icon empty.
                spClass.spriteName      = string.Format("icon_colloclass_{0:00}", mChatInfo.colo_grade);
            }
        }
        else if ( mIsSimple == true && mChatInfo.colo_grade >= 1 ) 
        {
            tfName.localPosition    = UIInvert.VectorRight * 20.0f;
            spClass.spriteName      = string.Format("icon_colloclass_{0:00}", mChatInfo.colo_grade);
        }

        // With encoding off, the square brackets around the nickname, and any tags typed in it,
        // show as literal text.
        lbName.supportEncoding  = false;
        lbName.text = string.Format("[{0}]", mChatInfo.nick);
        // Update_Size places this separator at the name's right edge and the message text after
        // both labels.
        lbSpace.text= " : ";
        lbText.text = mChatInfo.text;
    }

    private void    Set_Alram() { 
        NGUITools.SetActive(lbName.gameObject, true);

        lbName.text = string.Format("[fff046]{0}", MessageManager.GetMessage(MessageID.eChatting_Alram));
        lbSpace.text= " ";
        lbText.text = string.Format("[fff046]{0}", mChatInfo.text );
    }

    private void    Set_BroadCast() { 
        // For an event type not listed, strMsg stays empty and the broadcast label is shown blank.
        string  strMsg  = string.Empty;
        switch (mChatInfo.event_type)
        {
        case S_ChatInfo.EventType.eGetHero:
            string strGetHero   = GetSubEventName(mChatInfo);
            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Get_Hero, 
                strGetHero, mChatInfo.sHero.GetCardInfo.GetName, mChatInfo.sHero.GetCardInfo.grade);
            break;

        case S_ChatInfo.EventType.eUpgradeHero:
            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Upgrade_Hero, mChatInfo.sHero.GetCardInfo.GetName);
            break;

        case S_ChatInfo.EventType.eGetEquip:
            string strGetEquip   = GetSubEventName(mChatInfo);

            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Get_Equip, 
                strGetEquip, mChatInfo.sEquip.equipInfo.GetEquipName);
            break;

        case S_ChatInfo.EventType.eUpgradeEquip:
            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Upgrade_Equip, mChatInfo.sEquip.equipInfo.GetEquipName);
            break;

        case S_ChatInfo.EventType.eClearEC:
            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Clear_EC,
                MessageManager.GetMessage((MessageID)(122900 + (int)mChatInfo.eventIndex)));
            break;

        case S_ChatInfo.EventType.eAllCampaign:
            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_All_Campaign);
            break;

        case S_ChatInfo.EventType.eMaxLevel:
            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Max_Level);
            break;

        case S_ChatInfo.EventType.eBreakLimit:
            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Break_Limit, mChatInfo.sHero.GetCardInfo.GetName, mChatInfo.sHero.GetCardInfo.grade);
            break;

        case S_ChatInfo.EventType.eAbyssTower:
            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Abyss_Tower, MessageManager.GetMessage((MessageID)(104000 + (int)mChatInfo.eventIndex)));
            break;

        case S_ChatInfo.EventType.eHeroTower:
            ItemInfo itemInfo   = ItemTable.GetItemInfo((int)mChatInfo.eventIndex);
            // Returning here skips showing the broadcast label, so it stays hidden from Clear.
            if ( itemInfo == null )
                return;

            strMsg  = MessageManager.GetMessage(MessageID.eChannel_BroadCast_Hero_Tower, itemInfo.GetItemName, Utility.InsertComma(mChatInfo.event_value));
            break;
        }

        NGUITools.SetActive(lbBroadCast.gameObject, true);
        // The "[NAME]" placeholder in the localized message is replaced with the sender's
        // nickname. Update_Size later searches the printed text for that nickname.
        lbBroadCast.text    = strMsg.Replace("[NAME]", mChatInfo.nick);
    }

    /// <summary>
    /// Returns a localized label for the source of a hero or equipment gain. The result is empty
    /// for other event types, for unmatched sub-events, and for a mailbox gain whose box ID is not
    /// in RandomBoxTable.
    /// </summary>
    private static string   GetSubEventName(S_ChatInfo info) {
        S_ChatInfo.EventType eventType  = info.event_type;
        int subEvent    = info.sub_event;

        if ( eventType == S_ChatInfo.EventType.eGetHero ) {
            switch ( (S_ChatInfo.SubEventType_Hero)subEvent )
            {
            case S_ChatInfo.SubEventType_Hero.eHighQuailtyEmploy:   return MessageManager.GetMessage(MessageID.eShop_HighQuailty_Employ);
            case S_ChatInfo.SubEventType_Hero.eLuxuryEmploy:        return MessageManager.GetMessage(MessageID.eShop_Luxury_Employ);
            case S_ChatInfo.SubEventType_Hero.eSpecialEmploy:       return MessageManager.GetMessage(MessageID.eShop_Special_Employ);
            case S_ChatInfo.SubEventType_Hero.ePremiumEmploy:       return MessageManager.GetMessage(MessageID.eShop_Premium_Employ);
            case S_ChatInfo.SubEventType_Hero.eFriendEmploy:        return MessageManager.GetMessage(MessageID.eShop_Friend_Employ);
            }
        } else if ( eventType == S_ChatInfo.EventType.eGetEquip ) {
            switch ( (S_ChatInfo.SubEventType_Equip)subEvent ) 
            {
            case S_ChatInfo.SubEventType_Equip.eAdventure:          return MessageManager.GetMessage(MessageID.eMain_Adventure);
            case S_ChatInfo.SubEventType_Equip.eAcient:             return MessageManager.GetMessage(MessageID.eDungeon_Ancient_Name);
            case S_ChatInfo.SubEventType_Equip.eCreation:           return MessageManager.GetMessage(MessageID.eDungeon_Create_Name);
            case S_ChatInfo.SubEventType_Equip.eEmpireConquest:     return MessageManager.GetMessage(MessageID.eOption_EmpireConquest);
            case S_ChatInfo.SubEventType_Equip.eMileageShop:        return MessageManager.GetMessage(MessageID.eShop_MileageShop);
            case S_ChatInfo.SubEventType_Equip.eMailBox:
                // For the mailbox source, event_value is read as a random box ID.
                RandomBoxInfo randombox = RandomBoxTable.GetRandomBoxInfo(info.event_value);
                if ( randombox != null )
                    return randombox.GetName;
                break;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Non-simple layout only. Non-broadcast lines are laid out as name, separator and text in one
    /// row. Broadcasts get touch labels placed over the nickname and item name within the printed
    /// message.
    /// </summary>
    private void    Update_Size() {
        if ( mIsSimple == true ) 
            return;

        NGUITools.SetActive(lbTouchName.gameObject, true);
        NGUITools.SetActive(lbTouchGet.gameObject, true);

        // Alarm and notice lines get 700, chatting gets 676; the broadcast branch never uses this
        // value. For example, a notice with a name 120 wide gets a text width of 580.
        int nWidgetWidth    = (mChatInfo.chat_type == S_ChatInfo.ChatType.eAlarm || mChatInfo.chat_type == S_ChatInfo.ChatType.eNotice) ? 700 : 676;

        if ( mChatInfo.chat_type != S_ChatInfo.ChatType.eBroadCast ) 
        {
            // Each offset is pulled back 2 units. With name width 100 and separator width 20, the
            // separator sits at 98 and the text at 118.
            tfSpace.localPosition   = UIInvert.VectorRight * (lbName.width - 2);
            tfText.localPosition    = UIInvert.VectorRight * (lbName.width + lbSpace.width - 2);

            // ResizeHeight keeps the assigned width and grows the height, so long messages wrap
            // within the row.
            lbText.overflowMethod   = UILabel.Overflow.ResizeHeight;
            lbText.width            = nWidgetWidth - lbName.width;

            // The row height is the wrapped text height plus a 5-unit margin, which is what
            // GetHeight then reports.
            widget.height           = (int)lbText.printedSize.y + 5;

            lbName.ResizeCollider();
        }
        else {
            // Symbols are stripped from the processed text so that character indexes match the
            // plain string searched for below.
            string strPrinted       = NGUIText.StripSymbols(lbBroadCast.processedText);
            string strNickName      = mChatInfo.nick;

            // A nickname containing Arabic characters is passed through NGUIRTLSupport.Fix with
            // the touch label before the search, so the search uses the converted form.
            bool isArabic           = System.Text.RegularExpressions.Regex.IsMatch(strNickName, @"\p{IsArabic}");
            if ( isArabic )
                strNickName         = NGUIRTLSupport.Fix(strNickName, lbTouchName);
            int startIndex          = strPrinted.IndexOf(strNickName);
            int subStrLenth         = strNickName.Length;

            // Right-to-left layout: the text after the nickname is measured on the touch label,
            // and the label is moved left by that width. In left-to-right layout, the prefix up to
            // the nickname's end is measured, then the nickname alone. For example, a prefix of
            // 300 and a nickname of 80 put the label at x = 220.
            if ( MonoSingleton<UIManager>.Instance.IsInvert ) 
            {
                int endIndex        = startIndex + subStrLenth;
                int remainSize      = 0;
                if ( endIndex < strPrinted.Length )
                {
                    lbTouchName.text    = strPrinted.Substring(endIndex, strPrinted.Length - endIndex);
                    remainSize          = lbTouchName.width;
                }

                lbTouchName.text    = strNickName;
                lbTouchName.transform.localPosition   = Vector3.left * remainSize;
            }
            else {
                lbTouchName.text        = strPrinted.Substring(0, startIndex + subStrLenth);
                int nSubWidth           = lbTouchName.width;
                lbTouchName.text        = mChatInfo.nick;
                int nWidth              = lbTouchName.width;
                lbTouchName.transform.localPosition   = Vector3.right * (nSubWidth - nWidth);
            }

            string strEquipName         = string.Empty;

            // Builds the bracketed item text to find in the message. An upgraded hero always shows
            // ★6. Other event types leave it empty, and the touch label is still positioned using
            // the empty string.
            switch (mChatInfo.event_type)
            {
            case S_ChatInfo.EventType.eGetHero:
            case S_ChatInfo.EventType.eBreakLimit:
                strEquipName    = string.Format("[{0} ★{1}]", mChatInfo.sHero.GetCardInfo.GetName, mChatInfo.sHero.GetCardInfo.grade);
                break;
            case S_ChatInfo.EventType.eUpgradeHero:
                strEquipName    = string.Format("[{0} ★6]", mChatInfo.sHero.GetCardInfo.GetName);
                break;
            case S_ChatInfo.EventType.eGetEquip:
            case S_ChatInfo.EventType.eUpgradeEquip:
                strEquipName    = string.Format("[{0}]", mChatInfo.sEquip.equipInfo.GetEquipName );
                break;
            }

            isArabic                    = System.Text.RegularExpressions.Regex.IsMatch(strEquipName, @"\p{IsArabic}");
            if ( isArabic )
                strEquipName            = NGUIRTLSupport.Fix(strEquipName, lbTouchGet);
            startIndex                  = strPrinted.IndexOf(strEquipName);
            subStrLenth                 = strEquipName.Length;

            // The same measuring steps as for the nickname, but this branch reads the trailing
            // width from printedSize.x rather than width.
            if ( MonoSingleton<UIManager>.Instance.IsInvert ) 
            {
                int endIndex        = startIndex + subStrLenth;
                int remainSize      = 0;
                if ( endIndex < strPrinted.Length )
                {
                    lbTouchGet.text     = strPrinted.Substring(endIndex, strPrinted.Length - endIndex);
                    remainSize          = (int)lbTouchGet.printedSize.x;
                }

                lbTouchGet.text     = strEquipName;
                lbTouchGet.transform.localPosition    = Vector3.left * remainSize;
            }
            else {
                lbTouchGet.text             = strPrinted.Substring(0, startIndex + subStrLenth);
                int nSubWidth               = lbTouchGet.width;

                lbTouchGet.text             = strEquipName;
                int nWidth                  = lbTouchGet.width;
                lbTouchGet.transform.localPosition    = Vector3.right * (nSubWidth - nWidth);
            }

            // Colliders follow the touch labels' final text so taps hit the nickname and the item
            // name.
            lbTouchName.ResizeCollider();
            lbTouchGet.ResizeCollider();

            // Broadcast rows take their height from the printed broadcast text plus the same
            // 5-unit margin.
            widget.height               = (int)lbBroadCast.printedSize.y + 5;
        }

        // Runs for both branches so the row's touch area matches its new height.
        widget.ResizeCollider();
    }

    /// <summary>
    /// Ignores notice and alarm lines and the player's own messages. Otherwise it requests the
    /// sender's profile and opens UserProfileUI only when the response's ErrorCode is 0; any other
    /// code does nothing here.
    /// </summary>
    public void     Touch_Name() {  
        if ( mChatInfo.chat_type == S_ChatInfo.ChatType.eNotice || mChatInfo.chat_type == S_ChatInfo.ChatType.eAlarm )
            return;

        if ( mChatInfo.user_uid == MonoSingleton<UserInfo>.Instance.UserIndex ) 
        {
            return;
        }

        GetUserProfilePacket packet = new GetUserProfilePacket(mChatInfo.user_uid, mChatInfo.gno);
        MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet response) => {
            GetUserProfilePacket recvPacket = new GetUserProfilePacket(response);
            if ( recvPacket.ErrorCode == 0 )
            {
                UserProfileUI profileUI     = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserProfileUI) as UserProfileUI;
                profileUI.SetUI(recvPacket.UserProfile, mChatInfo.user_uid, mChatInfo.gno);
            }
        });
    }

    /// <summary>
    /// Equipment takes precedence over hero when both are set; with neither set, nothing happens.
    /// The given transform is passed along to the tooltip or detail view.
    /// </summary>
    public void     Touch_Detail(Transform tf) {
        if ( mChatInfo.sEquip != null ) 
        {
            UITooltip.ShowEquipText(mChatInfo.sEquip, tf);
        }
        else if ( mChatInfo.sHero  != null ) 
        {
            CardDetailUI cardDetailUI   = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
            cardDetailUI.SetHero(true, mChatInfo.sHero, tf);
        }
    }
}
