/*
 * Shows the equipment a hero card wears as a row of item slots and details the selected one.
 * Create must run first: it routes slot clicks through the static delegate to this instance and
 * gathers the slot components, including inactive ones. SetUI then fills one slot per worn item in
 * list order, hides the rest, and selects the first filled slot, or clears the labels when nothing
 * is worn.
 */
using System;
using UnityEngine;

public class CardDetail_Equip : MonoBehaviour
{
	public delegate void OnEquipClickDelegate(Card_Equip_Item item);

	/// <summary>
	/// Shared by every instance, so the most recent Create call decides which panel receives slot
	/// clicks.
	/// </summary>
	public static CardDetail_Equip.OnEquipClickDelegate onClickDelegate = null;

	[SerializeField]
	private GameObject goEquipRoot;

	[SerializeField]
	private UILabel lbEquipName;

	[SerializeField]
	private UILabel lbOptionName;

	[SerializeField]
	private UILabel lbOptionValue;

	[SerializeField]
	private UILabel lbEquipSetOption;

	[SerializeField]
	private UILabel lbEquipSetOptionName;

	[SerializeField]
	private UILabel lbEquipSetOptionValue;

	private Card_Equip_Item[] mEquipUI;

	private UserCardInfo mUserCardInfo;

	private Card_Equip_Item mSelectUI;

	public void Create()
	{
		CardDetail_Equip.onClickDelegate = new CardDetail_Equip.OnEquipClickDelegate(this.OnClick_EquipIcon);
		this.mEquipUI = this.goEquipRoot.GetComponentsInChildren<Card_Equip_Item>(true);
	}

	public void SetUI(UserCardInfo unit)
	{
		this.mUserCardInfo = unit;
		int i = 0;
		while (i < this.mUserCardInfo.WearEquipList.Count)
		{
			NGUITools.SetActive(this.mEquipUI[i].gameObject, true);
			S_EquipInfo sEquipInfo = this.mUserCardInfo.WearEquipList[i];
			this.mEquipUI[i].SetEquip(sEquipInfo);
			i++;
		}
		// Continues from where the filled slots stopped, so only the unused slots are hidden.
		while (i < this.mEquipUI.Length)
		{
			NGUITools.SetActive(this.mEquipUI[i].gameObject, false);
			i++;
		}
		if (this.mUserCardInfo.WearEquipList.Count > 0)
		{
			this.OnClick_EquipIcon(this.mEquipUI[0]);
		}
		else
		{
			this.Clear();
		}
	}

	private void Clear()
	{
		this.lbEquipName.text = string.Empty;
		this.lbOptionName.text = string.Empty;
		this.lbOptionValue.text = string.Empty;
	}

	private void OnClick_EquipIcon(Card_Equip_Item item)
	{
		if (this.mSelectUI != null)
		{
			this.mSelectUI.IsSelect = false;
		}
		this.mSelectUI = item;
		this.mSelectUI.IsSelect = true;
		S_EquipInfo getSEquipInfo = item.GetSEquipInfo;
		string text = getSEquipInfo.equipInfo.GetEquipName;
		// An upgrade count of 3 turns the name into "<name> +3"; a count of 0 leaves it bare.
		if (getSEquipInfo.upgrade_count > 0)
		{
			text = text + " +" + getSEquipInfo.upgrade_count;
		}
		string hexColor = EquipFrameTable.Instance.GetEquipFrameInfo(getSEquipInfo.equipInfo.rarity).HexColor;
		// Wraps the name in an NGUI color tag chosen by rarity, giving "[hex]<name> +3[-]".
		this.lbEquipName.text = string.Format("[{0}]{1}[-]", hexColor, text);
		Utility.SetEquipOption(getSEquipInfo, this.lbOptionName, this.lbOptionValue, null);
		if (getSEquipInfo.equipInfo.series_id > 0 && this.mUserCardInfo != null)
		{
			bool isEquip = false;
			// The set label is white when the item's series equals the value the card returns from
			// CheckEquipSetOptionIdx, and dimmed otherwise; its visibility follows the return of
			// SetEquipSetOption.
			if (getSEquipInfo.equipInfo.series_id == this.mUserCardInfo.CheckEquipSetOptionIdx(-1L))
			{
				isEquip = true;
				this.lbEquipSetOption.color = Color.white;
			}
			else
			{
				this.lbEquipSetOption.color = UtilityColor.DisableEquipSetOptionColor;
			}
			this.lbEquipSetOption.gameObject.SetActive(Utility.SetEquipSetOption(getSEquipInfo.equipInfo.series_id, this.lbEquipSetOptionName, this.lbEquipSetOptionValue, isEquip));
		}
		else
		{
			this.lbEquipSetOption.gameObject.SetActive(false);
		}
	}
}
