using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Words masked in chat and letters, one a line.
/// </summary>
public class FilterChatTable : TableBase
{
    static List<string> mList = new List<string>();

    public override void Clear()
    {
        mList.Clear();
    }

    /// <summary>
    /// The text with each listed word replaced by as many '*', ignoring case.
    /// </summary>
    public static string GetFilterText(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        for (int i = 0; i < mList.Count; ++i)
        {
            int pos = text.IndexOf(mList[i], System.StringComparison.OrdinalIgnoreCase);
            while (pos >= 0)
            {
                text = text.Substring(0, pos) + new string('*', mList[i].Length) + text.Substring(pos + mList[i].Length);
                pos = text.IndexOf(mList[i], pos + mList[i].Length, System.StringComparison.OrdinalIgnoreCase);
            }
        }
        return text;
    }

    protected override void Parsing(string line, char separator)
    {
        string word = line.Trim();
        if (word.Length > 0)
            mList.Add(word);
    }
}
