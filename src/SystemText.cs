using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The text table of one language: Resources/text/LANGUAGE holds one "id TAB text" line per
/// MessageID number ("\n" in a text is a line break). An id the table lacks reads as its name, so
/// a missing text shows on screen; eNone reads empty. WEB_ADDRESS in a text (the web addresses
/// 99001-99021) stands for the web server of the settings, GameSetting.WebURL.
/// </summary>
public class SystemText : MonoSingleton<SystemText>
{
    public const string TEXT_PATH = "text/";
    public const string WEB_ADDRESS = "%WEB%";

    private LanguageType mLanguage = LanguageType.NONE;
    private Dictionary<int, string> mTextList = new Dictionary<int, string>();

    public LanguageType Language { get { return mLanguage; } }

    /// <summary>
    /// Loads the table of the language. NONE keeps the table loaded; without isForce a language
    /// already loaded is not read again.
    /// </summary>
    public void Init(LanguageType lang, bool isForce = true)
    {
        if (lang == LanguageType.NONE)
            return;

        if (isForce == false && lang == mLanguage)
            return;

        TextAsset text = Resources.Load(TEXT_PATH + lang.ToString()) as TextAsset;
        if (text == null)
        {
            LogManager.Log(LogType.Error, "[SystemText] not found text : {0}", lang);
            return;
        }

        mTextList.Clear();
        mLanguage = lang;

        StringReader sr = new StringReader(text.text);
        string line = null;
        while ((line = sr.ReadLine()) != null)
        {
            string[] split = line.Split('\t');
            int id = 0;
            if (split.Length < 2 || int.TryParse(split[0], out id) == false)
                continue;

            mTextList[id] = split[1].Replace("\\n", "\n");
        }
        sr.Close();
    }

    public string GetMessage(MessageID id, params object[] args)
    {
        // eNone is no message at all.
        if (id == MessageID.eNone)
            return string.Empty;

        string text = null;
        if (mTextList.TryGetValue((int)id, out text) == false)
        {
            return id.ToString();
        }
        if (text.Contains(WEB_ADDRESS))
            text = text.Replace(WEB_ADDRESS, MonoSingleton<GameSetting>.Instance.WebURL);

        if (args != null && args.Length > 0)
        {
            return string.Format(text, args);
        }
        return text;
    }
}
