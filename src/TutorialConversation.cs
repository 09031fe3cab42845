/*
 * Slides a speech box between y -400 (hidden) and -180 (shown) and hands text to a TypeEffect to
 * type out. IntoTheScreen first clears the old text. When the box arrives, it calls
 * EndIntoScreenSpeechSet on the receiver. StartSpeechText sets the speaker name and text, starts
 * typing and gives the receiver to the TypeEffect. OutTheScreen returns at once if the box is
 * already at the hidden height.
 */
using UnityEngine;


public class TutorialConversation : MonoBehaviour
{
	#region UI
	public TypeEffect typeEffect;
	public UILabel nameText;
	#endregion
	
	private float fHideYPos = -400;
	private float fShowYPos = -180f;
	private float fDepth = -2f;
	
	private float fDuration = 0.2f;
	
	public string GetSetCharacterName 
	{
		get{ return nameText.text; }
		set{ nameText.text = value; }
	}
	
	public void Initialize()
	{
		// The z value stays at -2 in every position this class sets.
		gameObject.transform.localPosition = new Vector3(0, fHideYPos, fDepth);
	}
	
	public void EndTyping()
	{
		typeEffect.EndTypeWrite();
	}
	
	public void IntoTheScreen(GameObject receiver)
	{
		if(!gameObject.activeSelf)
			NGUITools.SetActive(gameObject, true);
		
		// reset speech text
		typeEffect.gameObject.GetComponent<UILabel>().text = string.Empty;
		
		// The 0.5 passed to Begin is overridden by the 0.2-second duration, so the box arrives 0.4
		// seconds after the call.
		TweenPosition temp = TweenPosition.Begin(gameObject, 0.5f, Vector3.zero);
		temp.from = new Vector3(0, fHideYPos, fDepth);
		temp.to = new Vector3(0f , fShowYPos, fDepth);
		temp.delay = fDuration;
		temp.duration = fDuration;
		
		temp.eventReceiver = receiver;
		temp.callWhenFinished = "EndIntoScreenSpeechSet";
	}
	
	public void OutTheScreen()
	{
		if(gameObject.transform.localPosition.y == fHideYPos)
			return;
		
		TweenPosition temp = TweenPosition.Begin(gameObject, 0.5f, Vector3.zero);
		temp.from = new Vector3(0f , fShowYPos, fDepth);
		temp.to = new Vector3(0, fHideYPos, fDepth);
		temp.delay = fDuration;
		temp.duration = fDuration;
	}
	
	public void StartSpeechText(string sName, string sText, GameObject receiver)
	{
		nameText.text = sName;
		
		if(typeEffect.gameObject.activeSelf == false)
			NGUITools.SetActive(typeEffect.gameObject, true);
		
		// StartSpeechText
		typeEffect.gameObject.GetComponent<UILabel>().text = sText;
		typeEffect.StartType(null);
		typeEffect.SetTargetObject(receiver);
	}
}
