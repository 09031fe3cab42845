/// <summary>
/// The portrait side of a tutorial talk's speaker or listener.
/// </summary>
public enum TutorialCharacterPos
{
	None = 0,
	Left,
	Right,
}
