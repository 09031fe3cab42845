// Stand-in for NGUI's UIButton: a touch (the OnClick message) runs its onClick delegates while
// the button is enabled; normalSprite names the sprite it shows.
using UnityEngine;
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// For a long press; no long press reaches the stand-in, so these are only held.
	/// </summary>
	public List<EventDelegate> onLongClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;

	/// <summary>
	/// A disabled button ignores touches.
	/// </summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; }
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (!mInitDone) OnInit();
			UISprite sp = mWidget as UISprite;
			if (sp != null) sp.spriteName = value;
		}
	}

	protected virtual void OnClick ()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
