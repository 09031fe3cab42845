using UnityEngine;

/// <summary>
/// The day's attendance, opened by MainUI's login chain on the day's first sign-in; its reward is
/// sent to the mailbox (GiftEvent.Attend). Closing it lets MainUI go on with the chain.
/// </summary>
public class AttendUI : UIBase
{
    [SerializeField]
    private UILabel lbTitle;

    public override void Open()
    {
        base.Open();

        lbTitle.text = MessageManager.GetMessage(MessageID.eAttend_Title);
    }

    public override void Event_ESC()
    {
        base.Event_ESC();

        MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if (mainUI != null)
        {
            mainUI.Check_ForceOpen(MainUI.ForceOpen.eDailyReward, PackageType.eNone);
        }
    }
}
