/*
 * Shows the latest two battle chat messages in two Chat_Item slots, with the newest in slot 0 and
 * the one before it in slot 1. AddChat shifts messages down, makes the widget visible and restarts
 * the battle_chat animation. End_Animation empties both slots and resets the state, so the next
 * message starts alone. SetInit, AddChat and End_Animation each also set the chat background flag
 * on AutoPlayUI when that UI is open.
 */
using UnityEngine;

public class BattleSimpleChat : MonoBehaviour
{
    [SerializeField] UIWidget     widget;
    [SerializeField] Animator     anim;
    [SerializeField] GameObject   goRoot;

    Chat_Item[]   mChatItem;
    S_ChatInfo    mCurrChat;
    Transform[]   tfText = new Transform[2];
    bool          mIsFirst = true;

    void Awake()
    {
        mChatItem = goRoot.GetComponentsInChildren<Chat_Item>(true);
        // tfText has two entries, so BATTLE_CHAT_TYPE.MAX must be at most 2, and goRoot needs that
        // many Chat_Item children, inactive ones included.
        for(int i=0; i<(int)BATTLE_CHAT_TYPE.MAX; i++) tfText[i] = mChatItem[i].transform;
    }

    public void SetInit()
    {
        for (int i = 0; i < (int)BATTLE_CHAT_TYPE.MAX; i++) mChatItem[i].Clear();
        widget.alpha = 0.0f;

        if(MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.AutoPlayUI))
        {
            AutoPlayUI auto = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AutoPlayUI, false) as AutoPlayUI;
            auto.SetBattleChatBG(false);
        }
    }

    public void AddChat(S_ChatInfo item)
    {
        // With no message showing, slot 1 is emptied instead of being filled with an old
        // mCurrChat.
        if (mIsFirst)
        {
            mIsFirst = false;
            mCurrChat = item;
            mChatItem[0].SetItem(item, true);
            mChatItem[1].Clear();
        }
        else
        {
            mChatItem[0].SetItem(item, true);
            mChatItem[1].SetItem(mCurrChat, true);
            mCurrChat = item;
        }

        widget.alpha = 1.0f;
        anim.enabled = true;
        anim.Play("battle_chat", 0, 0.0f);

        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.AutoPlayUI))
        {
            AutoPlayUI auto = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AutoPlayUI, false) as AutoPlayUI;
            auto.SetBattleChatBG(true);
        }
    }

    public void End_Animation()
    {
        mIsFirst = true;
        mChatItem[0].Clear();
        mChatItem[1].Clear();
        mCurrChat = null;
        anim.enabled = false;

        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.AutoPlayUI))
        {
            AutoPlayUI auto = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AutoPlayUI, false) as AutoPlayUI;
            auto.SetBattleChatBG(false);
        }
    }

    public void Click_ChatUI()
    {
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ChatUI);
    }
}
