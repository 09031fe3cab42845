// Stand-in for the Unity engine: KeyCode (Unity's values; no key is ever pressed here).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}
