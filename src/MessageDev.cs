/// <summary>
/// Returns an empty string for every message id, whatever id is passed.
/// </summary>
public static class MessageDev {
	public static string get(MessageID id) {
		return string.Empty;
	}
}
