/*
 * Day tab of the hero challenge screen. Write-only setters toggle the lock and new markers and put
 * one text on both the on and off labels.
 */
using UnityEngine;

public class HeroChallenge_Tab : UITab
{
	[SerializeField]
	private GameObject goLock = null;
	[SerializeField]
	private GameObject goNew = null;

	[SerializeField]
	private UILabel lbText = null;
	[SerializeField]
	private UILabel lbTextOff = null;

	public bool IsLock { set {NGUITools.SetActive(goLock, value);} }
	public bool IsNew { set {NGUITools.SetActive(goNew, value);} }
	public string SetText { set { lbText.text = value; lbTextOff.text = value; } }
}
