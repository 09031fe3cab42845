// Stand-in for NGUI's UITexture: a widget showing a whole texture, or the uvRect part of it.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// The kind of image the texture shows (the game's ImageManager.ImageType, which this library
	/// cannot name).
	/// </summary>
	public System.Enum ImageType;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	/// <summary>
	/// Sizes the widget to the texture's pixels.
	/// </summary>
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect();
		if (mTexture == null) return;
		width = Mathf.RoundToInt(mTexture.width * mRect.width);
		height = Mathf.RoundToInt(mTexture.height * mRect.height);
	}
}
