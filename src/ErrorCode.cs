/// <summary>
/// Server result codes; the reply's "error" value is compared against these.
/// </summary>
public static class ErrorCode
{
    public const int NONE = 0;
    public const int SUCCESS = 0;
    public const int Success = 0;
    public const int ERROR_INVENTORY_FULL = 1;
}
