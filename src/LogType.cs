/// <summary>
/// The game's own log levels; they stand beside UnityEngine.LogType, and the global one wins in
/// the game's files.
/// </summary>
public enum LogType
{
    Log,
    Normal,
    Warning,
    Error,
    NetWork,
    NetWorkImportant,
}
