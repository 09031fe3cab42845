/*
 * One card cell in an archive grid. Set_Item binds the card, the owning HeroArchiveUI and the side
 * it belongs to, and Clear_UI turns the cell into a blank, disabled slot. Its highlight and sell
 * check are not stored here; UpdateSelect derives them from the UI's selection sets after each
 * bind and after each click is forwarded to Res_ClickItem.
 */
using System;
using UnityEngine;

public partial class HeroArchive_Item : MonoBehaviour
{
	[SerializeField]
	private Card_Slot_Item scCard;

	[SerializeField]
	private GameObject goDisable;

	[SerializeField]
	private GameObject goSelect;

	[SerializeField]
	private GameObject goSellCheckbox;

	[SerializeField]
	private GameObject goSellCheck;

	private HeroArchiveUI mUI;

	/// <summary>
	/// Side of the grid; picks which selection set IsSelect reads.
	/// </summary>
	private bool mIsHave;

	private bool mIsDisable;

	public UserCardInfo GetUserCardInfo
	{
		get
		{
			return this.scCard.GetUserCardInfo;
		}
	}

	public bool IsHave
	{
		get
		{
			return this.mIsHave;
		}
	}

	public bool IsSelect
	{
		get
		{
			long uniqueIndex = this.GetUserCardInfo.UniqueIndex;
			return (!this.IsHave) ? this.mUI.GetSelectList_Archive.Contains(uniqueIndex) : this.mUI.GetSelectList_Have.Contains(uniqueIndex);
		}
	}

	/// <summary>
	/// A card in use, the representative card and a locked card can't be sold.
	/// </summary>
	public bool IsSellAble
	{
		get
		{
			return !this.mIsDisable && !this.GetUserCardInfo.IsLock;
		}
	}

	public bool IsDisable
	{
		get
		{
			return this.mIsDisable;
		}
	}

	public void Clear_UI()
	{
		this.scCard.Clear_UI();
		// A blank cell counts as disabled, so IsSellAble is false for it.
		this.mIsDisable = true;
		NGUITools.SetActive(this.goDisable, true);
		this.goDisable.collider.enabled = true;
		NGUITools.SetActive(this.goSelect, false);
		NGUITools.SetActive(this.goSellCheckbox, false);
		NGUITools.SetActive(this.goSellCheck, false);
	}

	public void Set_Item(UserCardInfo info, HeroArchiveUI ui, bool isHave)
	{
		this.mUI = ui;
		this.mIsHave = isHave;
		// A card that IsUseCard reports in use, or the representative card, is disabled: the
		// overlay and its collider turn on, and the card cannot be sold.
		bool isInUse = MonoSingleton<UserInfo>.Instance.IsUseCard(info.UniqueIndex, 0);
		this.scCard.Set_Hero(info, isInUse, false);
		// The lock shows on the card separately, but it also blocks selling through IsSellAble.
		this.scCard.IsLock = this.GetUserCardInfo.IsLock;
		bool isRepresentative = info.UniqueIndex == MonoSingleton<UserInfo>.Instance.RepresentativeCard;
		this.mIsDisable = (isInUse || isRepresentative);
		NGUITools.SetActive(this.goDisable, this.mIsDisable);
		this.goDisable.collider.enabled = this.mIsDisable;
		this.UpdateSelect();
	}

	public void Update_Status()
	{
		this.scCard.Update_Status();
	}

	public void Show_Detail()
	{
		this.scCard.Show_Detail();
	}

	public void OnClick_Hero()
	{
		this.mUI.Res_ClickItem(this);
		this.UpdateSelect();
	}

	private void UpdateSelect()
	{
		NGUITools.SetActive(this.goSelect, this.IsSelect);
		NGUITools.SetActive(this.goSellCheckbox, this.mUI.IsSellMode && this.IsSellAble);
		// GetSelectList_Sell is null outside sell mode, so the IsSellMode test must come first to
		// short-circuit before ContainsKey.
		NGUITools.SetActive(this.goSellCheck, this.mUI.IsSellMode && this.GetUserCardInfo != null && this.mUI.GetSelectList_Sell.ContainsKey(this.GetUserCardInfo.UniqueIndex));
	}
}
