/*
 * Loads archive limits and a slot-to-price map from a JSON table into static state, and looks up
 * the price of the next archive slot for the current user. Clear empties the map, and Parsing
 * refills it.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class ArchiveCardTable : TableBase_Json {
    public static int MAX_ARCHIVE_COUNT = 0;
    public static int MAX_SELECT_COUNT = 0;

    static Dictionary<int, int> mList = new Dictionary<int, int>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static int GetArchivePrice
    {
        get
        {
            // Returns the value of the first entry the enumerator yields whose slot key is larger
            // than the user's CardArchiveSlot. For example, slot 3 with keys 2, 4 and 6 gives the
            // price stored under 4. It returns -1 when no key is larger.
            Dictionary<int, int>.Enumerator it = mList.GetEnumerator();
            while (it.MoveNext())
            {
                if (MonoSingleton<UserInfo>.Instance.CardArchiveSlot < it.Current.Key)
                    return it.Current.Value;
            }
            return -1;
        }
    }

    protected override void Parsing()
    {
        MAX_ARCHIVE_COUNT = mJson.GetInt("max_slot", true);
        MAX_SELECT_COUNT = mJson.GetInt("max_select", true);

        JSONArray slotArray = mJson.GetArray("slot", true);
        JSONArray priceArray = mJson.GetArray("price", true);

        int length = slotArray.Length;
        for (int i = 0; i < length; ++i)
        {
            int slot = slotArray[i].Int;
            int price = priceArray[i].Int;

            // Add throws on a repeated slot key, and priceArray must have at least as many entries
            // as slotArray.
            mList.Add(slot, price);
        }
    }
}
