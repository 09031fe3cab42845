/*
 * Controls the sliding side menu and its gift badges. Update_UI resets the menu to closed and
 * shows the badges when any gift, friend-point gift or gift-box flag is present. Click_SideMenu
 * slides the panel and flips the arrow. It hides the side badge while the menu is open and
 * restores it from _isNew after the close tween.
 */
using UnityEngine;

public class Main_SideMenu : MonoBehaviour 
{
	#region SerializeField
	
	[SerializeField] GameObject goBaseUI;
	[SerializeField] GameObject goBuffUI;	
	[SerializeField] UISprite spSideArrow;
	[SerializeField] GameObject goNewBase;
	[SerializeField] GameObject goNewGift;

	#endregion

	private bool _isSideOpen = false;
	/// <summary>
	/// Remembers whether gifts are waiting, so the badge can come back when the menu closes.
	/// </summary>
	private bool _isNew = false;

	public void Update_UI()
	{
		_isSideOpen = false;
		_isNew = false;

		spSideArrow.flip = UIInvert.Horizontally;
		NGUITools.SetActive(goNewBase, false);
		NGUITools.SetActive(goNewGift, false);

		goBaseUI.transform.localPosition = Vector3.zero;
		goBuffUI.transform.localPosition = Vector3.zero;
		
		if (MonoSingleton<UserInfo>.Instance.GiftList.Count > 0 || MonoSingleton<UserInfo>.Instance.GiftFPList.Count > 0 || MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox)
		{
			NGUITools.SetActive(goNewBase, true);
			NGUITools.SetActive(goNewGift, true);
			_isNew = true;
		}
	}

	public void Hide_New()
	{
		_isNew = false;
		NGUITools.SetActive(goNewBase, false);
		NGUITools.SetActive(goNewGift, false);
	}

	public void Click_SideMenu()
	{
		if(_isSideOpen)
		{
			//사이드 메뉴 닫기
			TweenPosition.Begin(goBaseUI, 0.2f, Vector3.zero).method = UITweener.Method.EaseInOut;
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_touch_sidepopup_close);
		}
		else
		{
			//사이드 메뉴 오픈
			TweenPosition.Begin(goBaseUI, 0.2f, UIInvert.VectorRight * 65f).method = UITweener.Method.EaseInOut;
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_touch_sidepopup_open);
		}
		
		_isSideOpen = !_isSideOpen;
		spSideArrow.flip = (_isSideOpen) ? UIInvert.Nothing : UIInvert.Horizontally;
		
		if(_isSideOpen)
		{
			NGUITools.SetActive(goNewBase, false);
		}
		else
		{
			// The delay matches the 0.2 second close tween, so the badge reappears once the panel
			// is back. It reads _isNew at that moment, so a Hide_New call in between keeps it
			// hidden.
			Invoke("Close_SideNew", 0.2f);
		}
	}

	private void Close_SideNew()
	{
		NGUITools.SetActive(goNewBase, _isNew);
	}

	public void Click_MailBox()
	{
		GetGiftBoxPacket packet = new GetGiftBoxPacket();
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) => {
			// The gift-box flag is cleared as soon as any reply arrives, before the error code is
			// checked.
			MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox = false;
			var rp = new GetGiftBoxPacket(result);
			if(rp.ErrorCode == 0)
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.MailBoxUI, UI_ID.None);
		});
	}

	public void Click_Notice()
	{
		string url = MessageManager.GetMessage(MessageID.eCafe_URL);
		MonoSingleton<WebViewManager>.Instance.OpenWebView(WebViewManager.WebViewType.eNotice, 0, url);
	}

	public void Click_Material()
	{
		StuffUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.StuffUI, UI_ID.None) as StuffUI;
		ui.Set_UI(StuffUI.UI_TYPE.NORMAL);
	}
}
