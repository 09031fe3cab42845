/*
 * Holds banned nickname words. IsFilter is true when the nickname contains any of them, ignoring
 * case; for example, the word "ab" matches "xAbx".
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Words a nickname may not contain, one a line.
/// </summary>
public class FilterIDTable : TableBase
{
    static List<string> mList = new List<string>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static bool IsFilter(string nickname)
    {
        for (int i = 0; i < mList.Count; ++i)
        {
            // A null nickname throws NullReferenceException here.
            if (nickname.IndexOf(mList[i], System.StringComparison.OrdinalIgnoreCase) >= 0)
                return true;
        }
        return false;
    }

    protected override void Parsing(string line, char separator)
    {
        // Blank lines are skipped because an empty word is found at position 0 of every nickname.
        string word = line.Trim();
        if (word.Length > 0)
            mList.Add(word);
    }
}
