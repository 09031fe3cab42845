/// <summary>
/// One step of a tutorial, a row of TutorialTable.
/// </summary>
public class TutorialInfo
{
	public int index;
	public TutorialType tutorialType;
	public TutorialActionType actionType;

	public TutorialCharacterPos speakPos;
	public string speakerName;
	public TutorialCharacterPos listenPos;
	public string listenerName;
	public int name_id;
	public int text_id;

	// Offsets of the touch area from the screen edges it is anchored to.
	public float fAnchorLeft;
	public float fAnchorRight;
	public float fAnchorBottom;
	public float fAnchorTop;

	// Offsets of the focus highlight.
	public float fFocusLeft;
	public float fFocusRight;
	public float fFocusBottom;
	public float fFocusTop;

	public string GetName
	{
		get { return MessageManager.GetMessage(name_id); }
	}

	public string GetContent
	{
		get { return MessageManager.GetMessage(text_id); }
	}
}
