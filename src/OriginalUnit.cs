/*
 * Thumbnail slot for a card in an original's list. SetInfo stores the card and click callback and
 * loads the image, SetHave shows the disabled overlay when the player lacks the card's group, and
 * ClickUI reports this unit through the callback.
 */
using System;
using UnityEngine;

public class OriginalUnit : MonoBehaviour
{
	[SerializeField]
	private UITexture                                    texThumnail = null;			// 썸네일
	[SerializeField]
	private GameObject                                   select = null;              // 포커스   off
	[SerializeField]
	private GameObject                                   goDisable = null;			// 쥐위저진 오브젝트

	private Action<OriginalUnit> clickCallback = null;
	private CardInfo mCardInfo = null;

	public CardInfo GetCardInfo
	{
		get { return mCardInfo; }
	}

	public void SetInfo(CardInfo cInfo, Action<OriginalUnit> call)
	{
		mCardInfo = cInfo;
		clickCallback = call;

		// The overlay is cleared on each SetInfo; SetHave, which needs the card stored here first,
		// is what turns it on again.
		NGUITools.SetActive(goDisable, false);

		ImageManager.LoadHeroMiniImage(texThumnail, mCardInfo.index);
	}

	public void Select(bool bSelect)
	{
		NGUITools.SetActive(select, bSelect);
	}

	public void SetHave()
	{
		bool bHave = MonoSingleton<UserInfo>.Instance.IsHaveGroupCard(mCardInfo.group_id);
		// A card group the player does not own shows the disabled overlay.
		NGUITools.SetActive(goDisable, !bHave);
	}

	public void ClickUI()
	{
		if (clickCallback != null)
		{
			clickCallback(this);
		}
	}
}
