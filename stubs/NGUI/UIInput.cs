// Stand-in for NGUI's UIInput: an edit field holding a value, shown on its label (or the default
// text while empty).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	public Color activeTextColor = Color.white;

	[SerializeField] protected string mValue = "";
	[SerializeField] protected string mDefaultText = "";
	[SerializeField] protected Color mDefaultColor = new Color(1f, 1f, 1f, 0.5f);

	static UIInput mSelection;

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>
	/// Shown while the value is empty.
	/// </summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value;
			UpdateLabel();
		}
	}

	/// <summary>
	/// Colour of the default text.
	/// </summary>
	public Color defaultColor
	{
		get { return mDefaultColor; }
		set
		{
			mDefaultColor = value;
			UpdateLabel();
		}
	}

	/// <summary>
	/// Whether this input has the keyboard focus.
	/// </summary>
	public bool isSelected
	{
		get { return mSelection == this; }
		set
		{
			if (value) mSelection = this;
			else if (mSelection == this) mSelection = null;
		}
	}

	/// <summary>
	/// The device keyboard hands over its text: it becomes the value.
	/// </summary>
	public void submitByKeyboard (string s) { value = s; }

	void UpdateLabel ()
	{
		if (label == null) return;
		bool empty = string.IsNullOrEmpty(mValue);
		label.text = empty ? mDefaultText : mValue;
		label.color = empty ? mDefaultColor : activeTextColor;
	}
}
