/*
 * Colosseum notification popup. Opening plays a sound, sends a confirm-alarm packet whose response
 * is only parsed, and enables the touch area one second later. Closing asks MainUI, if it exists,
 * to check its colosseum forced-open entry.
 */
using System.Collections;
using UnityEngine;

public class ColosseumNotifyUI : UIBase {

	[SerializeField] private GameObject goTouch;

	public override void Open()
	{
		base.Open();

        MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_main_get_collo);

		ConfirmColosseumAlarmPacket packet  = new ConfirmColosseumAlarmPacket();
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet response) => {
			new ConfirmColosseumAlarmPacket(response);
		});

        StartCoroutine(EnableTouchArea());
	}

    public override void Close()
    {
        base.Close();

        MainUI mainUI   = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if ( mainUI != null )
        {
            mainUI.Check_ForceOpen(MainUI.ForceOpen.eColosseum);
        }
    }

    /// <summary>
    /// goTouch is only switched on here, after the one-second wait.
    /// </summary>
    private IEnumerator EnableTouchArea() {
        yield return new WaitForSeconds(1.0f);
        NGUITools.SetActive(goTouch, true);
    }
}
