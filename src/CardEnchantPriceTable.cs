using System;
using System.Collections.Generic;
using UnityEngine;

public class CardEnchantPriceInfo
{
    public int grade = 0;
    public int[] cost = new int[7];
}

/// <summary>
/// 카드 인챈트 계산시 필요한 비용 정보
/// </summary>
public class CardEnchantPriceTable : TableBase
{
    public CardEnchantPriceTable()
    {

    }

    /// <summary>
    /// grade를 key로 쓰는 Dictionary이다.
    /// </summary>
    private static Dictionary<int, CardEnchantPriceInfo> _dic = new Dictionary<int, CardEnchantPriceInfo>();

    /// <summary>
    /// CardEnchantPriceTable정보를 모두 제거한다.
    /// </summary>
    public override void Clear()
    {
        _dic.Clear();
    }

    /// <summary>
    /// 표에서 해당 주 등급의 해당 재료 등급에 대한 비용을 가져온다.
    /// </summary>
    public static int GetCardEnchantPrice(int main_grade, int sub_grade)
    {
        CardEnchantPriceInfo temp;

        if (_dic.TryGetValue(main_grade, out temp))
        {
            // Material grade is 1-based, so sub_grade 1 reads cost[0]; a value outside 1..7
            // throws.
            return temp.cost[sub_grade - 1];
        }

        // An unknown main grade costs 0 rather than failing.
        return 0;
    }

    protected override void Parsing(string line, char separator)
    {
        CardEnchantPriceInfo temp = new CardEnchantPriceInfo();

        string[] split = line.Split(separator);

        int index = 0;

        temp.grade = int.Parse(split[index++]);

        // Each row is the main grade followed by seven costs, one per material grade.
        for (int i = 0; i < 7; ++i)
            temp.cost[i] = int.Parse(split[index++]);

        InsertData(temp);
    }

    private void InsertData(CardEnchantPriceInfo newInfo)
    {
        // The first row for a grade is kept; duplicates are logged and ignored.
        if (_dic.ContainsKey(newInfo.grade))
        {
            LogManager.Log(LogType.Warning, "[CardEnchantPriceTable] already exist index : {0}", newInfo.grade);
            return;
        }

        _dic.Add(newInfo.grade, newInfo);
    }
}
