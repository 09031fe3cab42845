using UnityEngine;

/// <summary>
/// Types its label's text one character at a time; when the whole text shows, the target is told
/// through EndTypeWriter.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TypeEffect : MonoBehaviour
{
	public float charsPerSecond = 20f;

	UILabel mLabel;
	string mText = string.Empty;
	float mTime;
	bool mIsTyping;
	GameObject mTarget;

	public void StartType(string text)
	{
		mLabel = GetComponent<UILabel>();
		mText = text ?? mLabel.text;
		mLabel.text = string.Empty;
		mTime = 0f;
		mIsTyping = true;
	}

	public void SetTargetObject(GameObject target)
	{
		mTarget = target;
	}

	public void EndTypeWrite()
	{
		if (mIsTyping == false) return;

		mIsTyping = false;
		mLabel.text = mText;
		if (mTarget != null)
			mTarget.SendMessage("EndTypeWriter", SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if (mIsTyping == false) return;

		mTime += Time.deltaTime;
		int count = Mathf.Min(mText.Length, (int)(mTime * charsPerSecond));
		mLabel.text = mText.Substring(0, count);
		if (count >= mText.Length) EndTypeWrite();
	}
}
