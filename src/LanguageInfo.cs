/// <summary>
/// Extension methods on LanguageType that flag right-to-left languages and map languages to two
/// kinds of string code and a push notification number, each with a fallback for unlisted values.
/// </summary>
public static class LanguageInfo
{
	public static bool IsRTLLanguage(this LanguageType lt)
	{
		if (lt != LanguageType.ARABIC && lt != LanguageType.FARSI)
		{
			return false;
		}
		return true;
	}

	public static string LangToCode(this LanguageType lt)
	{
		switch (lt)
		{
		case LanguageType.KOREAN:
			return "ko";
		case LanguageType.ENGLISH:
			return "en";
		case LanguageType.ARABIC:
			return "ar";
		case LanguageType.FARSI:
			return "fa";
		// Unlisted languages get an empty code here, while LangToGACode falls back to "n".
		default:
			return string.Empty;
		}
	}

	public static string LangToGACode(this LanguageType lt)
	{
		switch (lt)
		{
		case LanguageType.KOREAN:
			return "ko-kr";
		case LanguageType.ENGLISH:
			return "en-us";
		case LanguageType.ARABIC:
			return "ar";
		case LanguageType.FARSI:
			return "fa-ir";
		default:
			return "n";
		}
	}

	public static int LangToPushNotificationCode(this LanguageType lt)
	{
		switch (OptionConfig.Language)
		{
		case LanguageType.KOREAN:
			return 1;
		case LanguageType.ENGLISH:
			return 2;
		case LanguageType.ARABIC:
			return 3;
		// Any language other than Korean, English or Arabic gets 2, the same number as English.
		default:
			return 2;
		}
	}
}
