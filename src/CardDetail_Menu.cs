/*
 * Drives the action buttons of a hero card's detail view: sell, set as leader (representative),
 * lock toggle and reviews. Update_UI must run first because every handler reads the card it
 * stores. Selling passes guards for the leader, deck membership and lock before a sell dialog
 * whose confirmation sells the card and closes the detail view. Leader and lock changes are
 * confirmed in a dialog and sent to the server. On success they update the shared user state, the
 * markers here and the first open deck or hero screen found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CardDetail_Menu : MonoBehaviour
{
	[SerializeField]
	private Transform tfSell;

	[SerializeField]
	private Transform tfRep;

	[SerializeField]
	private Transform tfLock;

	[SerializeField]
	private GameObject goDisableSell;

	[SerializeField]
	private GameObject goDisableLock;

	[SerializeField]
	private GameObject goDisableRep;

	[SerializeField]
	private GameObject goRepOn;

	[SerializeField]
	private GameObject goLockOn;

	private UserCardInfo mUserCardInfo;

	/// <summary>
	/// True only when the buttons may act; it also decides button heights and the disabled
	/// overlays.
	/// </summary>
	private bool mIsBtnEnable;

	public void Update_UI(UserCardInfo userCard)
	{
		this.mUserCardInfo = userCard;
		bool isOwned = MonoSingleton<UserInfo>.Instance.IsHaveCard(this.mUserCardInfo.UniqueIndex, 0L);
		// Buttons are usable only for a card the player owns, while the archive screen is closed
		// and at least one of the five team-building or hero screens is open.
		this.mIsBtnEnable = (isOwned && !MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.HeroArchiveUI) && (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.DeckSettingUI) || MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.HeroUI) || MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.WorldBattleReadyUI) || MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.EmpireConquestReadyUI) || MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.HeroTowerReadyUI)));
		// Enabled buttons sit at y 50 and disabled ones at y 0; x is kept.
		this.tfSell.localPosition = new Vector3(this.tfSell.localPosition.x, (float)((!this.mIsBtnEnable) ? 0 : 50), 0f);
		this.tfRep.localPosition = new Vector3(this.tfRep.localPosition.x, (float)((!this.mIsBtnEnable) ? 0 : 50), 0f);
		this.tfLock.localPosition = new Vector3(this.tfLock.localPosition.x, (float)((!this.mIsBtnEnable) ? 0 : 50), 0f);
		bool isLeader = this.mUserCardInfo.UniqueIndex == MonoSingleton<UserInfo>.Instance.RepresentativeCard;
		NGUITools.SetActive(this.goRepOn, isLeader);
		NGUITools.SetActive(this.goDisableSell, !this.mIsBtnEnable);
		NGUITools.SetActive(this.goDisableLock, !this.mIsBtnEnable);
		// The leader button is also disabled when this card already is the leader.
		NGUITools.SetActive(this.goDisableRep, !this.mIsBtnEnable || isLeader);
		this.Lock_Toggle(this.mUserCardInfo.IsLock);
	}

	public void OnClick_Sell()
	{
		// The current leader can never be sold.
		if (this.mUserCardInfo.UniqueIndex == MonoSingleton<UserInfo>.Instance.RepresentativeCard)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eCant_Sell_Leader, 2f);
			return;
		}
		List<int> usedDeck = MonoSingleton<UserInfo>.Instance.GetUsedDeck(this.mUserCardInfo.UniqueIndex);
		// A non-null list means the card sits in at least one deck; the notice names each deck and
		// the sale stops there.
		if (usedDeck != null)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("[F9A417]");
			for (int i = 0; i < usedDeck.Count; i++)
			{
				if (i > 0)
				{
					stringBuilder.Append("/");
				}
				int deckId = usedDeck[i];
				// Ids 99 and 101 to 103 map to the named attack and defence deck messages, and any
				// other id is shown as a numbered attack deck. A list of 99 and 2 therefore reads
				// "<attack deck>/<deck 2>" inside the color tag.
				if (deckId == 99)
				{
					stringBuilder.Append(MessageManager.GetMessage(MessageID.eDeckSetting_AttackDeck));
				}
				else if (deckId == 101)
				{
					stringBuilder.Append(MessageManager.GetMessage(MessageID.eDeckSetting_East_DefenceDeck));
				}
				else if (deckId == 102)
				{
					stringBuilder.Append(MessageManager.GetMessage(MessageID.eDeckSetting_West_DefenceDeck));
				}
				else if (deckId == 103)
				{
					stringBuilder.Append(MessageManager.GetMessage(MessageID.eDeckSetting_Coloseeum_DefenceDeck));
				}
				else
				{
					stringBuilder.Append(MessageManager.GetMessage(MessageID.eBattleReady_AttackDeck_Num, new object[]
					{
						deckId
					}));
				}
			}
			stringBuilder.Append("[-]");
			string message = MessageManager.GetMessage(MessageID.eCant_Used_Hero, new object[]
			{
				stringBuilder.ToString()
			});
			MonoSingleton<UIManager>.Instance.ShowNotice(message, 2f);
		}
		else if (this.mUserCardInfo.IsLock)
		{
			CardInfo getCardInfo = this.mUserCardInfo.GetCardInfo;
			string message2 = MessageManager.GetMessage(MessageID.eAsk_Can_Not_Sell_Lock, new object[]
			{
				getCardInfo.GetName,
				getCardInfo.grade
			});
			// A locked card needs confirmation; accepting unlocks it through Req_Lock, whose
			// success callback then opens the sell dialog.
			MonoSingleton<UIManager>.Instance.ShowDialog(message2, delegate(bool isOk)
			{
				if (isOk)
				{
					this.Req_Lock(new Action(this.Show_SellUI));
				}
			}, true);
		}
		else
		{
			this.Show_SellUI();
		}
	}

	private void Show_SellUI()
	{
		SellUI sellUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SellUI, UI_ID.None) as SellUI;
		int cardCost = CardCostTable.GetCardCost(this.mUserCardInfo.GetCardInfo.grade);
		// Grade 4 and above get an extra confirmation, after which Check_WearEquip asks again
		// about worn equipment before selling.
		if (this.mUserCardInfo.GetCardInfo.grade >= 4)
		{
			sellUI.Set(MessageManager.GetMessage(MessageID.eAsk_Card_Sell_4Grade), cardCost, new Action<bool>(this.Check_WearEquip), true);
		}
		else if (this.mUserCardInfo.WearEquipList.Count > 0)
		{
			sellUI.Set(MessageManager.GetMessage(MessageID.eAsk_Card_Sell_Equip), cardCost, new Action<bool>(this.Callback_Sell), true);
		}
		else
		{
			sellUI.Set(MessageManager.GetMessage(MessageID.eAsk_Card_Sell), cardCost, new Action<bool>(this.Callback_Sell), true);
		}
	}

	private void Check_WearEquip(bool ok)
	{
		if (!ok)
		{
			return;
		}
		// The equipment warning is repeated only when items are worn; otherwise the sale goes
		// straight through.
		if (this.mUserCardInfo.WearEquipList.Count > 0)
		{
			int cardCost = CardCostTable.GetCardCost(this.mUserCardInfo.GetCardInfo.grade);
			SellUI sellUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SellUI, UI_ID.None) as SellUI;
			sellUI.Set(MessageManager.GetMessage(MessageID.eAsk_Card_Sell_Equip), cardCost, new Action<bool>(this.Callback_Sell), true);
		}
		else
		{
			this.Callback_Sell(true);
		}
	}

	private void Callback_Sell(bool ok)
	{
		if (!ok)
		{
			return;
		}
		UserInfo instance = MonoSingleton<UserInfo>.Instance;
		// SellCards takes a map from unique index to card, so a single sale is a one-entry map.
		Dictionary<long, UserCardInfo> cards = new Dictionary<long, UserCardInfo>();
		cards.Add(this.mUserCardInfo.UniqueIndex, this.mUserCardInfo);
		instance.SellCards(cards, delegate
		{
			// After the sale the detail view is closed through its escape handler, if it is still
			// present.
			CardDetailUI cardDetailUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.CardDetailUI, false) as CardDetailUI;
			if (cardDetailUI != null)
			{
				cardDetailUI.Event_ESC();
			}
		});
	}

	public void OnCheck_Rep()
	{
		string message = MessageManager.GetMessage(MessageID.eAsk_Change_Leader, new object[]
		{
			this.mUserCardInfo.GetCardInfo.GetName,
			this.mUserCardInfo.GetCardInfo.grade
		});
		MonoSingleton<UIManager>.Instance.ShowDialog(message, delegate(bool result)
		{
			if (result)
			{
				// Captured before the request so the refreshed screen can move its leader marker
				// from the old card to this one.
				long old_uid = MonoSingleton<UserInfo>.Instance.RepresentativeCard;
				SetRepresentativeCardPacket packet = new SetRepresentativeCardPacket(this.mUserCardInfo.UniqueIndex);
				MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet p)
				{
					SetRepresentativeCardPacket setRepresentativeCardPacket = new SetRepresentativeCardPacket(p);
					// Nothing changes locally unless the server returns error code 0.
					if (setRepresentativeCardPacket.ErrorCode == 0)
					{
						string message2 = MessageManager.GetMessage(MessageID.eMsg_Change_Leader, new object[]
						{
							this.mUserCardInfo.GetCardInfo.GetName,
							this.mUserCardInfo.GetCardInfo.grade
						});
						MonoSingleton<UIManager>.Instance.ShowNotice(message2, 2f);
						MonoSingleton<UserInfo>.Instance.RepresentativeCard = this.mUserCardInfo.UniqueIndex;
						NGUITools.SetActive(this.goRepOn, true);
						// Only the first screen found in this order is refreshed; the hero tower
						// screen must also report IsOpen.
						DeckSettingUI deckSettingUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.DeckSettingUI, false) as DeckSettingUI;
						if (deckSettingUI != null)
						{
							deckSettingUI.Res_Set_Representative_Card(old_uid, this.mUserCardInfo.UniqueIndex);
							return;
						}
						HeroUI heroUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
						if (heroUI != null)
						{
							heroUI.Res_Set_Representative_Card(old_uid, this.mUserCardInfo.UniqueIndex);
							return;
						}
						WorldBattleReadyUI worldBattleReadyUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.WorldBattleReadyUI, false) as WorldBattleReadyUI;
						if (worldBattleReadyUI != null)
						{
							worldBattleReadyUI.Res_Set_Representative_Card(old_uid, this.mUserCardInfo.UniqueIndex);
							return;
						}
						EmpireConquestReadyUI empireConquestReadyUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestReadyUI, false) as EmpireConquestReadyUI;
						if (empireConquestReadyUI != null)
						{
							empireConquestReadyUI.Res_Set_Representative_Card(old_uid, this.mUserCardInfo.UniqueIndex);
							return;
						}
						HeroTowerReadyUI heroTowerReadyUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroTowerReadyUI, false) as HeroTowerReadyUI;
						if (heroTowerReadyUI != null && heroTowerReadyUI.IsOpen)
						{
							heroTowerReadyUI.Res_Set_Representative_Card(old_uid, this.mUserCardInfo.UniqueIndex);
						}
					}
				});
			}
		}, true);
	}

	public void OnCheck_Lock()
	{
		// The question matches the action: a locked card is asked about unlocking, an unlocked one
		// about locking.
		string message = MessageManager.GetMessage((!this.mUserCardInfo.IsLock) ? MessageID.eAsk_LockCard : MessageID.eAsk_UnLockCard, new object[]
		{
			this.mUserCardInfo.GetCardInfo.GetName,
			this.mUserCardInfo.GetCardInfo.grade
		});
		MonoSingleton<UIManager>.Instance.ShowDialog(message, delegate(bool result)
		{
			if (result)
			{
				this.Req_Lock(null);
			}
		}, true);
	}

	private void Req_Lock(Action callback = null)
	{
		// Requests the opposite of the current lock state.
		LockCardPacket packet = new LockCardPacket(this.mUserCardInfo.UniqueIndex, !this.mUserCardInfo.IsLock);
		MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet p)
		{
			// The response is parsed with mUserCardInfo, and the message and lock marker below
			// read IsLock only after that.
			LockCardPacket lockCardPacket = new LockCardPacket(p, this.mUserCardInfo);
			if (lockCardPacket.ErrorCode == 0)
			{
				string message = MessageManager.GetMessage((!this.mUserCardInfo.IsLock) ? MessageID.eSuccess_UnLockCard : MessageID.eSuccess_LockCard, new object[]
				{
					this.mUserCardInfo.GetCardInfo.GetName,
					this.mUserCardInfo.GetCardInfo.grade
				});
				MonoSingleton<UIManager>.Instance.ShowNotice(message, 2f);
				this.Lock_Toggle(this.mUserCardInfo.IsLock);
				if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.HeroUI))
				{
					HeroUI heroUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
					heroUI.Res_Lock(this.mUserCardInfo);
				}
				// The callback, such as Show_SellUI from the sell flow, runs only after a
				// successful change.
				if (callback != null)
				{
					callback.Invoke();
				}
			}
		});
	}

	private void Lock_Toggle(bool t)
	{
		NGUITools.SetActive(this.goLockOn, t);
	}

	public void OnClick_Review()
	{
		HeroBookReviewUI heroBookReviewUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroBookReviewUI, UI_ID.None) as HeroBookReviewUI;
		heroBookReviewUI.Set_Reviews(this.mUserCardInfo.GetCardInfo);
	}
}
