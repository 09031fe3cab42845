/*
 * Moves, fades and scales a character portrait with NGUI tweens between fixed spots. It hides at x
 * -600 or 600, shows at x -275 or 275, centres at x 0, and always sits at y -240; every tween
 * lasts 0.2 seconds. bIsMove guards the enter calls so a repeated call does not restart the same
 * tween. The Initialize calls and the Out calls that take a receiver clear it. Those Out calls
 * also invoke EndCharacterOut on the receiver when the slide ends.
 */
using UnityEngine;


public class CharacterControl : MonoBehaviour
{
	public UITexture characterTexture;
	
	bool bIsMove;
	bool bIsImage;
	
	float fLeftHideXpos = -600f;
	float fRightHideXpos = 600f;
	private float fLeftShowXpos = -275f;
	private float fRightShowXpos = 275f;
	private float fFixYpos = -240;
	
	float fDuration = 0.2f;
	
	public bool IsMove {get { return bIsMove; }}
	public bool IsImage {get { return bIsImage; }}
	
	public void SetImageIndex(int iCardIndex)
	{
		CardInfo cardInfo = CardTable.GetCardInfo(iCardIndex);
		
		ImageManager.LoadImage(characterTexture, ImageManager.ImageType.Hero, cardInfo.image_name);
		// IsImage stays true once any image has been set; nothing here resets it.
		bIsImage = true;
	}
	
	public void InitializeLeft()
	{
		if(!gameObject.activeSelf)
			NGUITools.SetActive(gameObject, true);
		
		gameObject.transform.localPosition = new Vector3(fLeftHideXpos, fFixYpos);
		
		bIsMove = false;
	}
	
	public void InitializeRight()
	{
		if(!gameObject.activeSelf)
			NGUITools.SetActive(gameObject, true);
		
		gameObject.transform.localPosition = new Vector3(fRightHideXpos, fFixYpos);
		
		bIsMove = false;
	}
	
	public void InitializeCenter()
	{
		if(!gameObject.activeSelf)
			NGUITools.SetActive(gameObject, true);
		
		// The centre slot is positioned while active, then deactivated, so IntoTheCenterCharacter
		// can later fade it in at that spot.
		gameObject.transform.localPosition = new Vector3(0f, fFixYpos);
		
		NGUITools.SetActive(gameObject, false);
		
		bIsMove = false;
	}
	
	public void IntoTheCenterCharacter()
	{
		// Reactivating a hidden object also clears bIsMove, so the fade below runs again.
		if(!gameObject.activeSelf)
		{
			bIsMove = false;
			NGUITools.SetActive(gameObject, true);
		}
		
		if(bIsMove == false)
		{
			TweenAlpha temp = TweenAlpha.Begin(characterTexture.gameObject, fDuration, 1f);
			temp.from = 0.0f;
			temp.to = 1.0f;
			bIsMove = true;
		}
	}
	
	public void OutTheCenterCharacter()
	{
		TweenAlpha temp = TweenAlpha.Begin(characterTexture.gameObject, fDuration, 0f);
		temp.from = 1.0f;
		temp.to = 0f;
	}
	
	public void RightToCenter()
	{
		// The target passed to Begin is replaced by the from and to set next.
		TweenPosition temp = TweenPosition.Begin(gameObject, fDuration, Vector3.zero);
		temp.to = new Vector3(0f, fFixYpos);
		temp.from = new Vector3(fRightShowXpos, fFixYpos);
		temp.duration = fDuration;
	}
	
	public void CenterToRight()
	{
		TweenPosition temp = TweenPosition.Begin(gameObject, fDuration, Vector3.zero);
		temp.from = new Vector3(0f, fFixYpos);
		temp.to = new Vector3(fRightShowXpos, fFixYpos);
		temp.duration = fDuration;
	}
	
	public void IntoTheLeftCharacter()
	{
		if(!gameObject.activeSelf)
			NGUITools.SetActive(gameObject, true);
		
		if(bIsMove == false)
		{
			// With the 0.2-second delay plus the 0.2-second duration, the slide ends 0.4 seconds
			// after the call.
			TweenPosition temp = TweenPosition.Begin(gameObject, fDuration, Vector3.zero);
			temp.from = new Vector3(fLeftHideXpos, fFixYpos, 0.0f);
			temp.to = new Vector3(fLeftShowXpos, fFixYpos, 0.0f);
			temp.delay = fDuration;
			temp.duration = fDuration;
			
			bIsMove = true;
		}
	}
	
	public void IntoTheRightCharacter() // right
	{
		if(!gameObject.activeSelf)
			NGUITools.SetActive(gameObject, true);
		
		if(bIsMove == false)
		{
			TweenPosition temp = TweenPosition.Begin(gameObject, fDuration, Vector3.zero);
			temp.from = new Vector3(fRightHideXpos, fFixYpos, 0.0f);
			temp.to = new Vector3(fRightShowXpos, fFixYpos, 0.0f);
			temp.delay = fDuration;
			temp.duration = fDuration;
			
			bIsMove = true;
		}
	}
	
	/// <summary>
	/// Uses an exact float comparison, so it is true only when Initialize or a finished slide left
	/// x at exactly 600.
	/// </summary>
	public bool IsHideRight()
	{
		if(gameObject.transform.localPosition.x != fRightHideXpos)
			return false;
		
		return true;
	}
	
	public bool IsHideLeft()
	{
		if(gameObject.transform.localPosition.x != fLeftHideXpos)
			return false;
		
		return true;
	}
	
	public void OutTheRightCharacter(GameObject receiver) // right 
	{
		TweenPosition temp = TweenPosition.Begin(gameObject, fDuration, Vector3.zero);
		temp.from = new Vector3(fRightShowXpos, fFixYpos, 0.0f);
		temp.to = new Vector3(fRightHideXpos, fFixYpos, 0.0f);
		temp.delay = fDuration;
		temp.duration = fDuration;
		
		// bIsMove is cleared right away, before the slide ends, so an enter call made during the
		// slide-out starts a new tween at once.
		bIsMove = false;
		
		temp.eventReceiver = receiver;
		temp.callWhenFinished = "EndCharacterOut";
	}
	
	public void OutTheLeftCharacter(GameObject receiver)
	{
		TweenPosition temp = TweenPosition.Begin(gameObject, fDuration, Vector3.zero);
		temp.from = new Vector3(fLeftShowXpos, fFixYpos);
		temp.to = new Vector3(fLeftHideXpos, fFixYpos);
		temp.delay = fDuration;
		temp.duration = fDuration;
		
		bIsMove = false;
		
		temp.eventReceiver = receiver;
		temp.callWhenFinished = "EndCharacterOut";
	}
	
	/// <summary>
	/// Same slide as OutTheLeftCharacter, but with no callback and with bIsMove left unchanged.
	/// </summary>
	public void OutTheLeftCharacter_Normal()
	{
		TweenPosition temp = TweenPosition.Begin(gameObject, fDuration, Vector3.zero);
		temp.from = new Vector3(fLeftShowXpos, fFixYpos);
		temp.to = new Vector3(fLeftHideXpos, fFixYpos);
		temp.delay = fDuration;
		temp.duration = fDuration;
	}
	
	// card color
	public void SmallSize()
	{
		// Shrinks the portrait to 95% and darkens it to half grey; OriginSize undoes both.
		TweenScale temp = TweenScale.Begin(gameObject, fDuration, Vector3.one);
		temp.from = new Vector3(1, 1, 1);
		temp.to = new Vector3(0.95f, 0.95f, 1);
		characterTexture.color = new Color(0.5f, 0.5f, 0.5f);
	}
	
	public void OriginSize()
	{
		// When the scale is already 1, nothing happens, and the colour is not reset either.
		if(gameObject.transform.localScale != Vector3.one)
		{
			TweenScale temp = TweenScale.Begin(gameObject, fDuration, Vector3.one);
			temp.from = new Vector3(0.95f, 0.95f, 1);
			temp.to = new Vector3(1, 1, 1);
			characterTexture.color = Color.white;
		}
	}
}
