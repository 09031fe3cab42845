// Stand-in for NGUI's TypewriterEffect: reveals its label's text a few characters at a time (in
// real time) and runs onFinished once all of it shows. Markup symbols appear whole.
using UnityEngine;
using System.Collections.Generic;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	string mShown = "";
	int mCurrentOffset = 0;
	float mNextChar = 0f;
	bool mReset = true;
	bool mActive = false;

	public bool isActive { get { return mActive; } }

	void OnEnable ()
	{
		mReset = true;
		mActive = true;
	}

	/// <summary>
	/// Starts revealing the label's current text from its first character.
	/// </summary>
	public void ResetToBeginning ()
	{
		mReset = true;
		mActive = true;
		mNextChar = 0f;
		Update();
	}

	/// <summary>
	/// Shows the whole text now and runs onFinished.
	/// </summary>
	public void Finish ()
	{
		if (!mActive) return;
		mActive = false;

		// The game may have put new text on the label meanwhile; only the revealed part is replaced.
		if (!mReset && mLabel.text == mShown) mLabel.text = mFullText;
		mCurrentOffset = mFullText.Length;
		EventDelegate.Execute(onFinished);
	}

	void Update ()
	{
		if (!mActive) return;

		if (mReset)
		{
			mReset = false;
			mCurrentOffset = 0;
			if (mLabel == null) mLabel = GetComponent<UILabel>();
			mFullText = mLabel.text;
			mNextChar = RealTime.time;
		}

		while (mCurrentOffset < mFullText.Length && mNextChar <= RealTime.time)
		{
			int symbol = mLabel.supportEncoding ? NGUIText.ParseSymbol(mFullText, mCurrentOffset) : 0;
			if (symbol > 0)
			{
				mCurrentOffset += symbol;
				continue;
			}
			++mCurrentOffset;
			mNextChar += 1f / Mathf.Max(1, charsPerSecond);
		}

		mShown = mFullText.Substring(0, mCurrentOffset);
		mLabel.text = mShown;

		if (mCurrentOffset >= mFullText.Length) Finish();
	}
}
