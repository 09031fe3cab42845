/*
 * Handles the second step of sending a shop gift. RecvInfo stores the recipient's uid, nick, gno,
 * the shop index and the end callback, then shows the addressee label. onClick_Done hands those
 * stored values and the typed letter on to LetterConfirmUI. RecvInfo must therefore run before the
 * done button is pressed.
 */
using System;
using UnityEngine;

public class AttachLetterUI : UIBase
{
    [SerializeField] private UILabel lbNick;
    [SerializeField] private UIInput inputLetter;

    private long mUserIndex;
    private int mShopIndex;
    private int mGNO;
    private string mNick = string.Empty;

    private Action mEndCallback;


    public void RecvInfo(long uid, string user_name, int shop_index, int gno, Action callback)
    {
        mUserIndex = uid;

        mNick = user_name;
        mShopIndex = shop_index;
        mGNO = gno;
        mEndCallback = callback;

        lbNick.text = MessageManager.GetMessage(MessageID.eShop_Letter_To, user_name);
    }


    public void onClick_Done()
    {
        LetterConfirmUI confirm = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LetterConfirmUI, UI_ID.AttachLetterUI) as LetterConfirmUI;
        confirm.SetDialog(mShopIndex, mUserIndex, mGNO, mNick, inputLetter.value, mEndCallback);
        // Closed only after SetDialog has read inputLetter.value.
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AttachLetterUI, false);
    }
} // public class AttachLetterUI : UIBase
