using UnityEngine;

/// <summary>
/// A number drawn with digit sprites: digit d of the value shows the sprite prefix + d.
/// </summary>
public class ImageFont : MonoBehaviour
{
	[SerializeField] UISprite[] spDigits = null;

	public void SetValue(int value, string prefix)
	{
		string digits = value.ToString();
		for (int i = 0; i < spDigits.Length; ++i)
		{
			bool show = i < digits.Length;
			NGUITools.SetActive(spDigits[i].gameObject, show);
			if (show)
				spDigits[i].spriteName = prefix + digits[i];
		}
	}
}
