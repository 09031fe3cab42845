/*
 * Represents one selectable user cell, filled from either a friend entry or a search result. It
 * keeps the uid, gno and nick, which onClick_Select passes to the open UserSelectUI to move on to
 * the letter step.
 */
using UnityEngine;

public class UserSelect_Item : MonoBehaviour
{
    [SerializeField] private UITexture tex_Rep;
    [SerializeField] private UILabel lbLevel;
    [SerializeField] private UILabel lbName;
    [SerializeField] private UILabel lbFriendly;

    private long mUID;
    private int mGno;
    private string mNick = string.Empty;

    public void SetItem(S_FriendInfo info)
    {
        mUID = info.iUserIndex;
        mGno = info.iGameDB;
        mNick = info.nickName;

        SetUI(info.iLeaderCardIndex, info.iLevel, info.nickName, info.iFriendly);
    }

    public void SetItem(S_SearchFriendInfo info)
    {
        mUID = info.iUserIndex;
        mGno = info.iGameDB;
        mNick = info.nickName;

        S_FriendInfo friendInfo;
        // Search results carry no friendliness, so the value is looked up in the friend list;
        // non-friends get -1.
        bool isSuccess = MonoSingleton<UserInfo>.Instance.FriendList.TryGetValue(info.iUserIndex, out friendInfo);

        int friendly = isSuccess ? friendInfo.iFriendly : -1;

        SetUI(info.iLeader, info.iLevel, info.nickName, friendly);
    }

    private void SetUI(int leader, int level, string nick, int friendly)
    {
        ImageManager.LoadHeroMiniImage(tex_Rep, leader);
        lbLevel.text = MessageManager.GetMessage(MessageID.eFriend_Lv, level);
        lbName.text = nick;
        // A negative friendliness is shown as "-".
        lbFriendly.text = MessageManager.GetMessage(MessageID.eFriend_FriendShip_Semicolon, (friendly < 0) ? "-" : friendly.ToString());
    }

    public void onClick_Select()
    {
        // Assumes UserSelectUI is the screen hosting this cell.
        UserSelectUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.UserSelectUI, false) as UserSelectUI;
        ui.OnSelect_User(mUID, mGno, mNick);
    }
} // public class UserSelect_Item : MonoBehaviour
