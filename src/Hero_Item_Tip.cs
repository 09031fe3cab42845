/*
 * Shows a popup tooltip for one inventory equipment item and runs its actions. SetEquip fills the
 * icon, name, level and options, lights set-piece indicators using the count from Hero_Item, and
 * moves the selection highlight to the calling inventory slot. Upgrade opens EquipUpgradeUI with
 * this item, and wear is passed to Hero_Item. Release and sell each confirm first, then send a
 * packet, and on success update UserInfo and the HeroUI item view. currEquip is cleared on
 * disable, so the action handlers assume SetEquip ran since the popup was last shown.
 */
using UnityEngine;

// 캐릭터 팝업 인벤토리 툴팁창
public class Hero_Item_Tip : MonoBehaviour
{
	// private members.
	[SerializeField]
	private UITexture		texIcon;
	[SerializeField]
	private UISprite		spStar;
	[SerializeField]
	private UISprite		spBorder;				// "frame_item_on" or "frame_item_off"
	[SerializeField]
	private UILabel			lbLevel;
	[SerializeField]
	private UILabel			lbName;				// 이름
	[SerializeField]
	private UILabel			lbOptionName;			// 획득옵션 명칭
	[SerializeField]
	private UILabel			lbOptionValue;			// 획득옵션 수치
	[SerializeField]
	private UIButton		btnUpgrade;
	[SerializeField]
	private UIButton		btnWear;

	[SerializeField]
	private UILabel			lbSetOption;			// 세트옵션
	[SerializeField]
	private UILabel			lbSetOptionName;		// 세트옵션 명칭
	[SerializeField]
	private UILabel			lbSetOptionValue;		// 세트옵션 수치
	[SerializeField]
	private UISprite[]		spEquipParts;			// SetEquipment_1~3 스프라이트 3개

	/// <summary>
	/// Makes the open sound play only on the first SetEquip after Click_Close; switching items
	/// while open stays silent.
	/// </summary>
	private bool			bOpen;
	/// <summary>
	/// Computed in Click_Release and read by Callback_Release; 0 means a free release.
	/// </summary>
	private int				releaseCost;

	private Hero_Item		scItem;
	private Hero_Item_Inven	selectInven;
	private S_EquipInfo		currEquip;


	// event fucntions.
	private void OnDisable()
	{
		// Drops the highlight on the selected slot so no slot stays marked after the tooltip
		// hides.
		if (selectInven != null)
		{
			selectInven.Select = false;
		}

		selectInven = null;
		currEquip = null;
	}


	// public functions
	public void SetEquip(Hero_Item ui, S_EquipInfo info, Hero_Item_Inven callInven)
	{
		scItem = ui;
		currEquip = info;

		// Upgrading is disabled at max level.
		btnUpgrade.isEnabled = info.upgrade_count < GameInfoTable.MAX_EQUIP_UPGRADE_LEVEL;

		string equipName = info.equipInfo.GetEquipName;
		if (info.upgrade_count > 0) equipName += (" +" + info.upgrade_count);
		lbName.text = equipName;
		lbName.color = Utility.GetEquipNameColor(info.equipInfo.rarity);

		ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, currEquip.equipInfo.icon_name);
		Utility.SetItemStar(spStar, currEquip.equipInfo);
		spBorder.spriteName = currEquip.equipInfo.GetEquipFrame;
		lbLevel.text = info.upgrade_count <= 0 ? string.Empty : ("+" + info.upgrade_count);

		Utility.SetEquipOption(info, lbOptionName, lbOptionValue);

		// 세트옵션
		if (info.equipInfo.series_id > 0)
		{
			// Number of pieces of this series in use; the first that many part sprites turn green
			// and the rest black.
			int equipCount = scItem.CheckEquipSetOption(info.equipInfo.series_id);
			for (int i = 0; i < spEquipParts.Length; i++)
			{
				if (i < equipCount)
				{
					spEquipParts[i].color = Color.green;
				}
				else
				{
					spEquipParts[i].color = Color.black;
				}
			}

			bool active = false;
			// The set bonus text is bright only with all three pieces; the label shows only if
			// Utility.SetEquipSetOption returns true.
			if (equipCount == 3 && spEquipParts.Length > 0)
			{
				active = true;
				lbSetOption.color = Color.white;
			}
			else
			{
				lbSetOption.color = UtilityColor.DisableEquipSetOptionColor;
			}

			lbSetOption.gameObject.SetActive(Utility.SetEquipSetOption(info.equipInfo.series_id, lbSetOptionName, lbSetOptionValue, active));
		}
		else
		{
			lbSetOption.gameObject.SetActive(false);
		}

		if (bOpen == false)
		{
			bOpen = true;
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_touch_popup_open);
		}

		// The previous slot is always deselected; a null callInven leaves no slot highlighted.
		if (selectInven != null)
		{
			selectInven.Select = false;
		}

		if (callInven != null)
		{
			selectInven = callInven;
			selectInven.Select = true;
		}
	}

	// 장착 장비를 벗었을 때
	public void UpdateEquip()
	{
		// Refreshes only the upgrade state, name, level and options; the icon, name colour and set
		// option stay as drawn. It does nothing when no item is shown.
		if (currEquip == null)
			return;

		btnUpgrade.isEnabled = currEquip.upgrade_count < GameInfoTable.MAX_EQUIP_UPGRADE_LEVEL;

		string equipName = currEquip.equipInfo.GetEquipName;
		if (currEquip.upgrade_count > 0) equipName += (" +" + currEquip.upgrade_count);
		lbName.text = equipName;

		lbLevel.text = currEquip.upgrade_count <= 0 ? string.Empty : ("+" + currEquip.upgrade_count);

		Utility.SetEquipOption(currEquip, lbOptionName, lbOptionValue);
	}

	public void Click_Upgrade()
	{
		// Blocked during the mounting tutorial; the upgrade tutorial is advanced before the window
		// opens.
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.MountingEquip))
			return;

		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(new TutorialType[] { TutorialType.UpgradeEquip, TutorialType.UpgradeEquip_Main }))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}

		EquipUpgradeUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EquipUpgradeUI, UI_ID.None) as EquipUpgradeUI;
		ui.SetUI(currEquip);
	}

	public void Click_Wear()
	{
		scItem.Click_Wear(currEquip);
	}

	public void Click_Release()
	{
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(new TutorialType[] { TutorialType.UpgradeEquip, TutorialType.UpgradeEquip_Main }))
		{
			return;
		}

		// Release is free while the release event is in the user's event list; otherwise the price
		// comes from grade and rarity.
		bool free = MonoSingleton<UserInfo>.Instance.EventList.ContainsKey(S_EventListInfo.EventType.EQUIP_RELEASE);
		if (free)
		{
			releaseCost = 0;
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAsk_Release_Equip_Free, Callback_Release, true);
		}
		else
		{
			releaseCost = EquipReleasePriceTable.GetEquipReleasePrice(currEquip.equipInfo.grade, currEquip.equipInfo.rarity);
			string msg = string.Format(MessageManager.GetMessage(MessageID.eAsk_Release_Equip), releaseCost);
			MonoSingleton<UIManager>.Instance.ShowDialog(msg, Callback_Release, true);
		}
	}

	private void Callback_Release(bool ok)
	{
		if (ok == false)
			return;

		// Local checks run before sending: there must be enough gold, and EquipSlot must exceed
		// the current equipment count.
		if (MonoSingleton<UserInfo>.Instance.Gold < releaseCost)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Gold, 2f);
			return;
		}

		if (MonoSingleton<UserInfo>.Instance.EquipSlot <= MonoSingleton<UserInfo>.Instance.EquipList.Count)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Equip_Slot, 2f);
			return;
		}

		// A cost of 0 sends the request as free.
		bool free = releaseCost == 0;
		TakeOffEquipPacket packet = new TakeOffEquipPacket(currEquip.uid, currEquip.EquipIndex, free);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet packet2) =>
		{
			TakeOffEquipPacket recv = new TakeOffEquipPacket(packet2);
			if (recv.ErrorCode == ServerError.SUCCESS)
			{
				// Only status 0 updates the user's equipment and the HeroUI. Statuses 1 and 2 sync
				// the local event list, so the next Click_Release picks the right price.
				if (recv.Status == 0)	// 이제 비용 소모 해제
				{
					MonoSingleton<UserInfo>.Instance.ReleaseEquip(false, currEquip.uid);
					HeroUI hui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
					hui.GetItem.Res_TakeOff_Equipment();
				}
				else if (recv.Status == 1)	// 이벤트 종료
				{
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eEvent_End_Free_Release_Equip_Event);
					MonoSingleton<UserInfo>.Instance.EventList.Remove(S_EventListInfo.EventType.EQUIP_RELEASE);
				}
				else if (recv.Status == 2)	// 이벤트 시작
				{
					MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eEvent_Progress_Free_Release_Equip_Event);
					S_EventListInfo info = new S_EventListInfo();
					info.type = S_EventListInfo.EventType.EQUIP_RELEASE;
					MonoSingleton<UserInfo>.Instance.EventList.Add(info.type, info);
				}
				else if (recv.Status == 3)	// 재화 부족으로 실패
				{
					MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Gold, 2f);
				}
				else if (recv.Status == 4)	// 슬롯 부족으로 해체 실패
				{
					MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Equip_Slot, 2f);
				}
			}
		});
	}

	public void Click_Sell()
	{
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.MountingEquip))
			return;

		// Price depends on grade, rarity and upgrade count.
		int price = EquipSellPriceTable.GetEquipSellPrice(currEquip.equipInfo.grade, currEquip.equipInfo.rarity, currEquip.upgrade_count);

		SellUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SellUI, UI_ID.None) as SellUI;
		ui.Set(MessageManager.GetMessage(MessageID.eAsk_Card_Sell), price, Callback_Sell, true);
	}

	private void Callback_Sell(bool ok)
	{
		if (ok == false)
			return;

		SellEquipPacket packet = new SellEquipPacket(currEquip.uid, currEquip.equipInfo.index, currEquip.upgrade_count);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet packet2) =>
		{
			SellEquipPacket recvPacket = new SellEquipPacket(packet2);
			if (recvPacket.ErrorCode == ServerError.SUCCESS)
			{
				// After a successful sell, the sell window closes and the item is removed before
				// HeroUI refreshes.
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.SellUI, true);
				MonoSingleton<UserInfo>.Instance.RemoveEquip(currEquip.uid);
				HeroUI hui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
				hui.GetItem.Res_Sell_Equipment();
			}
		});
	}

	public void Click_Close()
	{
		// Resetting bOpen lets the next SetEquip play the open sound again.
		bOpen = false;
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_touch_popup_close);
		NGUITools.SetActive(gameObject, false);
	}
}
