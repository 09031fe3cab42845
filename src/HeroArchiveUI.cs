/*
 * Shows the user's cards in two grids of five per row, owned cards and archived cards, and lets
 * the user move selected cards between them or sell them. Update_List copies a card dictionary
 * into a sorted display list and sets the row count of its recycle. The row callbacks Update_Have
 * and Update_Archive then fill each row from that list by cell index, and pad it with empty cells
 * up to the slot count. Item clicks come back through Res_ClickItem, which edits one of two move
 * selections or, in sell mode, the sell dictionary. Sell mode lasts exactly as long as
 * mSelectList_Sell is non-null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroArchiveUI : UIBase
{
	/// <summary>
	/// Number of cards in each HeroArchive_ItemSet row; row counts are divided by it and cell
	/// indexes are multiplied by it.
	/// </summary>
	private const int COLUMN_COUNT = 5;

	/// <summary>
	/// Upper limit on mSelectList_Sell entries; Res_ClickItem shows a notice instead of adding a
	/// card once this many are chosen.
	/// </summary>
	private const int MAX_SELL_COUNT = 120;

	private const string MSG_COUNT = "{0}/{1}";

	/// <summary>
	/// Used once a count reaches its limit; the bracketed prefix is an NGUI color tag that colors
	/// only the first number.
	/// </summary>
	private const string MSG_COUNT_FULL = "[fa8401]{0}[-]/{1}";

	[SerializeField]
	private UIScrollView scrollHave;

	[SerializeField]
	private UIScrollView scrollArchive;

	[SerializeField]
	private UIRecycle recycleHave;

	[SerializeField]
	private UIRecycle recycleArchive;

	[SerializeField]
	private UIButton btnArchiving;

	[SerializeField]
	private UIButton btnGetting;

	[SerializeField]
	private UILabel lbCount_Have;

	[SerializeField]
	private UILabel lbCount_Archive;

	[SerializeField]
	private UIButton btnSell;

	[SerializeField]
	private UIButton btnCancel;

	[SerializeField]
	private UILabel lbSelectCount_Have;

	[SerializeField]
	private UILabel lbSelectCount_Archive;

	/// <summary>
	/// Row components of each recycle, indexed by the wrapIndex passed to the row callbacks.
	/// </summary>
	private HeroArchive_ItemSet[] mHaveCycle;

	private HeroArchive_ItemSet[] mArchiveCycle;

	/// <summary>
	/// Sorted copies of the card dictionaries, refilled by Update_List; the row callbacks read
	/// cards from these lists by cell index.
	/// </summary>
	private List<UserCardInfo> mShowHave = new List<UserCardInfo>();

	private List<UserCardInfo> mShowArchive = new List<UserCardInfo>();

	/// <summary>
	/// Unique indexes of cards picked for moving; HeroArchive_Item reads them through the public
	/// getters to draw its highlight.
	/// </summary>
	private HashSet<long> mSelectList_Have = new HashSet<long>();

	private HashSet<long> mSelectList_Archive = new HashSet<long>();

	/// <summary>
	/// Cards chosen for sale, keyed by unique index; null outside sell mode.
	/// </summary>
	private Dictionary<long, UserCardInfo> mSelectList_Sell;

	public HashSet<long> GetSelectList_Have
	{
		get
		{
			return this.mSelectList_Have;
		}
	}

	public HashSet<long> GetSelectList_Archive
	{
		get
		{
			return this.mSelectList_Archive;
		}
	}

	public Dictionary<long, UserCardInfo> GetSelectList_Sell
	{
		get
		{
			return this.mSelectList_Sell;
		}
	}

	public bool IsSellMode
	{
		get
		{
			return this.mSelectList_Sell != null;
		}
		set
		{
			// Setting the current value again returns here, so a repeated call keeps any existing
			// sell selection.
			if (this.IsSellMode == value)
			{
				return;
			}
			if (value)
			{
				// Entering sell mode empties both move selections and refreshes both arrow labels,
				// so they read 0 and the move buttons turn off.
				this.mSelectList_Sell = new Dictionary<long, UserCardInfo>();
				this.mSelectList_Have.Clear();
				this.mSelectList_Archive.Clear();
				this.Update_Arrow(true);
				this.Update_Arrow(false);
			}
			else
			{
				this.mSelectList_Sell = null;
			}
			this.UpdateSell();
			this.recycleHave.UpdatePosition();
			this.recycleArchive.UpdatePosition();
		}
	}

	/// <summary>
	/// Must run before Open: it registers the row callbacks and gives each row five columns.
	/// Passing true to GetComponentsInChildren also collects inactive rows.
	/// </summary>
	public override void Create()
	{
		base.Create();
		this.recycleHave.Create(new UIRecycle.OnUpdateItem(this.Update_Have));
		this.mHaveCycle = this.recycleHave.GetComponentsInChildren<HeroArchive_ItemSet>(true);
		for (int i = 0; i < this.mHaveCycle.Length; i++)
		{
			this.mHaveCycle[i].Create(HeroArchiveUI.COLUMN_COUNT);
		}
		this.recycleArchive.Create(new UIRecycle.OnUpdateItem(this.Update_Archive));
		this.mArchiveCycle = this.recycleArchive.GetComponentsInChildren<HeroArchive_ItemSet>(true);
		for (int j = 0; j < this.mArchiveCycle.Length; j++)
		{
			this.mArchiveCycle[j].Create(HeroArchiveUI.COLUMN_COUNT);
		}
	}

	public override void Open()
	{
		base.Open();
		// Move selections reset on every open; the sell dictionary is left as it is.
		this.mSelectList_Have.Clear();
		this.mSelectList_Archive.Clear();
		this.Update_UI();
	}

	public void Update_UI()
	{
		this.Update_List(true);
		this.Update_List(false);
		this.UpdateSell();
	}

	/// <summary>
	/// true picks the owned side and false the archive side. Example: CardSlot 23 with 20 owned
	/// cards gives "20/23" and (23-1)/5+1 = 5 rows.
	/// </summary>
	public void Update_List(bool have_archive)
	{
		Dictionary<long, UserCardInfo> cards = (!have_archive) ? MonoSingleton<UserInfo>.Instance.CardArchiveList : MonoSingleton<UserInfo>.Instance.CardList;
		List<UserCardInfo> shown = (!have_archive) ? this.mShowArchive : this.mShowHave;
		int slotCount = (!have_archive) ? MonoSingleton<UserInfo>.Instance.CardArchiveSlot : MonoSingleton<UserInfo>.Instance.CardSlot;
		UILabel countLabel = (!have_archive) ? this.lbCount_Archive : this.lbCount_Have;
		UIRecycle recycle = (!have_archive) ? this.recycleArchive : this.recycleHave;
		shown.Clear();
		shown.AddRange(cards.Values);
		shown.Sort(new Comparison<UserCardInfo>(this.Sort_Slot));
		int count = shown.Count;
		// Fullness and the label use the slot count before it is raised below.
		bool isFull = count >= slotCount;
		countLabel.text = string.Format((!isFull) ? HeroArchiveUI.MSG_COUNT : HeroArchiveUI.MSG_COUNT_FULL, count, slotCount);
		int rowCount = 0;
		// With a slot count of zero the recycle gets no rows, even if cards exist.
		if (slotCount > 0)
		{
			if (have_archive)
			{
				// Owned cards can exceed the slot count, so rows cover whichever is larger. This
				// keeps the row count equal to the cell count used by Update_Have.
				slotCount = Mathf.Max(slotCount, MonoSingleton<UserInfo>.Instance.CardList.Count);
			}
			// Ceiling division: 23 or 25 slots give 5 rows, and 26 gives 6.
			rowCount = (slotCount - 1) / HeroArchiveUI.COLUMN_COUNT + 1;
		}
		recycle.SetMaxCount = rowCount;
		recycle.ResetPosition();
		this.Update_Arrow(have_archive);
	}

	/// <summary>
	/// Shows one side's selection count against MAX_SELECT_COUNT. The button that moves that side's
	/// selection is enabled only when at least one card is selected; the owned side uses
	/// btnArchiving.
	/// </summary>
	private void Update_Arrow(bool have_archive)
	{
		HashSet<long> selected = (!have_archive) ? this.mSelectList_Archive : this.mSelectList_Have;
		UILabel selectCountLabel = (!have_archive) ? this.lbSelectCount_Archive : this.lbSelectCount_Have;
		UIButton moveButton = (!have_archive) ? this.btnGetting : this.btnArchiving;
		int count = selected.Count;
		bool isFull = count >= ArchiveCardTable.MAX_SELECT_COUNT;
		selectCountLabel.text = string.Format((!isFull) ? HeroArchiveUI.MSG_COUNT : HeroArchiveUI.MSG_COUNT_FULL, count, ArchiveCardTable.MAX_SELECT_COUNT);
		moveButton.isEnabled = (count > 0);
	}

	/// <summary>
	/// Sort order is higher grade first, then more limit breaks, then higher level, then lower card
	/// index, then lower unique index. Only identical unique indexes compare as 0.
	/// </summary>
	private int Sort_Slot(UserCardInfo x, UserCardInfo y)
	{
		int compare = y.GetCardInfo.grade.CompareTo(x.GetCardInfo.grade);
		if (compare != 0)
		{
			return compare;
		}
		compare = y.BreakLimitCount.CompareTo(x.BreakLimitCount);
		if (compare != 0)
		{
			return compare;
		}
		compare = y.Level.CompareTo(x.Level);
		if (compare != 0)
		{
			return compare;
		}
		compare = x.GetCardInfo.index.CompareTo(y.GetCardInfo.index);
		if (compare != 0)
		{
			return compare;
		}
		compare = x.UniqueIndex.CompareTo(y.UniqueIndex);
		if (compare != 0)
		{
			return compare;
		}
		return compare;
	}

	private void Update_Have(GameObject go, int wrapIndex, int realIndex)
	{
		// Must match the row count from Update_List: the larger of the owned count and the owned
		// slot count.
		int cellCount = Mathf.Max(MonoSingleton<UserInfo>.Instance.CardList.Count, MonoSingleton<UserInfo>.Instance.CardSlot);
		int lastRow = (cellCount - 1) / HeroArchiveUI.COLUMN_COUNT;
		// Rows past the last one return before Clear, so they keep their old content.
		if (lastRow < realIndex)
		{
			return;
		}
		HeroArchive_ItemSet row = this.mHaveCycle[wrapIndex];
		row.Clear();
		int cell = realIndex * HeroArchiveUI.COLUMN_COUNT;
		int rowEnd = cell + HeroArchiveUI.COLUMN_COUNT;
		int index = 0;
		// Example with 23 cells: row 4 covers cells 20 to 24, but the loop stops at 23, so it
		// fills only three positions. Cells past the end of mShowHave become empty slots.
		while (cell < rowEnd && cell < cellCount)
		{
			if (this.mShowHave.Count <= cell)
			{
				row.AddEmpty(index);
			}
			else
			{
				row.AddArchiveItem(index, this.mShowHave[cell], this, true);
			}
			cell++;
			index++;
		}
	}

	private void Update_Archive(GameObject go, int wrapIndex, int realIndex)
	{
		int cardArchiveSlot = MonoSingleton<UserInfo>.Instance.CardArchiveSlot;
		// Bounded only by the archive slot count, so archived cards beyond that count get no cell.
		int lastRow = (cardArchiveSlot - 1) / HeroArchiveUI.COLUMN_COUNT;
		if (lastRow < realIndex)
		{
			return;
		}
		HeroArchive_ItemSet row = this.mArchiveCycle[wrapIndex];
		row.Clear();
		int cell = realIndex * HeroArchiveUI.COLUMN_COUNT;
		int rowEnd = cell + HeroArchiveUI.COLUMN_COUNT;
		int index = 0;
		while (cell < rowEnd && cell < cardArchiveSlot)
		{
			if (this.mShowArchive.Count <= cell)
			{
				row.AddEmpty(index);
			}
			else
			{
				row.AddArchiveItem(index, this.mShowArchive[cell], this, false);
			}
			cell++;
			index++;
		}
	}

	/// <summary>
	/// The sell button is always visible. In sell mode it is enabled only once a card is chosen,
	/// and the cancel button shows. Outside sell mode it stays enabled, because pressing it enters
	/// sell mode.
	/// </summary>
	private void UpdateSell()
	{
		NGUITools.SetActive(this.btnSell.gameObject, true);
		if (this.IsSellMode)
		{
			this.btnSell.isEnabled = (this.mSelectList_Sell.Count > 0);
			NGUITools.SetActive(this.btnCancel.gameObject, true);
		}
		else
		{
			this.btnSell.isEnabled = true;
			NGUITools.SetActive(this.btnCancel.gameObject, false);
		}
	}

	/// <summary>
	/// Called by an item before it redraws its own highlight, so the sets must already hold the new
	/// state when this returns.
	/// </summary>
	public void Res_ClickItem(HeroArchive_Item item)
	{
		long uniqueIndex = item.GetUserCardInfo.UniqueIndex;
		if (this.IsSellMode)
		{
			if (this.mSelectList_Sell.ContainsKey(uniqueIndex))
			{
				this.mSelectList_Sell.Remove(uniqueIndex);
			}
			else if (item.IsSellAble)
			{
				if (this.mSelectList_Sell.Count >= HeroArchiveUI.MAX_SELL_COUNT)
				{
					MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eMaterialFull, 2f);
					return;
				}
				this.mSelectList_Sell.Add(uniqueIndex, item.GetUserCardInfo);
			}
			this.UpdateSell();
		}
		else
		{
			HashSet<long> selected = (!item.IsHave) ? this.mSelectList_Archive : this.mSelectList_Have;
			if (selected.Contains(uniqueIndex))
			{
				selected.Remove(uniqueIndex);
			}
			else if (selected.Count < ArchiveCardTable.MAX_SELECT_COUNT)
			{
				selected.Add(uniqueIndex);
			}
			this.Update_Arrow(item.IsHave);
		}
	}

	public void onClick_Archiving()
	{
		if (this.mSelectList_Have.Count <= 0)
		{
			this.Update_Arrow(true);
			return;
		}
		// Checks archive capacity first: with 50 archive slots, 45 archived and 6 selected, 51 >
		// 50 shows the notice and nothing is sent.
		if (this.mSelectList_Have.Count + this.mShowArchive.Count > MonoSingleton<UserInfo>.Instance.CardArchiveSlot)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Move_To_Archive, 2f);
			return;
		}
		ArchiveCardPacket packet = new ArchiveCardPacket(this.mSelectList_Have);
		MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet response)
		{
			// The callback reads the selection set when the response arrives. On a nonzero error
			// code the selection and lists stay unchanged.
			ArchiveCardPacket archiveCardPacket = new ArchiveCardPacket(response, this.mSelectList_Have);
			if (archiveCardPacket.ErrorCode == 0)
			{
				HeroUI heroUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
				heroUI.Res_Archive(true, this.mSelectList_Have);
				this.mSelectList_Have.Clear();
				this.Update_UI();
			}
		});
	}

	public void onClick_Getting()
	{
		if (this.mSelectList_Archive.Count <= 0)
		{
			this.Update_Arrow(false);
			return;
		}
		// Same capacity check against the owned slot count, counting cards already owned.
		if (this.mSelectList_Archive.Count + this.mShowHave.Count > MonoSingleton<UserInfo>.Instance.CardSlot)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Move_To_Hero_Slot, 2f);
			return;
		}
		UnArchiveCardPacket packet = new UnArchiveCardPacket(this.mSelectList_Archive);
		MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet response)
		{
			UnArchiveCardPacket unArchiveCardPacket = new UnArchiveCardPacket(response, this.mSelectList_Archive);
			if (unArchiveCardPacket.ErrorCode == 0)
			{
				HeroUI heroUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
				heroUI.Res_Archive(false, this.mSelectList_Archive);
				this.mSelectList_Archive.Clear();
				this.Update_UI();
			}
		});
	}

	public void onClick_AddArchiveSlot()
	{
		// Opens the slot dialog only while the archive is below MAX_ARCHIVE_COUNT.
		if (MonoSingleton<UserInfo>.Instance.CardArchiveSlot >= ArchiveCardTable.MAX_ARCHIVE_COUNT)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eCant_Add_Slot, 2f);
			return;
		}
		CardSlotDialogUI cardSlotDialogUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardSlotDialogUI, UI_ID.None) as CardSlotDialogUI;
		if (cardSlotDialogUI != null)
		{
			cardSlotDialogUI.SetUI(CardSlotDialogUI.UI_Type.ARCHIVE_SLOT);
		}
	}

	public void onClick_SellSelectCards()
	{
		// The first press only enters sell mode; a press while already in sell mode starts the
		// confirmation.
		if (!this.IsSellMode)
		{
			this.IsSellMode = true;
			return;
		}
		this.Show_SellUI();
	}

	/// <summary>
	/// Adds each chosen card's cost by grade, and flags whether any card is grade 4 or higher or
	/// wears equipment.
	/// </summary>
	private void Show_SellUI()
	{
		int cost = 0;
		bool is4Star = false;
		bool isEquip = false;
		foreach (KeyValuePair<long, UserCardInfo> current in this.mSelectList_Sell)
		{
			long key = current.Key;
			UserCardInfo value = current.Value;
			CardInfo cardInfo = value.GetCardInfo;
			cost += CardCostTable.GetCardCost(cardInfo.grade);
			is4Star = (is4Star || cardInfo.grade >= 4);
			isEquip = (isEquip || value.WearEquipList.Count > 0);
		}
		this.Show_SellUI(cost, is4Star, isEquip, true);
	}

	/// <summary>
	/// Chains confirmation dialogs; each OK clears its own flag and isQuestion, then recurses. A
	/// grade 4 card with equipment gets the grade warning, then the equipment warning, then sells.
	/// With neither flag only the plain question appears. Any refusal ends the chain without
	/// selling.
	/// </summary>
	private void Show_SellUI(int cost, bool is4Star, bool isEquip, bool isQuestion)
	{
		if (is4Star)
		{
			(MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SellUI, UI_ID.None) as SellUI).Set(MessageManager.GetMessage(MessageID.eAsk_Card_Sell_4Grade), cost, delegate(bool ok)
			{
				if (ok)
				{
					is4Star = (isQuestion = false);
					this.Show_SellUI(cost, is4Star, isEquip, isQuestion);
				}
			}, false);
		}
		else if (isEquip)
		{
			(MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SellUI, UI_ID.None) as SellUI).Set(MessageManager.GetMessage(MessageID.eAsk_Card_Sell_Equip), cost, delegate(bool ok)
			{
				if (ok)
				{
					isEquip = (isQuestion = false);
					this.Show_SellUI(cost, is4Star, isEquip, isQuestion);
				}
			}, false);
		}
		else if (isQuestion)
		{
			(MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SellUI, UI_ID.None) as SellUI).Set(MessageManager.GetMessage(MessageID.eAsk_Card_Sell), cost, delegate(bool ok)
			{
				if (ok)
				{
					isQuestion = false;
					this.Show_SellUI(cost, is4Star, isEquip, isQuestion);
				}
			}, false);
		}
		else
		{
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.SellUI, true);
			// onClick_CancelSell is passed as the completion action, so sell mode ends after
			// SellCards runs it.
			MonoSingleton<UserInfo>.Instance.SellCards(this.mSelectList_Sell, new Action(this.onClick_CancelSell));
		}
	}

	public void onClick_CancelSell()
	{
		this.IsSellMode = false;
	}

	/// <summary>
	/// Rebuilds both grids after a sale.
	/// </summary>
	public void Res_Sell_Card()
	{
		this.Update_UI();
	}
}
