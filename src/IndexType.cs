/// <summary>
/// Item values shown with a value in the lucky box: scrolls by item type, ruby by index.
/// </summary>
public enum IndexType
{
	SCROLL = 4,
	RUBY = 1012,
}
