/*
 * A sell confirmation showing a message and a price. Set stores the callback and whether OK should
 * close the dialog. OK reports true and Cancel or Escape reports false.
 */
using UnityEngine;

public class SellUI : UIBase
{
    [SerializeField]
    private UILabel lbMessage;
    [SerializeField]
    private UILabel lbPrice;

    System.Action<bool> select_callback;      // (확인) (취소) 체크   

    bool mIsClose = true;
    
    public override void Open()
    {
        base.Open();

        // Cleared on every open so text from an earlier use is not shown before Set runs.
        lbMessage.text =string.Empty;
        lbPrice.text = string.Empty;
    }

    /// <summary>
    /// 컬러 자동 변경됨
    /// [-]이 있으면 임의컬러
    /// 없으면 기본컬러
    /// </summary>
    /// <param name="text"></param>
    /// <param name="price"></param>
    /// <param name="callback"></param>
    public void Set(string text, int price, System.Action<bool> callback, bool isClose = true)
    {
        select_callback = callback;

        // A message containing "[-]" carries its own colour markup, so the label uses white as its
        // base; otherwise the default colour applies.
        if (text.Contains("[-]"))
        {
            lbMessage.color = Color.white;
        }
        else
        {
            lbMessage.color = UtilityColor.DefaultColor;
        }
        lbMessage.text = text;
        lbPrice.text = Utility.InsertComma(price);

        // With isClose false, OK runs the callback but leaves the dialog open; Cancel always
        // closes it.
        mIsClose = isClose;
    }

    public override void Event_ESC()
    {
        // Escape counts as cancel, so the callback receives false.
        Click_Cancel();
    }

    public void Click_OK()
    {
        if (mIsClose)
        {
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.SellUI, true);
        }

        if (select_callback != null)
        {
            select_callback(true);
        }
    }

    public void Click_Cancel()
    {
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.SellUI, true);

        if (select_callback != null)
        {
            select_callback(false);
        }
    }
}
