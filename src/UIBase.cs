/*
 * Base class for every panel that UIManager drives. UIManager calls Create once when it
 * instantiates or adopts the panel. Open and Close then switch both the GameObject and the IsOpen
 * flag, and popups play a sound on each. Event_ESC is what the manager calls on the topmost panel
 * when Escape is pressed. CallUI records the panel that opened this one.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    public bool IsOpen 
    {
        get { return _isOpen; }
    }

    public bool IsCreate
    {
        get { return _isCreate; }
    }

    [System.NonSerialized] public UI_ID ID = 0;
    [System.NonSerialized] public int Depth = 0;

    [HideInInspector] public UI_ID CallUI = UI_ID.None;

    public bool IsCloseDestroy = false;
    public bool IsPopUp = false;
    public bool IsRecvEscEvent = true;

	protected bool _isOpen = false;
	protected bool _isCreate = false;

	public virtual void Create()
	{
		_isCreate = true;
		// Depth is copied once from the UIPanel here. UIManager sorts its Escape stack by this
		// copy, so a later change to the panel's depth does not affect Escape order.
		Depth = GetComponent<UIPanel>().depth;

        if (MonoSingleton<UIManager>.Instance.IsInvert == true)
        {
            UIInvert.Invert(gameObject);
        }
    }
	
	public virtual void Destroy()
	{
        _isCreate = false;
    }

	public virtual void Open()
	{
        if (IsPopUp == true)
        {
            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_touch_popup_open);
        }
		_isOpen = true;
		NGUITools.SetActive(gameObject, true);
    }

	public virtual void Return()
	{
    }

	public virtual void Close()
	{
        if (IsPopUp == true)
        {
            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_touch_popup_close);
        }
		_isOpen = false;
		NGUITools.SetActive(gameObject, false);
	}

    public virtual void Event_ESC()
    {
        MonoSingleton<UIManager>.Instance.CloseUI(ID, IsCloseDestroy);

        if (CallUI != UI_ID.None)
        {
            MonoSingleton<UIManager>.Instance.ReturnUI(CallUI);
        }
    }
}
