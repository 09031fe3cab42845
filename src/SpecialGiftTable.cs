using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bonus gifts of the special employment event, by purchase count in ascending order.
/// </summary>
public class SpecialGiftTable : TableBase
{
    public enum GiftType
    {
        NONE = 0,
        ITEM = 1,
    }

    /// <summary>
    /// The purchase count of the last gift.
    /// </summary>
    public static int MAX_PURCHASE_COUNT = 0;

    static List<SpecialGiftInfo> mList = new List<SpecialGiftInfo>();

    public static List<SpecialGiftInfo> GetList
    {
        get { return mList; }
    }

    public override void Clear()
    {
        mList.Clear();
        MAX_PURCHASE_COUNT = 0;
    }

    /// <summary>
    /// Columns: purchase count, gift type, gift index, gift value.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        SpecialGiftInfo info = new SpecialGiftInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.purchase_value = int.Parse(split[idx++]);
        info.gift_type = (GiftType)int.Parse(split[idx++]);
        info.gift_index = int.Parse(split[idx++]);
        info.gift_value = int.Parse(split[idx++]);

        if (info.purchase_value > MAX_PURCHASE_COUNT)
            MAX_PURCHASE_COUNT = info.purchase_value;

        mList.Add(info);
    }
}
