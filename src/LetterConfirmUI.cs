/*
 * Gives the final confirmation before a shop gift is sent with an optional letter. SetDialog
 * stores the send parameters, shows or hides the letter panel and filters the message text.
 * OnClick_OK sends SendPresendPacket with the player's current gift count for the shop index. On
 * success it closes the letter screens, lowers or removes that count and runs the end callback.
 */
using System;
using UnityEngine;

public class LetterConfirmUI : UIBase
{
    [SerializeField] private GameObject goLetter;
    [SerializeField] private GameObject goDialog;
    [SerializeField] private UILabel lbTo;
    [SerializeField] private UILabel lbLetter;
    [SerializeField] private UILabel lbDialog;

    private int mShopIndex;
    private long mUID;
    private int mGno;
    private string mMessgae = string.Empty;

    private Action mEndCallback;


    public void SetDialog(int shopIndex, long uid, int gno, string user_name, string message, Action callback)
    {
        mShopIndex = shopIndex;
        mUID = uid;
        mGno = gno;
        mMessgae = message;
        mEndCallback = callback;

        // A null or empty message hides the letter panel and centres the dialog; otherwise the
        // dialog is shifted 200 right to make room.
        bool no_message = string.IsNullOrEmpty(message);

        NGUITools.SetActive(goLetter, !no_message);
        
        if (no_message)
        {
            goDialog.transform.localPosition = Vector3.zero;
            lbDialog.text = MessageManager.GetMessage(MessageID.eShop_Send_Gift_No_Letter, user_name);
        }
        else
        {
            goDialog.transform.localPosition = UIInvert.VectorRight * 200f;

            // The filtered text is both displayed and sent; an empty message is kept unfiltered.
            mMessgae = FilterChatTable.GetFilterText(message);
            lbDialog.text = MessageManager.GetMessage(MessageID.eShop_Send_Gift_And_Letter);
            lbTo.text = MessageManager.GetMessage(MessageID.eShop_Letter_To, user_name);
            lbLetter.text = mMessgae;
        }
    }


    public void OnClick_OK()
    {
        // The count read here goes into the request and is also the base for the local decrement
        // after success.
        int count = MonoSingleton<UserInfo>.Instance.GiftCountList[mShopIndex];
        var reqData = new SendPresendPacket(count, mUID, mGno, mShopIndex, mMessgae);
        MonoSingleton<NetworkManager>.Instance.Send(reqData, (packet) =>
        {
            var recvData = new SendPresendPacket(packet);

            if (recvData.ErrorCode == 0)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eShop_Send_Gift_Success, 2f);

                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.LetterConfirmUI, true);
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AttachLetterUI, true);

                // For example, a count of 3 becomes 2 and is stored. A count of 1 becomes 0, so
                // the entry is removed and UserSelectUI also closes, since no gifts of that kind
                // remain.
                --count;
                if (count > 0)
                {
                    MonoSingleton<UserInfo>.Instance.GiftCountList[mShopIndex] = count;
                }
                else
                {
                    MonoSingleton<UserInfo>.Instance.GiftCountList.Remove(mShopIndex);
                    MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.UserSelectUI, true);
                }

                // Runs only after a successful send; errors leave both screens open.
                if (mEndCallback != null)
                    mEndCallback();
            }
        });
    }
} // public class LetterConfirmUI : UIBase
