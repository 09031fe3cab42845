/*
 * Shows another user's profile: hero image, name, level, VIP badge, three grade slots, friend
 * button state and block label. SetUI must run first, because every click handler reads the stored
 * profile, uid and gno. The visit, friend request and block buttons act on that stored user.
 */
using System;
using UnityEngine;

public class UserProfileUI : UIBase {

    [SerializeField]    private UITexture   texHero;
    [SerializeField]    private UILabel     lbName;
    [SerializeField]    private UILabel     lbLevel;
    [SerializeField]    private UISprite    spVipLevel;
    
    [SerializeField]    private UIButton    btnRequestFriend;
    [SerializeField]    private UILabel     lbBlock;

    /// <summary>
    /// One entry per grade slot; SetWCInfo reads the first three, matched by index to WCGrade.
    /// </summary>
    [SerializeField]    private UIData[]    uiData;

    /// <summary>
    /// Pairs a slot's default placeholder object with the sprite that shows its grade.
    /// </summary>
    [Serializable]
    private class UIData {
        public GameObject       goGradeDefault;
        public UISprite         spGrade;
    }

    private S_UserProfile   mUserProfile    = null;
    private long            mUserIndex      = 0;
    private int             mUserGno        = 0;

    /// <summary>
    /// Cached by CheckBlock; OnClick_Block reads it to choose between removing the user from the
    /// block list and adding them.
    /// </summary>
    private bool            mIsBlocked      = false;

    public void SetUI(S_UserProfile sProfile, long uid, int gno) {
        mUserProfile    = sProfile;
        mUserIndex      = uid;
        mUserGno        = gno;

        SetUserInfo();
        SetVip();
        SetWCInfo();
        CheckFriend();
        CheckBlock();
    }

    private void SetUserInfo() {
        ImageManager.LoadHeroMiniImage(texHero, mUserProfile.RCI);
        lbName.text     = mUserProfile.Nick;
        lbLevel.text    = mUserProfile.Level.ToString();
    }

    private void SetVip() {
        if ( mUserProfile.VipLevel > 0 )
        {
            NGUITools.SetActive(spVipLevel.gameObject, true);
            // Two-digit padding: VIP level 5 shows "icon_vipon_05". A level of 0 or below hides
            // the badge.
            spVipLevel.spriteName   = string.Format("icon_vipon_{0:00}", mUserProfile.VipLevel);
        }
        else {
            NGUITools.SetActive(spVipLevel.gameObject, false);
        }
    }

    private void SetWCInfo() {
        for ( int i = 0; i < 3; ++i )
        {
            UIData stData   = uiData[i];
            // A grade of 0 shows the default placeholder; any other grade shows the sprite set by
            // Utility.SetConquestStar.
            bool isLock     = mUserProfile.WCGrade[i] == 0;
            if ( isLock == true )
            {
                NGUITools.SetActive(stData.spGrade.gameObject, false);
                NGUITools.SetActive(stData.goGradeDefault, true);
            }
            else {
                NGUITools.SetActive(stData.spGrade.gameObject, true);
                NGUITools.SetActive(stData.goGradeDefault, false);
                Utility.SetConquestStar(stData.spGrade, mUserProfile.WCGrade[i], false, false);
            }
        }
    }

    private void CheckFriend() {
        bool isFriend               = MonoSingleton<UserInfo>.Instance.FriendList.ContainsKey(mUserIndex);
        // The request button is disabled when the user is already a key in the local friend list.
        btnRequestFriend.isEnabled  = !isFriend;
    }

    private void CheckBlock() {
        mIsBlocked                  = MonoSingleton<UserInfo>.Instance.BlockList.Contains(mUserIndex);
        // The label uses message 114012 when the user is blocked and 114011 otherwise.
        lbBlock.text                = MessageManager.GetMessage((MessageID)(mIsBlocked ? 114012 : 114011));
    }

    public void OnClick_Visit() {
        MonoSingleton<OtherUserInfo>.Instance.Visit_OtherUser(mUserIndex, mUserGno, mUserProfile.Nick, mUserProfile.Level);
    }

    public void OnClick_RequestFriend() {
        // Local checks run before any packet is sent. A full friend list or an already pending
        // request shows a two-second notice and stops.
        if ( MonoSingleton<UserInfo>.Instance.FriendList.Count >= GameInfoTable.MAX_FRIEND_NUM )
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_FullFriend_My, 2.0f);
            return;
        }

        if ( MonoSingleton<UserInfo>.Instance.RequestFriendList.Contains(mUserIndex) )
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eAlready_Request_Friend, 2.0f);
            return;
        }

        AskFriendPacket packet  = new AskFriendPacket(mUserIndex, mUserGno);
        MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet response ) => {
            // The response is parsed with this user's uid and nickname, and the button is disabled
            // only when the result is valid.
            AskFriendPacket recvPacket  = new AskFriendPacket(response, mUserIndex, mUserProfile.Nick);
            if ( recvPacket.Valid == true )
            {
                btnRequestFriend.isEnabled  = false;
            }
        });
    }

    /// <summary>
    /// Only the local block list is changed here; CheckBlock then refreshes the cached flag and the
    /// label text.
    /// </summary>
    public void OnClick_Block() {
        if ( mIsBlocked == true )
        {
            MonoSingleton<UserInfo>.Instance.BlockList.Remove(mUserIndex);
        }
        else {
            MonoSingleton<UserInfo>.Instance.BlockList.Add(mUserIndex);
        }

        CheckBlock();
    }
}
