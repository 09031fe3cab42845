// Stand-in for NGUI's EventDelegate: a callback held in a widget's event list (UIButton.onClick,
// UITweener.onFinished …) and run when the event fires.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate (Callback call) { mCallback = call; }

	public bool Execute ()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	/// <summary>
	/// Runs every delegate of the list, in order. A delegate may change the list while it runs.
	/// </summary>
	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;

		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; ++i)
			if (copy[i] != null) copy[i].Execute();
	}

	/// <summary>
	/// Replaces the list's delegates with this callback.
	/// </summary>
	static public EventDelegate Set (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	/// <summary>
	/// Adds the callback unless the list already holds it.
	/// </summary>
	static public EventDelegate Add (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;

		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].mCallback == callback) return list[i];

		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	static public void Add (List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return;

		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].mCallback == ev.mCallback) return;

		list.Add(ev);
	}
}
