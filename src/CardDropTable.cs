/*
 * Stores card drop rows, each naming five card indexes, in one dictionary per drop category keyed
 * by row index. Parsing casts the category column to CardDropType. GetDictionary creates a
 * category's dictionary on first use, for both inserts and lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardDropInfo
{
    public int index;
    public int category;
    public int[] cardIndex = new int[5];
}

public class CardDropTable : TableBase
{
    #region Define
    /// <summary>
    /// Campaign is 1 and Shop is 2, matching the values in the category column.
    /// </summary>
    public enum CardDropType
    {
        Campaign = 1,
        Shop,
    }
    #endregion

    static Dictionary<CardDropType, Dictionary<int, CardDropInfo>> _dic = new Dictionary<CardDropType, Dictionary<int, CardDropInfo>>();

    public override void Clear()
    {
        _dic.Clear();
    }

    /// <summary>
    /// An unseen type gets a new empty dictionary added to _dic, so even a lookup can add an entry.
    /// </summary>
    static Dictionary<int, CardDropInfo> GetDictionary(CardDropType type)
    {
        Dictionary<int, CardDropInfo> tempDic;
        if (_dic.TryGetValue(type, out tempDic) == false)
        {
            tempDic = new Dictionary<int, CardDropInfo>();
            _dic.Add(type, tempDic);
        }

        return tempDic;
    }

    /// <summary>
    /// Returns null when the index is absent in that category. The same index may exist under both
    /// categories.
    /// </summary>
    public static CardDropInfo GetCradDropInfo(CardDropType type, int index)
    {
        Dictionary<int, CardDropInfo> tempDic = GetDictionary(type);

        CardDropInfo info = null;
        if (tempDic.TryGetValue(index, out info) == true)
            return info;

        return null;
    }

    protected override void Parsing(string line, char separator)
    {
        CardDropInfo newInfo = new CardDropInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        newInfo.index = int.Parse(split[idx++]);
        newInfo.category = int.Parse(split[idx++]);

        // cardIndex has five entries, so a row needs 7 columns.
        for (int i = 0; i < newInfo.cardIndex.Length; ++i)
        {
            newInfo.cardIndex[i] = int.Parse(split[idx++]);
        }

        InsertData((CardDropType)newInfo.category, newInfo);
    }

    void InsertData(CardDropType type, CardDropInfo newInfo)
    {
        Dictionary<int, CardDropInfo> tempDic = GetDictionary(type);

        // Duplicates are checked only within one category. A repeat logs a warning and is dropped.
        if (tempDic.ContainsKey(newInfo.index) == true)
        {
            LogManager.Log(LogType.Warning, "[CardDropTable] already exist index : {0}", newInfo.index);
            return;
        }

        tempDic.Add(newInfo.index, newInfo);
    }
    
}
