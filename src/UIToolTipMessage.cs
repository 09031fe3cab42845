using UnityEngine;

/// <summary>
/// Sends functionName (with this transform) to target when the object is pressed or clicked, as
/// trigger says; a pressed tooltip is hidden again on release.
/// </summary>
public class UIToolTipMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnPressed,
		OnClick,
	}

	public GameObject target;
	public string functionName = "ShowTooltip";
	public Trigger trigger = Trigger.OnPressed;

	void OnPress(bool isPressed)
	{
		if (trigger != Trigger.OnPressed) return;

		if (isPressed) Send();
		else UITooltip.Hide();
	}

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void Send()
	{
		GameObject go = (target != null) ? target : gameObject;
		go.SendMessage(functionName, transform, SendMessageOptions.DontRequireReceiver);
	}
}
