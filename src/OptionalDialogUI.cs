/*
 * A two-button choice dialog. SetUI fills the note and button labels from message ids, and
 * SetCallback stores one action per button plus an optional Escape action. Each button runs its
 * action, if set, and then closes the dialog.
 */
using UnityEngine;


public class OptionalDialogUI : UIBase
{
    [SerializeField]
    private UILabel lbNote;
    [SerializeField]
    private UILabel lbBtnL;
    [SerializeField]
    private UILabel lbBtnR;

    private System.Action mClick_L;
    private System.Action mClick_R;
    private System.Action mClick_X;
    
    /// <summary>
    /// 선택 ui 셋팅
    /// </summary>
    public void SetUI(MessageID note, MessageID btn_L, MessageID btn_R)
    {
        lbNote.text = MessageManager.GetMessage(note);
        lbBtnL.text = MessageManager.GetMessage(btn_L);
        lbBtnR.text = MessageManager.GetMessage(btn_R);
    }

    /// <summary>
    /// 선택 ui 셋팅 (두줄구조)
    /// </summary>
    public void SetUI(MessageID note1, MessageID note2, MessageID btn_L, MessageID btn_R)
    {
        // The two messages are joined with no separator, so any line break has to come from the
        // message text.
        lbNote.text = MessageManager.GetMessage(note1) + MessageManager.GetMessage(note2);
        lbBtnL.text = MessageManager.GetMessage(btn_L);
        lbBtnR.text = MessageManager.GetMessage(btn_R);
    }

    /// <summary>
    /// 버튼에 대한 콜백 구성
    /// </summary>
    public void SetCallback(System.Action click_L, System.Action click_R, System.Action click_X = null)
    {
        mClick_L = click_L;
        mClick_R = click_R;
        // The third action is optional and is run only on Escape.
        mClick_X = click_X;
    }

    public void Click_L()
    {
        // The action runs before the dialog closes; a null action just closes it.
        if (mClick_L != null) mClick_L();
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.OptionalDialogUI, IsCloseDestroy);
    }

    public void Click_R()
    {
        if (mClick_R != null) mClick_R();
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.OptionalDialogUI, IsCloseDestroy);
    }

    public override void Event_ESC()
    {
        if (mClick_X != null) mClick_X();
        base.Event_ESC();
    }
}
