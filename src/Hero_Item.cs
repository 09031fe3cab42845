/*
 * Drives the hero equipment screen: a grid of eighteen pooled inventory slots paged over the
 * user's equipment, three worn slots for the selected main card, two tooltips, sorting and a bulk
 * sell mode. Create runs once, on the first Set_UI. Update_UI then reloads the saved sort
 * settings, rebuilds mSortList from UserInfo and draws the current page. Slot components call back
 * into this class through Select_SellEquip and ShowEquipTooltip, and this class holds the shared
 * selection, page and mode state. Replies for wearing, selling and reloading update UserInfo
 * first, then re-sort before redrawing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hero_Item : MonoBehaviour
{
    /// <summary>
    /// Number of pooled inventory slots created in Create; one page holds this many items.
    /// </summary>
    private const int MAX_INVEN_SLOT = 18;

    [SerializeField] private Card_Deck mainCard;
    [SerializeField] private GameObject goEmpty;
    [SerializeField] private GameObject goWearParent;
    [SerializeField] private UIGrid gridInvenParent;

    /// <summary>
    /// Filled in Create. Update_InvenEquip takes its page size from this array's length.
    /// </summary>
    private Hero_Item_Inven[] mInvenUI = new Hero_Item_Inven[MAX_INVEN_SLOT];
    /// <summary>
    /// Worn-slot components found under goWearParent. The code indexes 0 to 2, matching the
    /// three-slot limit checked in Click_Wear.
    /// </summary>
    private Hero_Item_Wear[] mWearUI;
    /// <summary>
    /// Index 0 is the worn-equipment tooltip and index 1 the inventory tooltip, as chosen in
    /// ShowEquipTooltip. CloseTooltip takes these indexes plus one.
    /// </summary>
    [SerializeField] private Hero_Item_Tip[] scTip;

    /// <summary>
    /// The last worn equip and the last inventory equip passed to ShowEquipTooltip. The replace and
    /// wear requests read their uids, so an inventory item must have been shown before Click_Wear
    /// sends anything.
    /// </summary>
    private S_EquipInfo mSelectWearEquip;
    private S_EquipInfo mSelectInvenEquip;

    [SerializeField] private UILabel lbCount;
    [SerializeField] private GameObject prefInvenSlot;

    /// <summary>
    /// One-based page shown in the grid; clamped to mMaxPage whenever the grid is redrawn.
    /// </summary>
    private int mCurrPage = 1;
    private int mMaxPage = 1;

    [SerializeField] private UILabel lbPage;

    [SerializeField] private UISprite spSortUpDown;
    [SerializeField] private UILabel lbSortType;
    [SerializeField] private GameObject goSortRoot;
    private Hero_Item_Sort[] mSortUI;
    private bool mIsSortUp;
    private ItemSortType mSortType;
    /// <summary>
    /// Snapshot of the UserInfo.EquipList values in the current sort order. It is rebuilt only by
    /// Update_Sort and does not follow EquipList changes on its own.
    /// </summary>
    private List<S_EquipInfo> mSortList = new List<S_EquipInfo>();

    private struct ItemSortData
    {
        public S_EquipInfo info;
        public string sortName;
    }

    [SerializeField] private Transform tfEquipSlotSelect;
    /// <summary>
    /// True while worn slots are reparented under tfEquipSlotSelect, waiting for the user to pick
    /// which worn item to replace.
    /// </summary>
    private bool mIsEquipMode;

    [SerializeField] private GameObject goNormalButton;
    [SerializeField] private GameObject goSellModeButton;
    [SerializeField] private GameObject goSortMode;
    private bool mIsSellMode;
    public bool IsSlotSelectMode { get { return mIsEquipMode; } }
    public bool IsSellMode { get { return mIsSellMode; } }

    [SerializeField] private UILabel lbRate;
    [SerializeField] private UILabel lbRare;

    /// <summary>
    /// Sell filter thresholds. The arrow buttons keep each one between 1 and 4; they are loaded in
    /// InitSellOption and saved when sell mode is cancelled.
    /// </summary>
    private int mCurrGrade;
    private int mCurrRarity;

    private HeroUI mHeroUI;
    /// <summary>
    /// Guards the one-time slot creation in Create.
    /// </summary>
    private bool mIsInit;

    /// <summary>
    /// Runs once. It caches HeroUI, collects the worn and sort components (inactive ones included),
    /// instantiates the inventory slots under the grid and loads the saved sell filter.
    /// </summary>
    private void Create()
    {
        mIsInit = true;

        mHeroUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI) as HeroUI;

        mWearUI = goWearParent.GetComponentsInChildren<Hero_Item_Wear>(true);
        mSortUI = goSortRoot.GetComponentsInChildren<Hero_Item_Sort>(true);

        for (int i = 0; i < MAX_INVEN_SLOT; i++)
        {
            GameObject obj = UIInvert.AddChild(gridInvenParent.gameObject, prefInvenSlot);
            mInvenUI[i] = obj.GetComponent<Hero_Item_Inven>();
        }
        InitSellOption();
    }
    /// <summary>
    /// Entry point for showing the screen. Release_MainCard also calls it to redraw after the card
    /// is cleared.
    /// </summary>
    public void Set_UI()
    {
        if (mIsInit == false)
            Create();
        UpdateEquipCount();

        // Any pending replace selection is cancelled first, so the worn slots are back under
        // goWearParent before they are refilled.
        Close_SelectMode();
        NGUITools.SetActive(tfEquipSlotSelect.gameObject, false);
        mHeroUI.GetSlot.SetSlotType(HeroSlotViewType.ALL);

        if (mHeroUI.MainCard != null)
        {
            Set_MainCard();
        }
        else
        {
            NGUITools.SetActive(mainCard.gameObject, false);
            NGUITools.SetActive(goEmpty, true);

            // With no main card, all three worn slots are blanked.
            for (int i = 0; i < 3; i++)
            {
                mWearUI[i].SetEmpty();
            }
        }
    }
    /// <summary>
    /// The order matters: tooltips close, then sell mode is cancelled (which also saves the sell
    /// filter), then the saved sort settings are reloaded and the list re-sorted. Only after that
    /// is the page drawn from mSortList.
    /// </summary>
    public void Update_UI()
    {
        CloseTooltip(0);
        Click_SellModeCancel();
        Update_SortUI();
        Update_InvenEquip();
    }

    private void Update_SortUI()
    {
        // During the equip-mounting tutorial, the saved sort is overwritten with grade ascending
        // before it is read back below.
        if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.MountingEquip)
            == true)
        {
            MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.ITEM_SORT_TYPE, (int)ItemSortType.GRADE);
            MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.ITEM_SORT_UP, true);
        }
        mSortType = (ItemSortType)MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.ITEM_SORT_TYPE, (int)ItemSortType.GRADE);
        mIsSortUp = MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.ITEM_SORT_UP, false);

        // Indexed by the ItemSortType value, so its order must follow that enum's values.
        MessageID[] name = new MessageID[]
            {MessageID.eHero_Sort_Grade, MessageID.eHero_Sort_Get, MessageID.eHero_Sort_Type, MessageID.eHero_Atk, MessageID.eHero_Def, MessageID.eHero_Hp };

        spSortUpDown.flip = mIsSortUp == true ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
        lbSortType.text = MessageManager.GetMessage(name[(int)mSortType]);

        // Each sort button gets its type from its position, so the mSortUI order also follows
        // ItemSortType. State 0 marks an inactive button, 1 the active ascending one and 2 the
        // active descending one.
        for (int i = 0; i < mSortUI.Length; i++)
        {
            Hero_Item_Sort tx = mSortUI[i];
            int type = 0;
            if (mSortType == (ItemSortType)i)
                type = mIsSortUp == true ? 1 : 2;
            tx.SetItem(type, (ItemSortType)i, Event_SortItem);
        }
        Update_Sort();
    }
    private void Update_Sort()
    {
        // Copies the dictionary values into a new list, so sorting never reorders UserInfo's
        // storage.
        mSortList = new List<S_EquipInfo>(MonoSingleton<UserInfo>.Instance.EquipList.Values);
        mSortList.Sort(Sort_Equip);
    }
    private void Update_InvenEquip()
    {
        int slotNum = mInvenUI.Length;
        // Integer page count, never below one. With 18 slots, 0 items gives (-1)/18 = 0, so 1
        // page; 18 items give 1 page; 19 items give 18/18 + 1 = 2 pages.
        mMaxPage = (mSortList.Count - 1) / slotNum + 1;
        if (mCurrPage > mMaxPage)
            mCurrPage = mMaxPage;

        // First list index for the page; page 2 starts at index 18.
        int idx = (mCurrPage - 1) * slotNum;
        int i = 0;
        // Fills slots from the page's items, and the next loop blanks the slots left over. For
        // example, 20 items on page 2 fill slots 0 and 1 and blank slots 2 to 17.
        for (; idx < mSortList.Count && i < slotNum; i++, idx++)
        {
            mInvenUI[i].SetEquip(this, mSortList[idx]);
            // While sell mode is on, re-applying the checkbox here resets each filled slot to
            // unchecked.
            mInvenUI[i].ShowCheck(mIsSellMode);
        }
        for (; i < slotNum; i++)
            mInvenUI[i].SetEmpty();

        Update_PageNum();
    }
    private void Update_PageNum()
    {
        lbPage.text = string.Format("{0}/{1}", mCurrPage, mMaxPage);
    }

    /// <summary>
    /// Shows the selected card, refreshes the hero slot list, fills the worn slots and closes the
    /// worn tooltip. It then advances either of two equip tutorials if one is running.
    /// </summary>
    public void Set_MainCard()
    {
        mainCard.SetCard(mHeroUI.MainCard, true);
        mHeroUI.GetSlot.UpdateSlot();

        NGUITools.SetActive(mainCard.gameObject, true);
        NGUITools.SetActive(goEmpty, false);
        Update_SetEquip();
        
        CloseTooltip(1);

        if (MonoSingleton<TutorialManager>.Instance.IsPlaying(
            TutorialType.MountingEquip, TutorialType.UpgradeEquip_Main) == true)
        {
            MonoSingleton<TutorialManager>.Instance.NextTutorial();
        }
    }
    /// <summary>
    /// Fills worn slots in list order and blanks the rest up to three; a card wearing one item uses
    /// slot 0 only.
    /// </summary>
    private void Update_SetEquip()
    {
        if (mHeroUI.MainCard == null)
            return;

        int i = 0;
        for (; i < mHeroUI.MainCard.WearEquipList.Count; i++)
        {
            S_EquipInfo equip = mHeroUI.MainCard.WearEquipList[i];
            mWearUI[i].SetEquip(this, equip);
        }
        for (; i < 3; i++)
            mWearUI[i].SetEmpty();
    }

    /// <summary>
    /// Does nothing while either upgrade tutorial runs. Otherwise it clears the main card and
    /// redraws the whole screen through Set_UI.
    /// </summary>
    public void Release_MainCard()
    {
        if (MonoSingleton<TutorialManager>.Instance.IsPlaying(
            TutorialType.UpgradeEquip,
            TutorialType.UpgradeEquip_Main) == true)
        {
            return;
        }

        mHeroUI.MainCard = null;
        Set_UI();

        CloseTooltip(1);
    }

    /// <summary>
    /// isSet true means a worn item was clicked. In slot-select mode, that click picks the worn
    /// item to replace and asks for confirmation; otherwise the matching tooltip opens.
    /// </summary>
    public void ShowEquipTooltip(bool isSet, S_EquipInfo equipInfo, Hero_Item_Inven callItem = null)
    {
        if (isSet == true)
            mSelectWearEquip = equipInfo;
        else
            mSelectInvenEquip = equipInfo;


        if (mIsEquipMode && isSet)
        {
            MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAsk_Equip_Replace,
                (bool ok) =>
                {
                    Close_SelectMode();
                    if (!ok)
                        return;

                    // Swaps the last shown inventory item in for the clicked worn item.
                    // Close_SelectMode has already run, whatever the answer.
                    SendWearEquipPacket(mHeroUI.MainCard.UniqueIndex, mSelectInvenEquip.uid, mSelectWearEquip.uid);
                });
        }
        else
        {
            int idx = isSet == true ? 0 : 1;
            NGUITools.SetActive(scTip[idx].gameObject, true);
            scTip[idx].SetEquip(this, equipInfo, callItem);
        }
    }
    /// <summary>
    /// Type 0 closes both tooltips, 1 closes the worn tooltip and 2 closes the inventory tooltip.
    /// </summary>
    public void CloseTooltip(int type)
    {
        if (type == 0)
        {
            NGUITools.SetActive(scTip[0].gameObject, false);
            NGUITools.SetActive(scTip[1].gameObject, false);
        }
        else
        {
            NGUITools.SetActive(scTip[type - 1].gameObject, false);
        }
    }
    public void Click_SortBtn()
    {
        NGUITools.SetActive(goNormalButton, false);
        NGUITools.SetActive(goSortMode, true);
        CloseTooltip(2);
    }
    public void Click_SortOk()
    {
        NGUITools.SetActive(goNormalButton, true);
        NGUITools.SetActive(goSortMode, false);
    }
    /// <summary>
    /// Called by a sort button with its direction and type. Any choice closes sort mode, but the
    /// list is re-sorted and redrawn only when the type or direction changed.
    /// </summary>
    private void Event_SortItem(bool sortUp, ItemSortType type)
    {
        NGUITools.SetActive(goNormalButton, true);
        NGUITools.SetActive(goSortMode, false);

        if (mSortType != type || mIsSortUp != sortUp)
        {
            mSortType = type;
            mIsSortUp = sortUp;

            MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.ITEM_SORT_TYPE, (int)type);
            MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.ITEM_SORT_UP, sortUp);

            // Every button except the chosen one is reset; the chosen one keeps its own state.
            for (int i = 0; i < mSortUI.Length; i++)
            {
                if (i == (int)type)
                    continue;
                mSortUI[i].Reset();
            }

            MessageID[] name = new MessageID[]
                {MessageID.eHero_Sort_Grade, MessageID.eHero_Sort_Get, MessageID.eHero_Sort_Type, MessageID.eHero_Atk, MessageID.eHero_Def, MessageID.eHero_Hp };

            spSortUpDown.flip = mIsSortUp == true ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
            lbSortType.text = MessageManager.GetMessage(name[(int)(mSortType)]);
            Update_Sort();
            Update_InvenEquip();
        }
    }

    /// <summary>
    /// Comparison for List.Sort. ux and uy are x and y swapped when descending, so every key
    /// compared through them reverses together. The keys, in order: the chosen key, equip_type in a
    /// fixed direction, then grade, rarity, equip_type and name in the chosen direction. Items tied
    /// on every key return 0.
    /// </summary>
    private int Sort_Equip(S_EquipInfo x, S_EquipInfo y)
    {
        S_EquipInfo ux = mIsSortUp == true ? x : y;
        S_EquipInfo uy = mIsSortUp == true ? y : x;

        int result = 0;
        if (mSortType == ItemSortType.GRADE)
        {
            result = ux.equipInfo.grade.CompareTo(uy.equipInfo.grade);
        }
        else if (mSortType == ItemSortType.GET)
        {
            result = ux.uid.CompareTo(uy.uid);
        }
        else if (mSortType == ItemSortType.TYPE)
        {
            result = ux.equipInfo.equip_type.CompareTo(uy.equipInfo.equip_type);
        }
        else
        {
            int ustat = GetStatValue(ux);
            int ystat = GetStatValue(uy);

            result = ustat.CompareTo(ystat);
        }

        if (result != 0)
            return result;

        // This tie-break ignores the direction: equip_type is ascending after an ATK sort and
        // descending after any other sort. So two items with equal attack under descending ATK
        // still put the lower equip_type first.
        if (mSortType == ItemSortType.ATK)
        {
            result = x.equipInfo.equip_type.CompareTo(y.equipInfo.equip_type);
        }
        else
        {
            result = y.equipInfo.equip_type.CompareTo(x.equipInfo.equip_type);
        }

        if (result != 0)
            return result;

        result = ux.equipInfo.grade.CompareTo(uy.equipInfo.grade);
        if (result != 0)
            return result;

        result = ux.equipInfo.rarity.CompareTo(uy.equipInfo.rarity);
        if (result != 0)
            return result;

        result = ux.equipInfo.equip_type.CompareTo(uy.equipInfo.equip_type);
        if (result != 0)
            return result;

        result = ux.equipInfo.GetEquipName.CompareTo(uy.equipInfo.GetEquipName);
        if (result != 0)
            return result;
    
        return result;
    }

    /// <summary>
    /// Totals the stat named by mSortType across the main option and three sub-options; grade, get
    /// and type sorts never reach here. An item with main ATK 100 and one ATK sub-option of 20
    /// scores 120 under ATK and 0 under DEF.
    /// </summary>
    private int GetStatValue(S_EquipInfo info)
    {
        int value = 0;

        SubSkillType type = (SubSkillType)info.mainOptionIndex;
        if ((mSortType == ItemSortType.ATK && type == SubSkillType.eAtk)
            || mSortType == ItemSortType.DEF && type == SubSkillType.eDef
            || mSortType == ItemSortType.HP && type == SubSkillType.eHp)
        {
            value = info.mainOptionValue;
        }

        // Reads indexes 0 to 2 of both sub-option arrays.
        for (int i = 0; i < 3; i++)
        {
            type = (SubSkillType)info.subOptionIndex[i];
            if ((mSortType == ItemSortType.ATK && type == SubSkillType.eAtk)
                || mSortType == ItemSortType.DEF && type == SubSkillType.eDef
                || mSortType == ItemSortType.HP && type == SubSkillType.eHp)
            {
                value += info.subOptionValue[i];
            }
        }

        return value;
    }


    /// <summary>
    /// Paging clears the sell selection because the same slot components are rebound to other items
    /// on redraw.
    /// </summary>
    public void Click_UpBtn()
    {
        if (mCurrPage == 1)
            return;

        mSellList.Clear();
        mCurrPage--;
        Update_InvenEquip();
    }
    public void Click_DownBtn()
    {
        if (mCurrPage == mMaxPage)
            return;

        mSellList.Clear();
        mCurrPage++;
        Update_InvenEquip();
    }

    /// <summary>
    /// Enters sell mode: swaps the button set, shows unchecked boxes on filled slots and hides the
    /// inventory tooltip.
    /// </summary>
    public void Click_SellMode()
    {
        mIsSellMode = true;

        NGUITools.SetActive(goNormalButton, false);
        NGUITools.SetActive(goSellModeButton, true);

        for (int i = 0; i < mInvenUI.Length; i++)
        {
            mInvenUI[i].ShowCheck(true);
        }

        NGUITools.SetActive(scTip[1].gameObject, false);
    }
    /// <summary>
    /// Holds the selected slot components, not equips. Each entry's current equip is read when
    /// pricing and selling, so the list matches only the page it was built on.
    /// </summary>
    private List<Hero_Item_Inven> mSellList = new List<Hero_Item_Inven>();
    public void Select_SellEquip(Hero_Item_Inven select, bool isSelect)
    {
        // Returns early when the slot is already in the requested state, so a slot is never added
        // twice or removed while absent.
        if (mSellList.Contains(select) == isSelect)
            return;

        if (isSelect == true)
        {
            mSellList.Add(select);
        }
        else
        {
            mSellList.Remove(select);
        }
    }
    /// <summary>
    /// Leaves sell mode and saves the current grade and rarity thresholds.
    /// </summary>
    public void Click_SellModeCancel()
    {
        mIsSellMode = false;
        mSellList.Clear();

        NGUITools.SetActive(goNormalButton, true);
        NGUITools.SetActive(goSellModeButton, false);
        NGUITools.SetActive(goSortMode, false);

        for (int i = 0; i < mInvenUI.Length; i++)
        {
            mInvenUI[i].ShowCheck(false);
        }

        MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.ITEM_SELECT_RATE, mCurrGrade);
        MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.ITEM_SELECT_RARE, mCurrRarity);
    }
    /// <summary>
    /// Sums the table price for each selected slot's grade, rarity and upgrade count, then opens
    /// the sell confirmation with the item count and total. An empty selection only shows a
    /// message.
    /// </summary>
    public void Click_SelectSell()
    {
        if (mSellList.Count == 0)
        {
            MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNot_Select_Equip);
            return;
        }

        int price = 0;
        for (int i = 0; i < mSellList.Count; i++)
        {
            S_EquipInfo eItem = mSellList[i].GetCurrEquip;
            price += EquipSellPriceTable.GetEquipSellPrice(eItem.equipInfo.grade, eItem.equipInfo.rarity, eItem.upgrade_count);
        }

        string msg = string.Format(
            MessageManager.GetMessage(MessageID.eAsk_Select_Sell_Equip), mSellList.Count);

        SellUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SellUI) as SellUI;
        ui.Set(msg, price, Callback_Sell);
    }

    /// <summary>
    /// On an error-free reply, status 0 removes each sold item from UserInfo and redraws, while
    /// status 1 reloads the whole equipment list from the server. In both cases the selection is
    /// cleared and the count label updated. On an error reply the callback does nothing.
    /// </summary>
    private void Callback_Sell(bool ok)
    {
        if (!ok)
            return;

        SellEquipsPacket sendPacket = new SellEquipsPacket(mSellList);
        MonoSingleton<NetworkManager>.Instance.Send(sendPacket, (Packet packet) =>
        {
            var recvPacket = new SellEquipsPacket(packet);
            if (recvPacket.ErrorCode == ErrorCode.NONE)
            {
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.SellUI, true);

                if (recvPacket.Status == 0)
                {
                    for (int i = 0; i < mSellList.Count; i++)
                    {
                        MonoSingleton<UserInfo>.Instance.RemoveEquip(mSellList[i].GetCurrEquip.uid);
                    }

                    Update_Sort();
                    Update_InvenEquip();
                }
                else if (recvPacket.Status == 1)
                {
                    ResetEquipList();
                }
                mSellList.Clear();
                UpdateEquipCount();
            }
        });
    }

    /// <summary>
    /// Sends a new-item check and reports the gold change to the top bar, computed as the gold
    /// after parsing the reply minus the gold before. It then empties the local equipment and
    /// refetches it page by page.
    /// </summary>
    private void ResetEquipList()
    {
        CheckNewPacket checkNew = new CheckNewPacket();
        MonoSingleton<NetworkManager>.Instance.Send(checkNew, (Packet result) =>
        {
            int beforeGold = MonoSingleton<UserInfo>.Instance.Gold;
            new CheckNewPacket(result);

            int gold = MonoSingleton<UserInfo>.Instance.Gold - beforeGold;

            TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
            if (topUI != null)
                topUI.ValueChange(ItemIndexType.GOLD, gold);
        });

        MonoSingleton<UserInfo>.Instance.EquipList.Clear();
        Req_Get_Equipments();
    }

    /// <summary>
    /// Fetches one page and chains to the next until the reply reports end of file. The grid is
    /// re-sorted and redrawn only after the last page.
    /// </summary>
    private void Req_Get_Equipments(int page = 1)
    {
        GetEquipListPacket pakcet = new GetEquipListPacket(
            MonoSingleton<UserInfo>.Instance.UserIndex, MonoSingleton<UserInfo>.Instance.GameDB, 2, page);
        MonoSingleton<NetworkManager>.Instance.Send(pakcet, (Packet packet) =>
        {
            GetEquipListPacket recvPacket = new GetEquipListPacket(packet, true, false);
            if (recvPacket.ErrorCode == ErrorCode.NONE)
            {
                if (recvPacket.IsEOF == false)
                {
                    Req_Get_Equipments(page + 1);
                }
                else
                {
                    Update_Sort();
                    Update_InvenEquip();
                }
            }
        });
    }

    /// <summary>
    /// Three outcomes. If the card already wears this equip_type, only that worn slot is offered
    /// for replacement. If all three slots hold other types, all three are offered. Otherwise the
    /// item is worn after confirmation, or straight away during the mounting tutorial. The uid sent
    /// comes from mSelectInvenEquip, not from info.
    /// </summary>
    public void Click_Wear(S_EquipInfo info)
    {
        if (mHeroUI.MainCard == null)
        {
            MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNot_Exist_EquipTarget);
            return;
        }

        int index = mHeroUI.MainCard.WearEquipList.FindIndex((S_EquipInfo x) =>
        {
            return x.equipInfo.equip_type == info.equipInfo.equip_type;
        });
        if (index >= 0)
        {
            mIsEquipMode = true;
            NGUITools.SetActive(tfEquipSlotSelect.gameObject, true);

            // Moving the slot under tfEquipSlotSelect and toggling it off and on makes Unity run
            // its disable and enable handlers under the new parent.
            mWearUI[index].transform.parent = tfEquipSlotSelect;
            NGUITools.SetActive(mWearUI[index].gameObject, false);
            NGUITools.SetActive(mWearUI[index].gameObject, true);
        }
        else if (mHeroUI.MainCard.WearEquipList.Count == 3)
        {
            mIsEquipMode = true;
            NGUITools.SetActive(tfEquipSlotSelect.gameObject, true);

            for (int i = 0; i < 3; i++)
            {
                mWearUI[i].transform.parent = tfEquipSlotSelect;
                NGUITools.SetActive(mWearUI[i].gameObject, false);
                NGUITools.SetActive(mWearUI[i].gameObject, true);
            }
        }
        else
        {
            if (MonoSingleton<TutorialManager>.Instance.IsPlaying(
                TutorialType.MountingEquip) == true)
            {
                SendWearEquipPacket(mHeroUI.MainCard.UniqueIndex, mSelectInvenEquip.uid, 0);
                return;
            }

            MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAsk_Wear_Equip, (bool ok) =>
            {
                if (!ok) return;
                SendWearEquipPacket(mHeroUI.MainCard.UniqueIndex, mSelectInvenEquip.uid, 0);
            });
        }
    }
    /// <summary>
    /// On success, it records the new item as worn and releases the replaced one when its uid is
    /// above 0 (0 stands for an empty slot). It then redraws everything, closes both tooltips and
    /// advances the mounting tutorial if one is running.
    /// </summary>
    private void SendWearEquipPacket(long card_uid, long equipment_uid, long existing_equipment_uid)
    {
        var wearEquipPacket = new WearEquipPacket(card_uid, equipment_uid, existing_equipment_uid);
        MonoSingleton<NetworkManager>.Instance.Send(wearEquipPacket, (Packet packet) =>
        {
            WearEquipPacket recvPakcet = new WearEquipPacket(packet);
            if (recvPakcet.ErrorCode == ErrorCode.NONE)
            {
                MonoSingleton<UserInfo>.Instance.WearEquip(card_uid, equipment_uid);
                if (existing_equipment_uid > 0)
                    MonoSingleton<UserInfo>.Instance.ReleaseEquip(true, existing_equipment_uid);

                Update_All();
                UpdateEquipCount();

                CloseTooltip(0);

                if (MonoSingleton<TutorialManager>.Instance.IsPlaying(
                    TutorialType.MountingEquip))
                {
                    MonoSingleton<TutorialManager>.Instance.NextTutorial();
                }
            }
        });
    }

    /// <summary>
    /// No-op outside select mode; otherwise it moves all three worn slots back under goWearParent.
    /// </summary>
    public void Close_SelectMode()
    {
        if (mIsEquipMode == false)
            return;
        mIsEquipMode = false;

        NGUITools.SetActive(tfEquipSlotSelect.gameObject, false);
        for (int i = 0; i < 3; i++)
        {
            mWearUI[i].transform.parent = goWearParent.transform;
            NGUITools.SetActive(mWearUI[i].gameObject, false);
            NGUITools.SetActive(mWearUI[i].gameObject, true);
        }
    }

    /// <summary>
    /// Refreshes the grid and worn slots and closes the worn tooltip. Res_Sell_Equipment below
    /// skips the worn slots and closes the inventory tooltip instead.
    /// </summary>
    public void Res_TakeOff_Equipment()
    {
        Update_All();
        UpdateEquipCount();
        CloseTooltip(1);
    }
    public void Res_Sell_Equipment()
    {
        Update_Sort();
        Update_InvenEquip();
        UpdateEquipCount();
        CloseTooltip(2);
    }

    /// <summary>
    /// Re-sorts, then redraws the grid and the worn slots.
    /// </summary>
    private void Update_All()
    {
        Update_Sort();
        Update_InvenEquip();
        Update_SetEquip();
    }

    /// <summary>
    /// Both tooltips refresh the equip they show before the lists are redrawn.
    /// </summary>
    public void Res_Upgrade_Equipment()
    {
        scTip[0].UpdateEquip();
        scTip[1].UpdateEquip();
        Update_All();
    }

    /// <summary>
    /// Both thresholds default to 1 when nothing is saved.
    /// </summary>
    private void InitSellOption()
    {
        mCurrGrade = MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.ITEM_SELECT_RATE, 1);
        mCurrRarity = MonoSingleton<SaveDataManager>.Instance.GetData(SaveDataType.ITEM_SELECT_RARE, 1);

        lbRate.text = GetSelectRateName(mCurrGrade);
        lbRare.text = GetSelectRareName(mCurrRarity);
    }

    /// <summary>
    /// The grade and rarity thresholds step between 1 and 4; the label refreshes even at a limit.
    /// </summary>
    public void OnClick_Rate_Left()
    {
        if (mCurrGrade > 1)
            mCurrGrade--;
        lbRate.text = GetSelectRateName(mCurrGrade);
    }
    public void OnClick_Rate_Right()
    {
        if (mCurrGrade < 4)
            mCurrGrade++;
        lbRate.text = GetSelectRateName(mCurrGrade);
    }
    public void OnClick_Rare_Left()
    {
        if (mCurrRarity > 1)
            mCurrRarity--;
        lbRare.text = GetSelectRareName(mCurrRarity);
    }
    public void OnClick_Rare_Right()
    {
        if (mCurrRarity < 4)
            mCurrRarity++;
        lbRare.text = GetSelectRareName(mCurrRarity);
    }

    /// <summary>
    /// Marks for sale every item on the current page whose grade and rarity are both at or below
    /// the thresholds, by clicking its slot as a user would. In sell mode the clearing redraw
    /// unchecks every slot, so each toggle turns its check on. With a grade limit of 2 and a rarity
    /// limit of 1, a grade-2 rarity-1 item is picked but a grade-3 one is not.
    /// </summary>
    public void OnClick_Select_These()
    {
        OnClick_Select_Clear();
        for (int i = 0; i < mInvenUI.Length; i++)
        {
            Hero_Item_Inven inven = mInvenUI[i];
            S_EquipInfo equip = inven.GetCurrEquip;
            if (equip == null)
                continue;

            EquipInfo eqInfo = equip.equipInfo;
            bool isSell = eqInfo.grade <= mCurrGrade
                        && eqInfo.rarity <= mCurrRarity;
            if (isSell)
            {
                inven.Click_Equip();
            }
        }
    }
    public void OnClick_Select_Clear()
    {
        mSellList.Clear();
        Update_InvenEquip();
    }

    private string GetSelectRateName(int rate)
    {
        string star = MessageManager.GetMessage(MessageID.eHero_Star, rate);
        return MessageManager.GetMessage(MessageID.eEquip_Below, star);
    }
    private string GetSelectRareName(int rare)
    {
        // Rarity values 1 to 4 map to consecutive message ids from a fixed base.
        string rareName = MessageManager.GetMessage((MessageID)(110006 + rare - 1));
        return MessageManager.GetMessage(MessageID.eEquip_Below, rareName);
    }

    private void UpdateEquipCount()
    {
        int userEquipSlot = MonoSingleton<UserInfo>.Instance.EquipList.Count;
        int maxEquipSlot = MonoSingleton<UserInfo>.Instance.EquipSlot;
        // At or over capacity, the count is wrapped in an NGUI color tag: 50 of 50 shows colored,
        // 49 of 50 shows plain.
        string format = userEquipSlot >= maxEquipSlot ? "[E90000]{0}[-]/{1}" : "{0}/{1}";

        lbCount.text = string.Format(format, userEquipSlot, maxEquipSlot);
    }

    /// <summary>
    /// Counts the worn items in the given series and skips null entries; with no main card the
    /// count is 0. If two of three worn items are in series 5, passing 5 gives 2.
    /// </summary>
    public int CheckEquipSetOption(int current_series_id)
    {
        if (mHeroUI.MainCard == null)
            return 0;

        int wearSetOption = 0;

        for (int j = 0; j < mHeroUI.MainCard.WearEquipList.Count; j++)
        {
            var equip = mHeroUI.MainCard.WearEquipList[j];
            if (equip == null)
                continue;

            if (equip.equipInfo.series_id == current_series_id)
                wearSetOption++;
        }

        return wearSetOption;
    }
}
