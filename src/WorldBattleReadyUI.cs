/*
 * The deck setup screen shown before a world conquest or colosseum battle. Set_OpenType loads the
 * region's attack deck, clears slots holding cards the user no longer owns, and builds the hero
 * list by region filter and stored sort settings; a recycled list draws that list. Clicking a hero
 * toggles it in or out of the five-slot local deck, with at most one card per group. Click_Start
 * checks the battle window, the defence deck, the attack deck and swords, stores the deck, sends
 * the start packet, and changes to the battle scene on success.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class : WorldBattleReadyUI
/// </summary>
public class WorldBattleReadyUI : UIBase
{
    /// <summary>
    /// Deck keys are a base plus the region cast to int; for example, a region value of 2 gives
    /// attack deck 202 and defence deck 102.
    /// </summary>
    private const int WC_ATTACK_DECK_BASE = 200;
    private const int WC_DEFENCE_DECK_BASE = 100;

    [SerializeField] private UILabel lbTitle;
    [SerializeField] private WorldBattleReady_Deck scMyDeck;
    [SerializeField] private WorldBattleReady_Deck scEnemyDeck;
    [SerializeField] private UILabel lbEnterPoint;
    [SerializeField] private UIRecycle reRoot;

    [SerializeField] private UILabel lbSortText;
    [SerializeField] private UILabel lbFilterOnOff;
    [SerializeField] private UISprite spUpDownArrow;

    private Card_Slot_Item[] mSlotUIs = null;

    private List<UserCardInfo> mShowHeroList = new List<UserCardInfo>();
    private List<UserCardInfo> mSortHeroList = new List<UserCardInfo>();
    private SortFilter.HeroSortFilterData mSortFilterData = null;

    /// <summary>
    /// 0L marks an empty slot, and the code indexes slots 0 to 4, so the deck needs at least five
    /// entries.
    /// </summary>
    private List<long> mWorldDeck = null;
    private RegionType mRegion;
    private int mSelectEnemyPos;
    private long mMatchUID = 0;

    //========================================================[ PROCESS ]
    public override void Create()
    {
        base.Create();

        reRoot.Create(Update_SlotItem);
        // The slot components are collected once, and the recycler's wrapIndex indexes this array.
        mSlotUIs = reRoot.GetComponentsInChildren<Card_Slot_Item>(true);
    }

    public void Set_OpenType(RegionType region, int enemy, long mui)
    {
        mRegion = region;
        mSelectEnemyPos = enemy;
        mMatchUID = mui;

        switch (region)
        {
        case RegionType.EAST:
            lbTitle.text = string.Format("{0} ({1})", MessageManager.GetMessage(MessageID.eWC_WorldConquest_Battle), MessageManager.GetMessage(MessageID.eWC_East));
            break;
        case RegionType.WEST:
            lbTitle.text = string.Format("{0} ({1})", MessageManager.GetMessage(MessageID.eWC_WorldConquest_Battle), MessageManager.GetMessage(MessageID.eWC_West));
            break;
        case RegionType.COLOSSEUM:
            lbTitle.text = MessageManager.GetMessage(MessageID.eWC_Colosseum);
            break;
        }

        mWorldDeck = MonoSingleton<UserInfo>.Instance.GetDeck(WC_ATTACK_DECK_BASE + (int)mRegion);
        // Unowned cards are set to 0L, so neither the deck view nor Click_Start counts them.
        for (int i = 0; i < 5; i++)
        {
            long uid = mWorldDeck[i];
            if (MonoSingleton<UserInfo>.Instance.IsHaveCard(uid, 0) == false)
                mWorldDeck[i] = 0L;
        }
        mSortFilterData = SortFilter.GetHeroSortFilterData(HeroSortFilterType.HERO_SORT_WORLD_CONQUEST);

        Update_UI();
        Update_SlotUI();
        Update_SortUI();
    }

    private void Update_UI()
    {
        scMyDeck.SetDeck(gameObject, mWorldDeck);
        scEnemyDeck.SetDeck(mSelectEnemyPos, mRegion);
        lbEnterPoint.text = "-1";
    }

    private void Update_SlotUI()
    {
        mShowHeroList.Clear();
        foreach (UserCardInfo info in MonoSingleton<UserInfo>.Instance.CardList.Values)
        {
            CardOriginalInfo original = CardOriginalTable.GetCardOriginalInfo(info.GetCardInfo.original_index);
            // Colosseum shows every card. Other regions show cards whose region matches or equals
            // the enum's default value.
            if (mRegion == RegionType.COLOSSEUM || original.region == default(RegionType) || mRegion == original.region)
            {
                mShowHeroList.Add(info);
            }
        }
        // mShowHeroList stays as the unsorted source, and the sorted result is written into
        // mSortHeroList through ref so that later re-sorts start from the full set.
        mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortHeroList);
        reRoot.SetMaxCount = mSortHeroList.Count;
        reRoot.ResetPosition();
    }

    void Update_SlotItem(GameObject go, int wrapIndex, int realIndex)
    {
        // The guard skips items the recycler requests past the end of the sorted list.
        if (mSortHeroList.Count > realIndex)
        {
            UserCardInfo info = mSortHeroList[realIndex];

            Card_Slot_Item card = mSlotUIs[wrapIndex];
            // The in-use flag is read from UserInfo for this region's attack deck key.
            card.Set_Hero(info, MonoSingleton<UserInfo>.Instance.IsUseCard(info.UniqueIndex, WC_ATTACK_DECK_BASE + (int)mRegion), true);
            card.SetCallUI = gameObject;
        }
    }

    public void Click_SlotItem(UserCardInfo card)
    {
        // A card already in the deck is removed; otherwise it goes into the first empty slot.
        int index = mWorldDeck.IndexOf(card.UniqueIndex);
        if (index >= 0)
        {
            mWorldDeck[index] = 0L;

            scMyDeck.SetDeck(gameObject, mWorldDeck);

            // The result is null when no recycled slot currently shows this card, in which case no
            // flag is set.
            Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
            if (slot != null)
                slot.IsUse = false;

            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_release);
        }
        else
        {
            // With no 0L left, all five slots are filled.
            if (mWorldDeck.Contains(0L) == false)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEmptySlot);
                return;
            }

            bool isSame = false;
            // The clicked card is not in the deck at this point, so any match here is a different
            // card of the same group. For example, if the deck holds a card of group 7, clicking
            // another group 7 card shows an error and leaves the deck unchanged.
            for (int i = 0; i < 5; i++)
            {
                if (mWorldDeck[i] == 0L)
                    continue;

                UserCardInfo info = MonoSingleton<UserInfo>.Instance.GetCard(mWorldDeck[i]);
                if (info != null)
                {
                    isSame = (info.GetCardInfo.group_id == card.GetCardInfo.group_id);
                    if (isSame)
                    {
                        MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eError_SameCard);
                        break;
                    }
                }
            }
            if (isSame)
                return;

            // For example, a deck of [a, 0, b, 0, 0] gives index 1.
            index = mWorldDeck.IndexOf(0L);
            mWorldDeck[index] = card.UniqueIndex;

            scMyDeck.SetDeck(gameObject, mWorldDeck);

            Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
            if (slot != null)
                slot.IsUse = true;

            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_arragement);
        }
    }

    public void Release_SlotItem(UserCardInfo card)
    {
        // This only removes a card and plays no sound; a card that is not in the deck changes
        // nothing.
        int index = mWorldDeck.FindIndex(x => (x == card.UniqueIndex));
        if (index >= 0)
        {
            mWorldDeck[index] = 0L;

            scMyDeck.SetDeck(gameObject, mWorldDeck);

            Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
            if (slot != null)
                slot.IsUse = false;
        }
    }

    public void Click_Start()
    {
        MonoSingleton<UserInfo>.Instance.WCInfo.Status.AutoUpdate(() =>
        {
            // Every check runs inside the callback passed to AutoUpdate, so IsOpen is read when
            // that callback fires.
            if (MonoSingleton<UserInfo>.Instance.WCInfo.Status.IsOpen == false)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eWC_CheckTime);
                return;
            }

            bool is_set_defence = false;
            // The defence deck for the same region needs at least one nonzero UID.
            List<long> defDeck = MonoSingleton<UserInfo>.Instance.GetDeck(WC_DEFENCE_DECK_BASE + (int)mRegion);
            for (int i=0; i < 5; i++)
            {
                if (defDeck[i] > 0L)
                {
                    is_set_defence = true;
                    break;
                }
            }
            if (is_set_defence == false)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eError_NoSet_DefenceDeck), 2.0f);
                return;
            }

            bool isEmpty = true;
            for (int i = 0; i < 5; i++)
            {
                if (mWorldDeck[i] > 0L)
                {
                    isEmpty = false;
                    break;
                }
            }
            if (isEmpty)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eRequireApplyHero, 2.0f);
                return;
            }

            // At least one Sword is required, and nothing here deducts it.
            if (MonoSingleton<UserInfo>.Instance.Sword < 1)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eNotEnough_Sword), 2.0f);
                return;
            }

            // The deck is saved and replaced in DeckList before the packet is sent, so the stored
            // deck changes whatever the server answers.
            MonoSingleton<SaveDataManager>.Instance.SetUserData_Deck(WC_ATTACK_DECK_BASE + (int)mRegion, mWorldDeck);
            MonoSingleton<UserInfo>.Instance.DeckList.Remove(WC_ATTACK_DECK_BASE + (int)mRegion);
            MonoSingleton<UserInfo>.Instance.AddDeck(WC_ATTACK_DECK_BASE + (int)mRegion, mWorldDeck);

            StartWCBattlePacket send = new StartWCBattlePacket(mRegion, mSelectEnemyPos, mMatchUID, mWorldDeck);
            MonoSingleton<NetworkManager>.Instance.Send(send, (Packet packet) =>
            {
                StartWCBattlePacket recv = new StartWCBattlePacket(packet, mRegion);
                // Both ErrorCode and Status must be 0; any other response does nothing in this
                // callback.
                if (recv.ErrorCode == 0 && recv.Status == 0)
                {
                    // It is a revenge battle when the enemy position is negative or the match UID
                    // is positive. For example, position 2 with UID 0 is not a revenge, and the
                    // opponent at region position 2 is selected.
                    MonoSingleton<UserInfo>.Instance.WCInfo.IsRevenge = (mSelectEnemyPos < 0 || mMatchUID > 0);
                    if (!MonoSingleton<UserInfo>.Instance.WCInfo.IsRevenge)
                        MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent = MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponent(mRegion, mSelectEnemyPos);
                    MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion = mRegion;
                    TempValue.CurrBattleType = BattleType.WORLD_CONQUEST;

                    // Colosseum uses its own loading type, and every other region uses the world
                    // conquest loading type.
                    LoadingType type = (mRegion == RegionType.COLOSSEUM) ? LoadingType.eColosseum : LoadingType.eWorldConquest;
                    MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BattleScene, true, type);
                }
            });
        });
    }

    public void Res_Sell_Card(ICollection<long> uids)
    {
        for (int i = 0; i < mWorldDeck.Count; i++)
        {
            long uid = mWorldDeck[i];
            if (uids.Contains(uid))
            {
                mWorldDeck[i] = 0L;
                // The deck view is redrawn once for each sold card that was in a slot.
                scMyDeck.SetDeck(gameObject, mWorldDeck);
            }
        }

        // Sold cards are dropped from both lists, so the recycler shrinks without re-sorting.
        mShowHeroList.RemoveAll(x => uids.Contains(x.UniqueIndex));
        mSortHeroList.RemoveAll(x => uids.Contains(x.UniqueIndex));
        reRoot.SetMaxCount = mSortHeroList.Count;
        reRoot.UpdatePosition();
    }

    public void Res_Set_Representative_Card(long old_uid, long new_uid)
    {
        // The deck is redrawn so its representative mark follows, and then only the visible slots
        // for the old and new UIDs are updated.
        scMyDeck.SetDeck(gameObject, mWorldDeck);

        Card_Slot_Item old_slot = GetHeroSlot(old_uid);
        if (old_slot != null)
            old_slot.SetRepresentive = false;

        Card_Slot_Item new_slot = GetHeroSlot(new_uid);
        if (new_slot != null)
            new_slot.SetRepresentive = true;
    }

    private Card_Slot_Item GetHeroSlot(long uid)
    {
        for (int i = 0; i < mSlotUIs.Length; i++)
        {
            Card_Slot_Item card = mSlotUIs[i];
            // The first slot showing this UID is returned.
            if (card.IsEqual(uid))
            {
                return card;
            }
        }

        return null;
    }

    //=========================================================================
    public void OnClick_Sort()
    {
        HeroSortFilterUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroSortFilterUI) as HeroSortFilterUI;
        ui.SetUI(mSortFilterData, OnCallback_Sort);
    }

    private void OnCallback_Sort()
    {
        Update_SortUI();
        // The list is re-sorted from the full mShowHeroList with the new settings, and the scroll
        // position is reset.
        mSortFilterData.SortFilterHeroList(mShowHeroList, ref mSortHeroList);
        reRoot.SetMaxCount = mSortHeroList.Count;
        reRoot.ResetPosition();
    }

    private void Update_SortUI()
    {
        lbSortText.text = SortFilter.GetHeroSortTypeName(mSortFilterData.SelectType);
        lbFilterOnOff.text = mSortFilterData.IsFilterOn ? MessageManager.GetMessage(MessageID.eSortFilter_FilterOn) : MessageManager.GetMessage(MessageID.eSortFilter_FilterOff);

        bool isAsc = mSortFilterData.IsAscending(mSortFilterData.SelectType);
        // Ascending leaves the arrow sprite as is, and descending flips it vertically.
        spUpDownArrow.flip = isAsc ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
    }
}
