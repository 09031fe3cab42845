/*
 * One card slot in the ten-hero result. SetUnit picks result type 0 when the grade is below the
 * luxury threshold and 1 otherwise, shows only the matching unit root and fills the card. Open_CR
 * runs once. It swaps the closed card for the open one, shows the result and lock, disables the
 * collider, waits 2 s, hides the lock and calls the callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class ShopTenGacha_Unit : MonoBehaviour
{
	[SerializeField] GameObject[] goUnits;
	[SerializeField] GameObject[] goCards;
	[SerializeField] GameObject[] goOpens;

	[SerializeField] GameObject goResult;

	[SerializeField] Card_Deck scCard;
	[SerializeField] GameObject goLock;

	[SerializeField] BoxCollider colUnit;

	private int mResultType;
	private bool mIsOpen;
	private Action mOpenCallback;

	public void SetUnit(UserCardInfo userCardInfo, int luxury, Action openCallback)
	{
		mOpenCallback = openCallback;

		// For example, with luxury 4, grade 3 gives 0 and grade 5 gives 1; goUnits, goCards and
		// goOpens are indexed by this value, so each needs at least two entries.
		mResultType = userCardInfo.GetCardInfo.grade < luxury ? 0 : 1;

		for (int i = 0; i < 2; i++)
		{
			NGUITools.SetActive(goUnits[i], (i == mResultType));
		}

		scCard.SetCard(userCardInfo, false);
	}

	public void OnClick_Open()
	{
		if (mIsOpen) return;

		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_shop_get_10hero);
		StartCoroutine(Open_CR());
	}

	public void AllOpen()
	{
		if (mIsOpen) return;
		StartCoroutine(Open_CR());
	}

	IEnumerator Open_CR()
	{
		mIsOpen = true;

		NGUITools.SetActive(goCards[mResultType], false);
		NGUITools.SetActive(goOpens[mResultType], true);
		NGUITools.SetActive(goResult, true);
		// The lock stays visible for the 2-second reveal and is hidden before the callback runs.
		NGUITools.SetActive(goLock, true);
		colUnit.enabled = false;

		yield return new WaitForSeconds(2.0f);

		NGUITools.SetActive(goLock, false);

		if (mOpenCallback != null) mOpenCallback();
	}
}
