/*
 * Death HUD arrow. While select mode is on, each frame places the arrow over the linked card's
 * on-screen position. ShowSelectArrow turns the mode on and activates the object, and
 * HideSelectArrow reverses both.
 */
using System;
using UnityEngine;

public class BattleHud_Death : MonoBehaviour
{
	[NonSerialized]
	public BattleCard_Death LinkCard;

	[SerializeField]
	private Transform tfSelectArrow = null;
	[SerializeField]
	private UISprite spSelectArrow = null;

	private Vector3 v3ChangeArrow;
	private bool isSelectMode = false;
	
	private void Update()
	{
		if (isSelectMode == true)
		{
			Vector3 v3 = LinkCard.transform.position;
			// The world position goes through the battle camera's viewport into UI camera space,
			// and z is zeroed so the arrow sits on the UI plane.
			v3ChangeArrow = MonoSingleton<BattleManager>.Instance.GetBattleCamera.WorldToViewportPoint(v3);
			v3ChangeArrow = MonoSingleton<UIManager>.Instance.uiCamera.ViewportToWorldPoint(v3ChangeArrow);
			v3ChangeArrow.z = 0.0f;
			tfSelectArrow.position = v3ChangeArrow;
		}
	}
	
	public void ShowSelectArrow()
	{
		isSelectMode = true;
		
		spSelectArrow.spriteName = "icon_synastry_arrow_gray";
		NGUITools.SetActive(gameObject, true);
	}
	
	public void HideSelectArrow()
	{
		isSelectMode = false;
		
		NGUITools.SetActive(gameObject, false);
	}
}
