using UnityEngine;

/// <summary>
/// Language tab of the options: one button a language, in LanguageType's order, shown where the
/// language is valid; a choice is saved in OptionConfig and the texts are read again.
/// </summary>
public class Option_Language : MonoBehaviour
{
	[SerializeField] UIButton[] btnLanguage = null;
	[SerializeField] GameObject[] goCheckOn = null;

	public void Show_UI()
	{
		NGUITools.SetActive(gameObject, true);

		for (int i = 0; i < btnLanguage.Length && i < goCheckOn.Length; ++i)
		{
			LanguageType type = (LanguageType)i;
			NGUITools.SetActive(btnLanguage[i].gameObject, MonoSingleton<GameSetting>.Instance.ValidLanguageList.Contains(type));
			EventDelegate.Set(btnLanguage[i].onClick, () => Change_Language(type));
			NGUITools.SetActive(goCheckOn[i], type == OptionConfig.Language);
		}
	}

	void Change_Language(LanguageType lang)
	{
		if (OptionConfig.Language == lang)
			return;

		OptionConfig.Language = lang;
		MonoSingleton<SystemText>.Instance.Init(lang);
		Show_UI();
	}
}
