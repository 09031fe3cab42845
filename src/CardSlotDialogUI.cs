/*
 * A purchase dialog that extends either the hero card slots or the hero archive slots. SetUI
 * records the type and fills the title, text, price and slot counter. Click_OK checks the player's
 * cash against that price and sends the matching purchase request. On a response where both error
 * code and status are 0, it shows a notice, refreshes whichever related screens are present, and
 * closes itself; any other response leaves the dialog open.
 */
using UnityEngine;

public class CardSlotDialogUI : UIBase
{
	public enum UI_Type
	{
		CARD_SLOT,
		ARCHIVE_SLOT
	}

	[SerializeField]
	private UILabel lbTitle;

	[SerializeField]
	private UILabel lbCost;

	[SerializeField]
	private UILabel lbContent;

	[SerializeField]
	private UILabel lbSlotCount;

	private CardSlotDialogUI.UI_Type mType;

	/// <summary>
	/// The price is set by SetUI and checked by Click_OK, so SetUI must be called before OK is
	/// pressed.
	/// </summary>
	private int mPrice;

	public void SetUI(CardSlotDialogUI.UI_Type type)
	{
		this.mType = type;
		switch (type)
		{
		case CardSlotDialogUI.UI_Type.CARD_SLOT:
			this.SetCardSlot();
			break;
		case CardSlotDialogUI.UI_Type.ARCHIVE_SLOT:
			this.SetCardArchiveSlot();
			break;
		}
	}

	private void SetCardSlot()
	{
		this.lbTitle.text = MessageManager.GetMessage(MessageID.eDeckSetting_Add_Hero_Slot);
		this.lbContent.text = MessageManager.GetMessage(MessageID.eDeckSetting_SlotExtend);
		// CardSlot_IncPrice times five; a value of 10 gives a price of 50.
		this.mPrice = MonoSingleton<UserInfo>.Instance.CardSlot_IncPrice * 5;
		this.lbCost.text = "x " + this.mPrice;
		// Both numbers are zero-padded to three digits, so 5 of 20 shows as "(005/020)".
		this.lbSlotCount.text = string.Format("({0:000}/{1:000})", MonoSingleton<UserInfo>.Instance.CSB, MonoSingleton<UserInfo>.Instance.MaxAddSlot);
	}

	private void SetCardArchiveSlot()
	{
		this.lbTitle.text = MessageManager.GetMessage(MessageID.eHeroArchive_SlotAdd_Title);
		this.lbContent.text = MessageManager.GetMessage(MessageID.eHeroArchive_SlotAdd_Content);
		this.mPrice = ArchiveCardTable.GetArchivePrice;
		this.lbCost.text = "x " + this.mPrice;
		this.lbSlotCount.text = string.Format("({0:000}/{1:000})", MonoSingleton<UserInfo>.Instance.CardArchiveSlot, ArchiveCardTable.MAX_ARCHIVE_COUNT);
	}

	public void Click_OK()
	{
		// Cash below the price stops here with a notice and no request.
		if (MonoSingleton<UserInfo>.Instance.Cash < this.mPrice)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Cash, 2f);
			return;
		}
		switch (this.mType)
		{
		case CardSlotDialogUI.UI_Type.CARD_SLOT:
			this.Send_CardSlot();
			break;
		case CardSlotDialogUI.UI_Type.ARCHIVE_SLOT:
			this.Send_CardArchiveSlot();
			break;
		}
	}

	private void Send_CardSlot()
	{
		BuyCardSlotPacket packet = new BuyCardSlotPacket();
		MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet p)
		{
			BuyCardSlotPacket buyCardSlotPacket = new BuyCardSlotPacket(p);
			if (buyCardSlotPacket.ErrorCode == 0 && buyCardSlotPacket.Status == 0)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEncrease_Hero_Slot, 2f);
				HeroUI heroUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
				if (heroUI != null)
				{
					heroUI.Res_Buy_Card_Slot();
				}
				DeckSettingUI deckSettingUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.DeckSettingUI, false) as DeckSettingUI;
				if (deckSettingUI != null)
				{
					deckSettingUI.Res_Buy_Card_Slot();
				}
				// The hero and deck screens are each refreshed if present, before the dialog
				// closes.
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardSlotDialogUI, base.IsCloseDestroy);
			}
		});
	}

	private void Send_CardArchiveSlot()
	{
		AddCardArchiveSlotPacket packet = new AddCardArchiveSlotPacket();
		MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet p)
		{
			AddCardArchiveSlotPacket addCardArchiveSlotPacket = new AddCardArchiveSlotPacket(p);
			if (addCardArchiveSlotPacket.ErrorCode == 0 && addCardArchiveSlotPacket.Status == 0)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEncrease_HeroArchive_Slot, 2f);
				HeroArchiveUI heroArchiveUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroArchiveUI, false) as HeroArchiveUI;
				if (heroArchiveUI != null)
				{
					heroArchiveUI.Update_List(false);
				}
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardSlotDialogUI, base.IsCloseDestroy);
			}
		});
	}
}
