/*
 * Auto-play overlay. Create snapshots card levels in AutoPlayManager for later comparison, and
 * Destroy tears the manager down with the window. SetUI picks the battle or the simple chat layout
 * depending on whether BattleUI is open, and shows the remaining runs.
 */
using UnityEngine;

public class AutoPlayUI : UIBase
{
	[SerializeField]
	private GameObject goBattleChat = null;
	[SerializeField]
	private GameObject goBattleCahtBG = null;

	[SerializeField]
	private GameObject goSimpleChat = null;
	[SerializeField]
	private GameObject goSimpleChatBG = null;

	[SerializeField]
	private UILabel lbAutoCount = null;

	public override void Create()
	{
		base.Create ();

		MonoSingleton<AutoPlayManager>.Instance.SaveCardLevel();
	}

	public override void Destroy()
	{
		base.Destroy ();

		MonoSingleton<AutoPlayManager>.Instance.Destroy();
	}

	/// <summary>
	/// Left empty so that ESC does not close the overlay.
	/// </summary>
	public override void Event_ESC()
	{
	}

	public void SetUI()
	{
		if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.BattleUI) == true)
		{
			NGUITools.SetActive(goBattleChat, true);
			// The battle chat background stays hidden here and is shown only through
			// SetBattleChatBG.
			NGUITools.SetActive(goBattleCahtBG, false);

			NGUITools.SetActive(goSimpleChat, false);
			NGUITools.SetActive(goSimpleChatBG, false);
		}
		else
		{
			NGUITools.SetActive(goBattleChat, false);
			NGUITools.SetActive(goBattleCahtBG, false);

			NGUITools.SetActive(goSimpleChat, true);
			NGUITools.SetActive(goSimpleChatBG, true);
		}

		// Remaining runs are MaxAutoCount minus TempValue.AutoPlayCount, so a maximum of 10 with 3
		// used shows "7/10".
		lbAutoCount.text = string.Format("{0}/{1}", MonoSingleton<AutoPlayManager>.Instance.MaxAutoCount - TempValue.AutoPlayCount, MonoSingleton<AutoPlayManager>.Instance.MaxAutoCount);
	}

	public void SetBattleChatBG(bool isShow)
	{
		NGUITools.SetActive(goBattleCahtBG, isShow);
	}
	
	public void Click_AutoState()
	{
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AutoPlayStateUI, UI_ID.None);
	}

	public void Click_Chat()
	{
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ChatUI, UI_ID.None);
	}
}
