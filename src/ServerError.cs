/// <summary>
/// Server result codes used by the equipment screens.
/// </summary>
public static class ServerError
{
    public const int SUCCESS = 0;
}
