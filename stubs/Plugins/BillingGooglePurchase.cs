// Stand-in for Prime31's GooglePurchase (the Google Play billing plugin's purchase record): only
// the fields the game reads.
public class GooglePurchase
{
    public string orderId;
    public string productId;
    public string developerPayload;
    public string purchaseToken;
}
