/*
 * Runs the tutorial overlay one TutorialInfo step at a time. StartTutorial resets the overlay,
 * marks the tutorial as playing, and then either closes the screen for an EndTutorial step or runs
 * SettingTutorialInfo; StepProcess feeds in later steps. Each action type switches the background,
 * focus, touch area, dialogue letterbox and portraits. Focus and Popup ask TutorialManager for the
 * next step on their own, while Next does so for other steps. isShowLetter and textureName carry
 * state between steps, so fades and portrait loads happen only on change.
 */
using UnityEngine;
using System;
using System.Collections;

public class TutorialUI : UIBase
{
	[SerializeField] [Header("배경")] GameObject goBlackBG;
	[SerializeField] [Header("시네마틱")] UIWidget widgetBase;
	/// <summary>
	/// Whether widgetBase was last faded in. ShowTopBottom compares against it to skip repeated
	/// fades.
	/// </summary>
	bool isShowLetter = false;

	[SerializeField] [Header("영웅 텍스트")] SwitchAnimation[] animSpeach;
	[SerializeField] UITexture[] texPotrait;
	[Header("텍스트")]
	[SerializeField] UILabel lbName;
	[SerializeField] UILabel lbText;
	[SerializeField] [Header("텍스트")] TypewriterEffect scTypeWriter;

	[SerializeField] [Header("터치 영역 전용 오브젝트")] GameObject goTouch;
	[SerializeField] GameObject goClickShield;
	[SerializeField] GameObject goFocus;
	[SerializeField] UIWidget widgetTouch;
	[SerializeField] UISprite spTouch;
	[SerializeField] GameObject goTouchNext;
	[SerializeField] TutoPopupUI scPopup;

	TutorialInfo mTutorialInfo;
	/// <summary>
	/// Speaker names currently loaded in slot 0 (left) and slot 1 (right). ShowCharacter reloads a
	/// portrait only when its name differs.
	/// </summary>
	string[] textureName = new string[2] {null, null};

	/// <summary>
	/// The empty override makes the escape event do nothing on this screen.
	/// </summary>
	public override void Event_ESC ()
	{

	}

	public void StartTutorial(TutorialInfo currInfo)
	{
		Initialize();

		MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying = true;

		mTutorialInfo = currInfo;

		// An EndTutorial step closes the screen at once instead of running SettingTutorialInfo.
		if(mTutorialInfo.actionType == TutorialActionType.EndTutorial)
		{
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI, false);
		}else
		{	
			StartCoroutine(SettingTutorialInfo());
		}
	}

	void Initialize()
	{
		NGUITools.SetActive(goBlackBG, false);
		NGUITools.SetActive(goFocus, false);
		
		NGUITools.SetActive(goTouch, false);
		NGUITools.SetActive(goTouchNext, false);
	}

	public void StepProcess(TutorialInfo tInfo)
	{
		mTutorialInfo = tInfo;
		StartCoroutine(SettingTutorialInfo());
	}

	IEnumerator SettingTutorialInfo ()
	{	
		// Every step clears the waiting flag, hides the next prompt and raises the click shield;
		// only ShowTouchEvent lowers the shield again. Helper coroutines are started, not yielded,
		// so they run side by side.
		MonoSingleton<TutorialManager>.Instance.IsTutorialWaiting = false;

		NGUITools.SetActive(goTouchNext, false);
		NGUITools.SetActive(goClickShield, true);

		switch(mTutorialInfo.actionType)
		{
		case TutorialActionType.Talk:
			NGUITools.SetActive(goBlackBG, true);
			NGUITools.SetActive(goFocus, false);			
			
			NGUITools.SetActive(goTouch, false);
			
			StartCoroutine(ShowTopBottom(true));
			StartCoroutine(ShowCharacter(true));

			yield return new WaitForSeconds(0.3f);
			break;

		case TutorialActionType.Touch:
			NGUITools.SetActive(goBlackBG, false);
			NGUITools.SetActive(goFocus, false);
			
			StartCoroutine(ShowCharacter(false));
			StartCoroutine(ShowTopBottom(false));

			ShowTouchEvent();
			break;

		case TutorialActionType.Waiting:
			NGUITools.SetActive(goBlackBG, false);
			NGUITools.SetActive(goTouch, false);
			NGUITools.SetActive(goFocus, false);

			StartCoroutine(ShowCharacter(false));	
			StartCoroutine(ShowTopBottom(false, true));

			// Waiting sets the manager flag and does not advance. For GiftHero it also opens
			// ShopGachaUI with the manager's gift hero index.
			MonoSingleton<TutorialManager>.Instance.IsTutorialWaiting = true;

			if(mTutorialInfo.tutorialType == TutorialType.GiftHero)
			{
				ShopGachaUI shopGacha = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopGachaUI, UI_ID.None) as ShopGachaUI;
				if(shopGacha != null) shopGacha.SetTutorialUI(MonoSingleton<TutorialManager>.Instance.GiftHeroIndex);
			}
			break;

		case TutorialActionType.Focus:
			NGUITools.SetActive(goBlackBG, false);
			NGUITools.SetActive(goTouch, false);

			StartCoroutine(ShowCharacter(false));
			StartCoroutine(ShowTopBottom(false, true));

			StartCoroutine(FocusAction());
			break;

		case TutorialActionType.Long_Touch:
			NGUITools.SetActive(goBlackBG, false);
			NGUITools.SetActive(goFocus, false);
			
			StartCoroutine(ShowCharacter(false));
			StartCoroutine(ShowTopBottom(false, false));
			
			ShowTouchEvent();
			break;

		case TutorialActionType.Popup:
			NGUITools.SetActive(goBlackBG, false);
			NGUITools.SetActive(goTouch, false);

			StartCoroutine(ShowCharacter(false));
			StartCoroutine(ShowTopBottom(false, true));

			StartCoroutine(Popup());
			break;
		}
	}

	IEnumerator ShowTopBottom(bool isShow, bool isForce = false)
	{
		// Skips the fade when the letterbox is already in the requested state. isForce fades
		// anyway, in 0.01s instead of 0.3s. Two Talk steps in a row therefore fade in only once.
		if( (isShowLetter != isShow) || isForce)
		{
			isShowLetter = isShow;

			float fDuration = isForce? 0.01f : 0.3f;

			if(isShow)
			{
				TweenAlpha.Begin(widgetBase.gameObject, fDuration, 1).method = UITweener.Method.EaseInOut;
				
			}else
			{
				TweenAlpha.Begin(widgetBase.gameObject, fDuration, 0).method = UITweener.Method.EaseInOut;
			}

			yield return new WaitForSeconds(fDuration);
		}
	}

	IEnumerator ShowCharacter(bool isShow)
	{
		if(isShow)
		{
			bool isChange = false;
			// A Left speaker uses slot 0 and the listener uses slot 1. Right or None puts the
			// speaker in slot 1.
			int at = mTutorialInfo.speakPos == TutorialCharacterPos.Left ? 0 : 1;
			int listen = mTutorialInfo.speakPos == TutorialCharacterPos.Left ? 1 : 0;

			if(textureName[at] == null || !textureName[at].Equals(mTutorialInfo.speakerName))
			{
				// Replacing a name already shown ends that slot's speech animation and sets
				// isChange. That delays the new texture by 0.5s, and the speech pose below waits
				// the same 0.5s.
				if(!string.IsNullOrEmpty(textureName[at]))
				{
					animSpeach[at].SetBool("isSpeach", false);
					isChange = true;
				}
				
				StartCoroutine(SetHeroTex(isChange, mTutorialInfo.speakerName, at));
				textureName[at] = mTutorialInfo.speakerName;
			}

			if(textureName[listen] == null || !textureName[listen].Equals(mTutorialInfo.listenerName))
			{
				if(!string.IsNullOrEmpty(textureName[listen]))
				{
					animSpeach[listen].SetBool("isSpeach", false);
					isChange = true;
				}

				// A listener named 0 is recorded, but no portrait is loaded for it.
				if(!mTutorialInfo.listenerName.Equals(0.ToString()))
				{
					StartCoroutine(SetHeroTex(isChange, mTutorialInfo.listenerName, listen));
				}
				textureName[listen] = mTutorialInfo.listenerName;
			}


			if(isChange)	yield return new WaitForSeconds(0.5f);
			
			if(mTutorialInfo.speakPos != TutorialCharacterPos.None)	animSpeach[at].SetBool("isSpeach", true);
			if(mTutorialInfo.listenPos != TutorialCharacterPos.None)	animSpeach[listen].SetBool("isSpeach", true);

			// isRest goes on the slot opposite a Left or Right speaker. With None, both slots get
			// false.
			animSpeach[0].SetBool("isRest", mTutorialInfo.speakPos == TutorialCharacterPos.Right);
			animSpeach[1].SetBool("isRest", mTutorialInfo.speakPos == TutorialCharacterPos.Left);

			lbName.text = mTutorialInfo.GetName;
			lbText.text = mTutorialInfo.GetContent;

			NGUITools.SetActive(lbName.gameObject, true);
			scTypeWriter.ResetToBeginning();

		}else
		{
			animSpeach[0].SetBool("isSpeach", false);
			animSpeach[1].SetBool("isSpeach", false);

			yield return new WaitForSeconds(0.3f);
		}
	}

	IEnumerator SetHeroTex(bool isDealy, string imageName, int at)
	{
		if(isDealy)	yield return new WaitForSeconds(0.5f);

		ImageManager.LoadImage(texPotrait[at], ImageManager.ImageType.Hero, imageName);
	}

	void ShowTouchEvent()
	{
		if(widgetTouch != null)
		{
			float fHorisontal = 0;
			float fVertical = 0;
			
			// Pivot per axis: both offsets nonzero gives 0.5, only left (or bottom) gives 0, only
			// right (or top) gives 1, and neither gives 0. All four anchors share that relative
			// point and take the offsets as pixels, so left -50 and right 50 give a 100-wide box
			// centred on the anchor target.
			if(mTutorialInfo.fAnchorLeft != 0 && mTutorialInfo.fAnchorRight != 0)
			{
				fHorisontal = 0.5f;

			}else if(mTutorialInfo.fAnchorLeft != 0)
			{
				fHorisontal = 0f;

			}else if(mTutorialInfo.fAnchorRight != 0)
			{
				fHorisontal = 1f;
			}
			

			if(mTutorialInfo.fAnchorBottom != 0 && mTutorialInfo.fAnchorTop != 0)
			{
				fVertical = 0.5f;

			}else if(mTutorialInfo.fAnchorBottom != 0)
			{
				fVertical = 0f;

			}else if(mTutorialInfo.fAnchorTop != 0)
			{
				fVertical = 1f;
			}

			widgetTouch.leftAnchor.Set(fHorisontal, mTutorialInfo.fAnchorLeft);
			widgetTouch.rightAnchor.Set(fHorisontal, mTutorialInfo.fAnchorRight);

			widgetTouch.topAnchor.Set(fVertical, mTutorialInfo.fAnchorTop);
			widgetTouch.bottomAnchor.Set(fVertical, mTutorialInfo.fAnchorBottom);

			// Mirrors the anchors for an inverted layout after they are set.
			if(MonoSingleton<UIManager>.Instance.IsInvert)	UIInvert.InvertAnchor(widgetTouch);
		}

		NGUITools.SetActive(goTouch, true);
		NGUITools.SetActive(goBlackBG, false);
		
		// Lowering the shield lets input reach the touch area.
		NGUITools.SetActive(goClickShield, false);
	}

	IEnumerator FocusAction()
	{
		if(spTouch != null)
		{
			float fHorisontal = 0;
			float fVertical = 0;
			
			if(mTutorialInfo.fAnchorLeft != 0 && mTutorialInfo.fAnchorRight != 0)
			{
				fHorisontal = 0.5f;
				
			}else if(mTutorialInfo.fAnchorLeft != 0)
			{
				fHorisontal = 0f;
				
			}else if(mTutorialInfo.fAnchorRight != 0)
			{
				fHorisontal = 1f;
			}
			
			
			if(mTutorialInfo.fAnchorBottom != 0 && mTutorialInfo.fAnchorTop != 0)
			{
				fVertical = 0.5f;
				
			}else if(mTutorialInfo.fAnchorBottom != 0)
			{
				fVertical = 0f;
				
			}else if(mTutorialInfo.fAnchorTop != 0)
			{
				fVertical = 1f;
			}
			
			// Pivots come from the fAnchor offsets, but the distances come from the fFocus ones.
			spTouch.leftAnchor.Set(fHorisontal, mTutorialInfo.fFocusLeft);
			spTouch.rightAnchor.Set(fHorisontal, mTutorialInfo.fFocusRight);
			
			spTouch.topAnchor.Set(fVertical, mTutorialInfo.fFocusTop);
			spTouch.bottomAnchor.Set(fVertical, mTutorialInfo.fFocusBottom);

			if(MonoSingleton<UIManager>.Instance.IsInvert)	UIInvert.InvertAnchor(spTouch);
		}


		NGUITools.SetActive(goFocus, true);

		// Focus advances by itself after 2 seconds.
		yield return new WaitForSeconds(2f);

		MonoSingleton<TutorialManager>.Instance.StepProcess();
	}

	IEnumerator Popup() {
		if(spTouch != null) {
			float fHorisontal = 0;
			float fVertical = 0;
			
			if(mTutorialInfo.fAnchorLeft != 0 && mTutorialInfo.fAnchorRight != 0) {
				fHorisontal = 0.5f;
				
			} else if(mTutorialInfo.fAnchorLeft != 0) {
				fHorisontal = 0f;
				
			} else if(mTutorialInfo.fAnchorRight != 0) {
				fHorisontal = 1f;
			}
			
			
			if(mTutorialInfo.fAnchorBottom != 0 && mTutorialInfo.fAnchorTop != 0) {
				fVertical = 0.5f;
				
			} else if(mTutorialInfo.fAnchorBottom != 0) {
				fVertical = 0f;
				
			} else if(mTutorialInfo.fAnchorTop != 0) {
				fVertical = 1f;
			}

			spTouch.leftAnchor.Set(fHorisontal, mTutorialInfo.fFocusLeft);
			spTouch.rightAnchor.Set(fHorisontal, mTutorialInfo.fFocusRight);
			
			spTouch.topAnchor.Set(fVertical, mTutorialInfo.fFocusTop);
			spTouch.bottomAnchor.Set(fVertical, mTutorialInfo.fFocusBottom);

			if(MonoSingleton<UIManager>.Instance.IsInvert)	UIInvert.InvertAnchor(spTouch);
		}

		NGUITools.SetActive(goFocus, true);

		// Applies the anchors now, so the popup reads spTouch's updated size and position.
		spTouch.UpdateAnchors();

		NGUITools.SetActive(scPopup.gameObject, true);
		bool isWait = true;
		// Set runs once, then again one frame later, after NGUI has refreshed positions. The
		// callback clears isWait, and the loop polls each frame until the popup is clicked, then
		// advances the tutorial.
		scPopup.Set(GetComponent<UIPanel>(), spTouch, ()=>isWait = false, "메세지");
		yield return null;
		scPopup.Set(GetComponent<UIPanel>(), spTouch, ()=>isWait = false, "메세지");
		while(isWait) {
			yield return null;
		}
		NGUITools.SetActive(scPopup.gameObject, false);

		MonoSingleton<TutorialManager>.Instance.StepProcess();
	}


	public void EndTypeWriter()
	{
		// goTouchNext is hidden again at the start of every step.
		NGUITools.SetActive(goTouchNext, true);
	}

	public void Next()
	{
		// Resets the overlay objects and hides the name label before asking for the next step.
		Initialize();

		NGUITools.SetActive(lbName.gameObject, false);

		MonoSingleton<TutorialManager>.Instance.StepProcess();
	}
}
