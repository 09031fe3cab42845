/*
 * Static helpers that forward game events to the GoogleAnalytics singleton as GAEvent objects; a
 * trace lock, on by default, gates only traceItems.
 */
using UnityEngine;

public class GameAnalytics
{
    private static bool mIsTraceLock = true;
    public static bool SetTraceLock
    {
        set { mIsTraceLock = value; }
    }

    public static bool IsTraceLock
    {
        get
        {
            return mIsTraceLock;
        }
    }

    public static void tracePurchase(string itemCode, float payment, float unitCost, string currency)
    {
        MonoSingleton<GoogleAnalytics>.Instance.Add(new GAEvent("Purchase", itemCode));
    }

    public static void traceItems(ItemIndexType itemType, string type, double value, double original)
    {
        if (mIsTraceLock)
            return;

        ItemInfo itemInfo = ItemTable.GetItemInfo((int)itemType);
        if (itemInfo == null)
            return;
    }

    public static void traceEvent(string eventType, string eventCode, string param1, string param2, double value)
    {
        // Negative values are flipped, so -50 is sent as 50; the value is then truncated to int,
        // so 12.7 becomes 12, and param1 and param2 are joined with no separator.
        if (value < 0)
            value *= -1;

        MonoSingleton<GoogleAnalytics>.Instance.Add(new GAEvent(eventType, eventCode, param1 + param2, (int)value));
    }
}
