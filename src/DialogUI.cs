/*
 * A modal dialog with one or two buttons. After the UI opens, callers pass a DialogData to
 * ShowDialog. OK or Cancel closes the UI through UIManager and then gives true or false to the
 * stored callback. ESC acts as Cancel on two-button dialogs and as OK otherwise.
 */
using UnityEngine;
using System;

public class DialogData
{
    public bool     isTwoBtn    { get; set; }
    public string   note        { get; set; }
    public Action<bool> callback    { get; set; }
}

public class DialogUI : UIBase
{
    [SerializeField] private GameObject     goOneBtn;
    [SerializeField] private GameObject     goTwoBtn;
    [SerializeField] private UILabel        lbMessage;

    private DialogData  _currData   = null;

    /// <summary>
    /// Both buttons and the message are blanked on open, so nothing from an earlier dialog shows
    /// before ShowDialog runs.
    /// </summary>
    public override void Open()
    {
        NGUITools.SetActive(goOneBtn, false);
        NGUITools.SetActive(goTwoBtn, false);

        lbMessage.text  = string.Empty;

        base.Open();
    }

    public void ShowDialog(DialogData data)
    {
        _currData   = data;

        NGUITools.SetActive(goTwoBtn, data.isTwoBtn);
        NGUITools.SetActive(goOneBtn, !data.isTwoBtn);

        // "[-]" is NGUI's end-of-color tag. Text that contains it gets a white base color, and all
        // other text gets the default color.
        if ( data.note.Contains("[-]") )
            lbMessage.color = Color.white;
        else
            lbMessage.color = UtilityColor.DefaultColor;

        lbMessage.text  = data.note;
    }

    public override void Event_ESC()
    {
        if ( _currData.isTwoBtn == true )
            Click_Cancel();
        else
            Click_OK();
    }

    public void Click_OK()
    {
        // The close request comes before the callback runs, and a missing DialogData or callback
        // only skips the notification.
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DialogUI);

        if ( _currData == null )
            return;

        if ( _currData.callback == null )
            return;

        _currData.callback(true);
    }

    public void Click_Cancel()
    {
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DialogUI);

        if ( _currData == null )
            return;

        if ( _currData.callback == null )
            return;

        _currData.callback(false);
    }
}
