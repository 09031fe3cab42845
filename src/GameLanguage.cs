/// <summary>
/// The language the localized textures are drawn in; others take a numbered copy.
/// </summary>
public static class GameLanguage
{
	public const LanguageType EN = LanguageType.ENGLISH;
}
