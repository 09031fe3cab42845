using UnityEngine;

/// <summary>
/// Tab button: SetTab gives it its number and click callback, IsOn shows the on or off look, and
/// onValidate may refuse a click before the callback runs.
/// </summary>
public class UITab : MonoBehaviour
{
	[SerializeField] GameObject goOn = null;
	[SerializeField] GameObject goOff = null;

	public System.Func<int, bool> onValidate;

	int mNum;
	bool mIsOn;
	System.Action<int> mCallback;

	public void SetTab(int num, int currNum, System.Action<int> callback)
	{
		mNum = num;
		mCallback = callback;
		IsOn = (num == currNum);
	}

	public bool IsOn
	{
		get { return mIsOn; }
		set
		{
			mIsOn = value;
			NGUITools.SetActive(goOn, value);
			NGUITools.SetActive(goOff, !value);
		}
	}

	void OnClick()
	{
		if (onValidate != null && onValidate(mNum) == false)
			return;

		if (mCallback != null)
			mCallback(mNum);
	}
}
