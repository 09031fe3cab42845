using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 카드 인챈트 계산시 필요한 포인트 정보
/// </summary>
public class CardEnchantExpTable : TableBase
{
    public CardEnchantExpTable()
    {

    }

    /// <summary>
    /// level을 key로 쓰는 Dictionary이다.
    /// </summary>
    private static Dictionary<int, CardEnchantExpInfo> _dic = new Dictionary<int, CardEnchantExpInfo>();

    /// <summary>
    /// CardEnchantExpTable정보를 모두 제거한다.
    /// </summary>
    public override void Clear()
    {
        _dic.Clear();
    }

    /// <summary>
    /// 표에서 해당 레벨의 해당 등급에 대한 exp를 가져온다.
    /// </summary>
    public static int GetCardEnchantExp(int level, int grade)
    {
        CardEnchantExpInfo temp;

        if (_dic.TryGetValue(level, out temp))
        {
            // Grade is 1-based, so grade 1 reads exp[0]; a grade outside 1..7 throws instead of
            // falling back to 0.
            return temp.exp[grade-1];
        }

        // A level with no row gives 0 exp rather than an error.
        return 0;
    }

    protected override void Parsing(string line, char separator)
    {
        CardEnchantExpInfo temp = new CardEnchantExpInfo();

        string[] split = line.Split(separator);

        int index = 0;

        temp.level = int.Parse(split[index++]);

        // Each row must hold the level followed by exactly seven exp values, one per grade.
        for (int i = 0; i < 7; ++i)
            temp.exp[i] = int.Parse(split[index++]);

        InsertData(temp);
    }

    private void InsertData(CardEnchantExpInfo newInfo)
    {
        // The first row for a level wins; later duplicates are only logged and dropped.
        if (_dic.ContainsKey(newInfo.level))
        {
            LogManager.Log(LogType.Warning, "[CardEnchantExpTable] already exist index : {0}", newInfo.level);
            return;
        }

        _dic.Add(newInfo.level, newInfo);
    }
}
