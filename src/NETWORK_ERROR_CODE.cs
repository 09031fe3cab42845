/// <summary>
/// Server result codes used by the black market screen.
/// </summary>
public enum NETWORK_ERROR_CODE
{
    NOERROR = 0,
}
