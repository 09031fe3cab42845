/*
 * Shows a received letter and passes the player's delete choice back through the callback given to
 * SetLetter.
 */
using System;
using UnityEngine;

public class LetterUI : UIBase
{
    [SerializeField] private UILabel lbTo;
    [SerializeField] private UILabel lbLetter;

    private Action<bool> mDeleteCallback;


    public void SetLetter(string nick, string message, Action<bool> callback)
    {
        lbTo.text = MessageManager.GetMessage(MessageID.eShop_Letter_To, MonoSingleton<UserInfo>.Instance.NickName);
        // Restores escaped text: a literal backslash-n becomes a line break, and the two
        // placeholder characters become a backslash and a double quote.
        lbLetter.text = message.Replace("\\n", "\n").Replace("ㅱ", "\\").Replace("ㅹ", "\"");
        mDeleteCallback = callback;
    }


    public void OnClick_Delete()
    {
        MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eMailBox_DeleteGiftCard, (isOK) =>
        {
            // The callback receives both answers; the screen closes only on a confirmed delete.
            mDeleteCallback(isOK);
            if (isOK == true)
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.LetterUI, true);
        }, true);
    }
} // public class LetterUI : UIBase
