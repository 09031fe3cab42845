/// <summary>
/// Server result codes used by the empire conquest screens.
/// </summary>
public enum ERROR_CODE
{
    SUCCESS = 0,
}
