// Stand-in for the Google Play billing plugin (Prime31's in-app billing) that IABManager hands on
// to. There is no store: every purchase answers unpaid (null) and the inventory is empty, unless a
// test's own call to SetPurchase puts a purchase there.
using System;
using System.Collections.Generic;

public static class Billing
{
    static readonly List<GooglePurchase> mOwned = new List<GooglePurchase>();

    public static string PublicKey { get; private set; }

    public static void Init(string publicKey)
    {
        PublicKey = publicKey;
    }

    /// <summary> Test hook: the next purchase of purchase.productId succeeds with this record. </summary>
    public static void SetPurchase(GooglePurchase purchase)
    {
        mOwned.Add(purchase);
    }

    /// <summary> Test hook: a new device, whose store holds none of the last one's purchases. </summary>
    public static void Clear()
    {
        mOwned.Clear();
    }

    /// <summary> Calls back with the owned, unconsumed purchases. </summary>
    public static void QueryInventory(Action<List<GooglePurchase>> callback)
    {
        callback(new List<GooglePurchase>(mOwned));
    }

    /// <summary> Calls back with the purchase, or null when it was not paid. </summary>
    public static void Purchase(string productId, string payload, Action<GooglePurchase> callback)
    {
        GooglePurchase purchase = mOwned.Find(p => p.productId == productId);
        if (purchase != null)
            purchase.developerPayload = payload;
        callback(purchase);
    }

    public static void Consume(GooglePurchase purchase, Action<bool> callback)
    {
        callback(mOwned.Remove(purchase));
    }
}
