/*
 * Stores one cost per row in row order and returns it by grade, where grade 1 is the first row
 * loaded. Parsing skips column 0 and reads only column 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardCostTable : TableBase
{
    static List<int> list = new List<int>();

    public override void Clear()
    {
        list.Clear();
    }

    public static int GetCardCost(int grade)
    {
        // grade must be between 1 and the row count, or the list index throws.
        return list[grade - 1];
    }

    protected override void Parsing(string line, char separator)
    {
        string[] split = line.Split(separator);
        int idx = 1;
        int cost = int.Parse(split[idx++]);

        list.Add(cost);
    }
}
