/// <summary>
/// The game's messages by MessageID (or by the number a table row keeps), formatted with their
/// arguments, read from the text table of the chosen language.
/// </summary>
public static partial class MessageManager
{
    public static string GetMessage(MessageID id, params object[] args)
    {
        return MonoSingleton<SystemText>.Instance.GetMessage(id, args);
    }

    public static string GetMessage(int id, params object[] args)
    {
        return GetMessage((MessageID)id, args);
    }
}
