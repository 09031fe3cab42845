// Stand-in for NGUI's UILabel: a widget showing text. No font is drawn; the text is laid out with
// a plain measure (NGUIText) so printedSize, processedText and the resizing overflow modes hold.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] bool mEncoding = true;

	/// <summary>
	/// The text table id of the label's preset text.
	/// </summary>
	public int messageID;

	// Laid out again on the first read after a change (a copy starts unprocessed).
	bool mChanged = true;
	string mProcessedText = "";
	Vector2 mPrintedSize = Vector2.zero;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			ProcessText();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			ProcessText();
		}
	}

	/// <summary>
	/// Whether [..] colour and style symbols in the text are markup rather than printed.
	/// </summary>
	public bool supportEncoding
	{
		get { return mEncoding; }
		set
		{
			mEncoding = value;
			ProcessText();
		}
	}

	/// <summary>
	/// The text as printed: wrapped to the label's width.
	/// </summary>
	public string processedText
	{
		get
		{
			if (mChanged) ProcessText();
			return mProcessedText;
		}
	}

	public Vector2 printedSize
	{
		get
		{
			if (mChanged) ProcessText();
			return mPrintedSize;
		}
	}

	public override void MarkAsChanged () { ProcessText(); }

	/// <summary>
	/// Lays the text out; ResizeFreely fits the widget to it, ResizeHeight fits the height.
	/// </summary>
	void ProcessText ()
	{
		mChanged = false;
		float maxWidth = mOverflow == Overflow.ResizeFreely ? 0f : mWidth;
		mProcessedText = NGUIText.WrapText(mText, mFontSize, maxWidth, mEncoding, out mPrintedSize);

		if (mOverflow == Overflow.ResizeFreely)
		{
			mWidth = Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.x));
			mHeight = Mathf.Max(mFontSize, Mathf.CeilToInt(mPrintedSize.y));
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			mHeight = Mathf.Max(mFontSize, Mathf.CeilToInt(mPrintedSize.y));
		}
	}
}
