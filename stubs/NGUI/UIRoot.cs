// Stand-in for NGUI's UIRoot: the top of the UI with its design resolution. Active roots are
// listed in UIRoot.list.
using UnityEngine;
using System.Collections.Generic;

public class UIRoot : MonoBehaviour
{
	static public List<UIRoot> list = new List<UIRoot>();

	public int manualWidth = 1280;
	public int manualHeight = 720;

	protected virtual void OnEnable () { list.Add(this); }

	protected virtual void OnDisable () { list.Remove(this); }
}
