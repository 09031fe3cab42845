/*
 * Two-line chat ticker. AddChat puts the newest message in the first item, moves the previous one
 * to the second item in simple mode, and restarts the "simplechat" animation. End_Animation clears
 * both items and resets the state, so the next message appears alone. A click opens the full
 * ChatUI.
 */
using UnityEngine;

public class SimpleChatUI : UIBase {

	[SerializeField] private Animator       anim;
	[SerializeField] private GameObject     goRoot;

	private Chat_Item[]     mChatItem   = null;
	private Transform[]     tfText      = new Transform[2];
    private S_ChatInfo		mCurrChat   = null;
    private bool            mIsFirst    = true;

	public override void Create()
	{
		base.Create();

		// Includes inactive children. The first two found are treated as the two lines, so at
		// least two Chat_Item children are needed.
		mChatItem   = goRoot.GetComponentsInChildren<Chat_Item>(true);

		for ( int i = 0; i < 2; ++i ) 
			tfText[i]   = mChatItem[i].transform;
	}

	public override void	Open()
	{
		base.Open();

        for ( int i = 0; i < 2; i++ ) 
            mChatItem[i].Clear();
	}

    public void AddChat(S_ChatInfo item) {
        if ( mIsFirst )
        {
            mIsFirst    = false;
            mCurrChat   = item;
            mChatItem[0].SetItem(item, true);
            // On the first message after a reset, the second line stays blank.
            mChatItem[1].Clear();
        }
        else {
            mChatItem[0].SetItem(item, true);
            mChatItem[1].SetItem(mCurrChat, true);
            mCurrChat   = item;
        }

        anim.enabled = true;
        // Layer 0, normalized time 0 restarts the animation from its start on every new message.
        anim.Play("simplechat",0,0);
    }

    public void End_Animation() {
        mIsFirst    = true;

        mChatItem[0].Clear();
        mChatItem[1].Clear();
        mCurrChat   = null;
    }

	public void	Click_ChatUI() {
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ChatUI);
	}
}
