using System.Collections.Generic;

/// <summary>
/// The tutorials' steps in play order. A tutorial starts at its first row and runs on row by row
/// until an EndTutorial row, so one tutorial may lead into the rows of the next type.
/// </summary>
public class TutorialTable : TableBase
{
	static List<TutorialInfo> _data = new List<TutorialInfo>();

	public override void Clear()
	{
		_data.Clear();
	}

	/// <summary>
	/// The row of the tutorial's first step, -1 when the table has none.
	/// </summary>
	public static int GetStartStep(TutorialType type)
	{
		return _data.FindIndex(x => x.tutorialType == type);
	}

	public static TutorialInfo GetTutorialInfo(int step)
	{
		if (step < 0 || step >= _data.Count)
			return null;

		return _data[step];
	}

	protected override void Parsing(string line, char separator)
	{
		if (string.IsNullOrEmpty(line))
			return;

		TutorialInfo newInfo = new TutorialInfo();
		string[] split = line.Split(separator);
		int idx = 0;
		newInfo.index = int.Parse(split[idx++]);
		newInfo.tutorialType = (TutorialType)int.Parse(split[idx++]);
		newInfo.actionType = (TutorialActionType)int.Parse(split[idx++]);
		newInfo.speakPos = (TutorialCharacterPos)int.Parse(split[idx++]);
		newInfo.speakerName = split[idx++];
		newInfo.listenPos = (TutorialCharacterPos)int.Parse(split[idx++]);
		newInfo.listenerName = split[idx++];
		newInfo.name_id = int.Parse(split[idx++]);
		newInfo.text_id = int.Parse(split[idx++]);
		newInfo.fAnchorLeft = float.Parse(split[idx++]);
		newInfo.fAnchorRight = float.Parse(split[idx++]);
		newInfo.fAnchorBottom = float.Parse(split[idx++]);
		newInfo.fAnchorTop = float.Parse(split[idx++]);
		newInfo.fFocusLeft = float.Parse(split[idx++]);
		newInfo.fFocusRight = float.Parse(split[idx++]);
		newInfo.fFocusBottom = float.Parse(split[idx++]);
		newInfo.fFocusTop = float.Parse(split[idx++]);

		_data.Add(newInfo);
	}
}
