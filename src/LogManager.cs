using UnityEngine;

/// <summary>
/// Writes the game's logs to the console. The message is formatted only when arguments are given.
/// </summary>
public static class LogManager
{
    public static void Log(LogType type, object message, params object[] args)
    {
        string text = (message == null) ? "null" : message.ToString();
        if (args != null && args.Length > 0)
        {
            text = string.Format(text, args);
        }

        switch (type)
        {
        case LogType.Warning:
            Debug.LogWarning(text);
            break;
        case LogType.Error:
            Debug.LogError(text);
            break;
        default:
            Debug.Log(text);
            break;
        }
    }

    /// <summary>
    /// For callers that name Unity's own log types.
    /// </summary>
    public static void Log(UnityEngine.LogType type, object message, params object[] args)
    {
        switch (type)
        {
        case UnityEngine.LogType.Warning:
            Log(LogType.Warning, message, args);
            break;
        case UnityEngine.LogType.Log:
            Log(LogType.Log, message, args);
            break;
        default:
            Log(LogType.Error, message, args);
            break;
        }
    }
}
