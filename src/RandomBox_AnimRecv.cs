/*
 * Forwards BoxOpen to the RandomBoxOpenUI when it exists, and does nothing otherwise.
 */
using UnityEngine;

public class RandomBox_AnimRecv : MonoBehaviour
{
	private void BoxOpen()
	{
		RandomBoxOpenUI openUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.RandomBoxOpenUI, false) as RandomBoxOpenUI;
		if (openUI != null)
		{
			openUI.BoxOpen();
		}
	}
}
