/*
 * Drives the pre-battle screen for one tower floor. SetUI loads the saved deck, then fills the
 * player's deck slots, the enemy lineup or boss, and a recycled list of owned heroes that is
 * sorted and filtered. The deck lives in mATDeck as card unique indices, where 0 marks an empty
 * slot. The click, release, sell and representative handlers edit that list and then redraw the
 * deck slots and the matching hero-list view. Create must run before SetUI because it builds the
 * slot arrays. Click_Start plays a cost animation, and only when it ends is the deck saved and the
 * start packet sent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AbyssTowerReadyUI : UIBase
{
    [SerializeField]
    private UILabel lbTitle;
    [SerializeField]
    private GameObject goLeaderOn;
    [SerializeField]
    private GameObject goSetOn;
    [SerializeField]
    private GameObject goMyDeckRoot;    
    [SerializeField]
    private GameObject goEnemyDeckRoot;
    [SerializeField]
    private Card_SimpleInfo scBoss;
    [SerializeField]
    private UIRecycle reMyHero;
    [SerializeField]
    private UILabel[] lbCost;
    [SerializeField]
    private GameObject goDummyCost;
    [SerializeField]
    private UILabel lbSortText;
    [SerializeField]
    private UILabel lbFilterOnOff;
    [SerializeField]
    private UISprite spUpDownArrow;
    [SerializeField]
    private GameObject prefSlot;
    
    /// <summary>
    /// Deck slot components in hierarchy order under goMyDeckRoot. Update_MyDeck indexes them by
    /// slot position up to MAX_CARD_SLOT.
    /// </summary>
    private Card_Slot_Item[] mMyDeckHero;
    private Card_Slot_Item[] mEnemyDeckHero;
    /// <summary>
    /// Only the pooled views the recycler reuses, indexed by wrapIndex. There is one per pooled
    /// view, not one per hero.
    /// </summary>
    private Card_Slot_Item[] mMyHeroUI;

    private SortFilter.HeroSortFilterData mSortFilterData = null;
    /// <summary>
    /// Holds every owned card; mMyHeroShowList is the sorted, filtered subset the recycler shows,
    /// and realIndex indexes it.
    /// </summary>
    private List<UserCardInfo> mMyHeroSortList = new List<UserCardInfo>();
    private List<UserCardInfo> mMyHeroShowList = new List<UserCardInfo>();

    /// <summary>
    /// One card unique index per slot, with 0 for an empty slot.
    /// </summary>
    private List<long> mATDeck;
    private AbyssTowerInfo mAbyssTowerInfo;
    /// <summary>
    /// Tooltip texts are computed while the deck is redrawn and read by Show_LeaderTip and
    /// Show_SetTip.
    /// </summary>
    private string mLeaderTip = string.Empty;
    private string mSetNameTip = string.Empty;
    private string mSetValueTip = string.Empty;

    public override void Create()
    {
        base.Create();
        // GetComponentsInChildren includes the root itself, hence the root checks in the loops
        // below. Passing true includes inactive children.
        Transform[] transformsAtMy = goMyDeckRoot.GetComponentsInChildren<Transform>(true);
        Transform[] transformsAtEnemy = goEnemyDeckRoot.transform.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < transformsAtMy.Length; ++i)
        {
            if (transformsAtMy[i].gameObject == goMyDeckRoot) continue;

            // The transform array was captured before this loop, so the prefab instances added
            // here are not visited again.
            GameObject newObj = UIInvert.AddChild(transformsAtMy[i].gameObject, prefSlot);
            Card_Slot_Item scItem = newObj.GetComponent<Card_Slot_Item>();
            scItem.SetClickCallBack(SlotType.MY_DECK_ABYSS);
        }

        for (int i = 0; i < transformsAtEnemy.Length; ++i)
        {
            if (transformsAtEnemy[i].gameObject == goEnemyDeckRoot) continue;

            GameObject newObj = UIInvert.AddChild(transformsAtEnemy[i].gameObject, prefSlot);
            Card_Slot_Item scItem = newObj.GetComponent<Card_Slot_Item>();
            scItem.SetClickCallBack(SlotType.ENEMY_DECK_ABYSS);
        }

        // Collected after the prefabs are instanced, so these arrays hold the new slot components.
        mMyDeckHero = goMyDeckRoot.GetComponentsInChildren<Card_Slot_Item>(true);        
        mEnemyDeckHero = goEnemyDeckRoot.GetComponentsInChildren<Card_Slot_Item>(true);

        // Update_MyHero is the callback the recycler uses to fill a pooled view when it comes into
        // place.
        reMyHero.Create(Update_MyHero);
        mMyHeroUI = reMyHero.GetComponentsInChildren<Card_Slot_Item>(true);
    }

    public override void Open()
    {
        base.Open();
        // The floating cost label stays hidden until Click_Start animates it.
        NGUITools.SetActive(goDummyCost, false);
    }

    public void SetUI(AbyssTowerInfo info)
    {
        mAbyssTowerInfo = info;
        // The sort settings must be set before Update_MyHeroList and Update_SortUI read them, and
        // GetSaveDeck must run before the deck redraws read mATDeck.
        mSortFilterData = SortFilter.GetHeroSortFilterData(HeroSortFilterType.HERO_SORT_ABYSS_TOWER);

        SetBaseInfo();
        GetSaveDeck();
        Update_MyDeck();
        Update_EnemyDeck();
        Update_MyHeroList();
        Update_SortUI();
    }

    private void SetBaseInfo()
    {
        string floor = MessageManager.GetMessage(MessageID.eAT_Floor, mAbyssTowerInfo.floor);
        // Difficulty message ids run consecutively from eDifficulty_Normal, so a diff value of 1
        // maps to that id and 2 maps to the next one.
        string diff = MessageManager.GetMessage(MessageID.eDifficulty_Normal + (int)mAbyssTowerInfo.diff - 1);
        lbTitle.text = string.Format("{0} {1} ({2})", MessageManager.GetMessage(MessageID.eDungeon_AbyssTower_Name), floor, diff);

        Update_Cost();       
    }

    public void Update_Cost()
    {
        bool isFreeCost = MonoSingleton<UserInfo>.Instance.EventList.ContainsKey(S_EventListInfo.EventType.FREE_AT);
        // When the free event is active the free label is shown; otherwise the cost is prefixed
        // with a minus sign, for example enter_cost 5 gives "-5".
        string cost = isFreeCost ? MessageManager.GetMessage(MessageID.eEvent_Free) : "-" + mAbyssTowerInfo.enter_cost;

        // The same text goes to the first two labels, so lbCost needs at least two entries.
        for (int i = 0; i < 2; i++)
            lbCost[i].text = cost;
    }

    private void GetSaveDeck()
    {
        // Prefers the deck cached in UserInfo. Otherwise it loads the saved deck, pads it with
        // zeros to MAX_CARD_SLOT and caches it. For example, 3 saved entries with a maximum of 5
        // gets two zeros appended.
        mATDeck = MonoSingleton<UserInfo>.Instance.GetDeck(Define.DECK_ABYSSTOWER);
        if (mATDeck == null)
        {
            mATDeck = MonoSingleton<SaveDataManager>.Instance.GetUserData_Deck(Define.DECK_ABYSSTOWER);

            for (int i = mATDeck.Count; i < Define.MAX_CARD_SLOT; i++)
                mATDeck.Add(0);

            MonoSingleton<UserInfo>.Instance.AddDeck(Define.DECK_ABYSSTOWER, mATDeck);
        }

        for (int i = 0; i < Define.MAX_CARD_SLOT; i++)
        {
            long uniqueIndex = mATDeck[i];
            // Any entry that IsHaveCard rejects for the attack deck type is reset to 0. An entry
            // that is already 0 stays 0.
            if (!MonoSingleton<UserInfo>.Instance.IsHaveCard(uniqueIndex, (int)DeckType.ATTACK))
                mATDeck[i] = 0;
        }
    }

    private void Update_MyDeck()
    {
        // Hidden first; SetLeaderEffect shows it again only if slot 0 holds a card with a leader
        // skill.
        NGUITools.SetActive(goLeaderOn, false);

        for (int i = 0; i < Define.MAX_CARD_SLOT; i++)
        {
            if (mATDeck[i] == 0)
                mMyDeckHero[i].Clear_UI();
            else
            {
                UserCardInfo userCardInfo = MonoSingleton<UserInfo>.Instance.GetCard(mATDeck[i], false);
                mMyDeckHero[i].Set_Hero(userCardInfo, false, true);

                // Only slot 0 counts as the leader.
                if (i == 0)
                    SetLeaderEffect(userCardInfo);
            }

            // Slot clicks report back to this object.
            mMyDeckHero[i].SetCallUI = gameObject;
        }

        // The set bonus is recomputed after every redraw of the deck.
        SetOriginalEffect();
    }

    private void Update_EnemyDeck()
    {
        // Every tenth floor (10, 20, …) shows a single boss instead of the enemy slot row.
        bool isFinalFloor = (mAbyssTowerInfo.floor % 10 == 0) ? true : false;
        int size = mAbyssTowerInfo.phase_count;

        NGUITools.SetActive(scBoss.gameObject, isFinalFloor);
        NGUITools.SetActive(goEnemyDeckRoot, !isFinalFloor);

        // Uses the enemy link at phase_count - 1, so phase_count 3 reads index 2. phase_count must
        // be at least 1.
        AbyssTowerBattleGroupInfo attowerBattleGroupInfo = AbyssTowerBattleGroupTable.GetAbyssTowerBattleGroupInfo(mAbyssTowerInfo.enemy_link_index[size - 1]);
        if (attowerBattleGroupInfo == null) return;

        if (isFinalFloor)
        {
            // The boss comes from the group's first enemy link only.
            AbyssTowerBattleInfo bossInfo = AbyssTowerBattleTable.GetAbyssTowerBattleInfo(attowerBattleGroupInfo.enemy_link_index[0]);

            scBoss.SetItem(bossInfo.card_index, bossInfo.level, bossInfo.stat, bossInfo.skill_data);
        }
        else
        {
            for (int i = 0; i < Define.MAX_CARD_SLOT; i++)
            {
                AbyssTowerBattleInfo attowerBattleInfo = AbyssTowerBattleTable.GetAbyssTowerBattleInfo(attowerBattleGroupInfo.enemy_link_index[i]);

                // A missing table entry or a card_index of 0 leaves that enemy slot cleared.
                if (attowerBattleInfo != null && attowerBattleInfo.card_index > 0)
                {
                    CardStatInfo stat = attowerBattleInfo.stat;
                    CardSkillData[] skill = attowerBattleInfo.skill_data;

                    mEnemyDeckHero[i].Set_Hero(attowerBattleInfo.card_index, attowerBattleInfo.level, 0);
                    mEnemyDeckHero[i].SetExtraInfo(stat, skill);
                }
                else
                    mEnemyDeckHero[i].Clear_UI();
            }
        }
    }

    private void SetOriginalEffect()
    {
        NGUITools.SetActive(goSetOn, false);

        // Counts the filled slots per original_index. For example, cards with indices 7, 7 and 3
        // give {7:2, 3:1}.
        Dictionary<int, int> cardSetCount = new Dictionary<int, int>();
        for (int i = 0; i < Define.MAX_CARD_SLOT; i++)
        {
            if (mATDeck[i] == 0) continue;

            UserCardInfo ucInfo = MonoSingleton<UserInfo>.Instance.GetCard(mATDeck[i], false);
            if (ucInfo == null) continue;

            int os_index = ucInfo.GetCardInfo.original_index;
            if (cardSetCount.ContainsKey(os_index))
                cardSetCount[os_index]++;
            else
                cardSetCount.Add(os_index, 1);
        }

        int max_os_index = 0;
        int max_count = 0;
        // Keeps the group with the highest count. Because the comparison is strict, a tie keeps
        // the group enumerated first. An empty deck leaves (0, 0) for the lookup.
        foreach (KeyValuePair<int, int> pair in cardSetCount)
        {
            if (pair.Value > max_count)
            {
                max_os_index = pair.Key;
                max_count = pair.Value;
            }
        }

        // If any lookup returns null, goSetOn stays hidden and the previous set tip texts are left
        // as they were.
        CardOriginalEffectInfo originalInfo = CardOriginalEffectTable.GetOriginalEffect(max_os_index, max_count);
        if (originalInfo == null) return;

        CardOriginalInfo setInfo = CardOriginalTable.GetCardOriginalInfo(originalInfo.os_index);
        if (setInfo == null) return;

        SkillSubInfo subSkillInfo = SkillSubTable.GetSkillSubInfo(originalInfo.effect_type);
        if (subSkillInfo == null) return;

        NGUITools.SetActive(goSetOn, true);
        mSetNameTip = MessageManager.GetMessage(setInfo.name_id);
        string valueDesc = MessageManager.GetMessage(subSkillInfo.name_id);
        mSetValueTip = string.Format(MessageManager.GetMessage(MessageID.eOriginal_Value), valueDesc, originalInfo.effect_value);
    }

    private void SetLeaderEffect(UserCardInfo leaderCard)
    {
        // Scans the skills in order and stops at the first LEADER skill. The skill level at the
        // same index drives the tooltip.
        for (int i = 0; i < Define.MAX_CARD_SKILL; ++i)
        {
            int skill_index = leaderCard.SkillIndex[i];
            SkillInfo skillInfo = SkillTable.GetSkillInfo(skill_index);
            if (skillInfo != null)
            {
                if (skillInfo.skill_type == SkillInfo.SkillType.LEADER)
                {
                    mLeaderTip = MessageManager.GetSkillTooltip(skillInfo, leaderCard.SkillLevel[i]);
                    NGUITools.SetActive(goLeaderOn, true);
                    break;
                }
            }
        }
    }

    private void Update_MyHeroList()
    {
        mMyHeroSortList.Clear();
        // Rebuilt from every owned card, then sorted and filtered into the shown list.
        mMyHeroSortList.AddRange(MonoSingleton<UserInfo>.Instance.CardList.Values);
        mSortFilterData.SortFilterHeroList(mMyHeroSortList, ref mMyHeroShowList);

        // The recycler item count follows the shown list before positions are reset.
        reMyHero.SetMaxCount = mMyHeroShowList.Count;
        reMyHero.ResetPosition();
    }

    private void Update_MyHero(GameObject go, int wrapIndex, int realIndex)
    {
        // wrapIndex picks the pooled view and realIndex picks the card. An index past the end of
        // the list leaves that view as it was.
        if (mMyHeroShowList.Count > realIndex)
        {
            UserCardInfo userCardInfo = mMyHeroShowList[realIndex];
            Card_Slot_Item item = mMyHeroUI[wrapIndex];
            // The second argument marks whether this card already sits in this deck.
            item.Set_Hero(userCardInfo, MonoSingleton<UserInfo>.Instance.IsUseCard(userCardInfo.UniqueIndex, Define.DECK_ABYSSTOWER), true);
            item.SetCallUI = gameObject;
        }
    }

    public void OnClick_Sort()
    {
        HeroSortFilterUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroSortFilterUI, UI_ID.None) as HeroSortFilterUI;
        ui.SetUI(mSortFilterData, OnCallback_Sort);
    }

    private void OnCallback_Sort()
    {
        Update_SortUI();

        // Re-sorts the existing list without reloading the cards from UserInfo.
        mSortFilterData.SortFilterHeroList(mMyHeroSortList, ref mMyHeroShowList);
        reMyHero.SetMaxCount = mMyHeroShowList.Count;
        reMyHero.ResetPosition();
    }

    private void Update_SortUI()
    {
        lbSortText.text = SortFilter.GetHeroSortTypeName(mSortFilterData.SelectType);
        lbFilterOnOff.text = mSortFilterData.IsFilterOn ? MessageManager.GetMessage(MessageID.eSortFilter_FilterOn) : MessageManager.GetMessage(MessageID.eSortFilter_FilterOff);

        bool isAscending = mSortFilterData.IsAscending(mSortFilterData.SelectType);
        // A descending sort flips the arrow vertically.
        spUpDownArrow.flip = isAscending ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
    }

    /// <summary>
    /// Toggles a card. If it is in the deck it is removed; otherwise it goes into the first empty
    /// slot, unless the deck is full or already holds a card with the same group_id.
    /// </summary>
    public void Click_SlotItem(UserCardInfo card)
    {
        int index = mATDeck.IndexOf(card.UniqueIndex);
        if (index >= 0)
        {
            mATDeck[index] = 0;
            Update_MyDeck();

            Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
            if (slot != null)
            {
                slot.IsUse = false;
            }

            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_release);
        }
        else
        {
            // No empty slot means the deck is full.
            if (!mATDeck.Contains(0))
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEmptySlot, 2.0f);
                return;
            }

            bool isSameCard = false;
            for (int i = 0; i < Define.MAX_CARD_SLOT; i++)
            {
                if (mATDeck[i] == 0) continue;

                UserCardInfo plachCard = MonoSingleton<UserInfo>.Instance.GetCard(mATDeck[i], false);

                if (plachCard != null)
                {
                    // The loop breaks on the first match, so isSameCard stays true once it is set.
                    isSameCard = (plachCard.GetCardInfo.group_id == card.GetCardInfo.group_id) ? true : false;
                    if (isSameCard)
                    {
                        MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_SameCard, 2.0f);
                        break;
                    }
                }
            }

            if (isSameCard == false)
            {
                // An empty slot is guaranteed here by the check at the top of this branch.
                index = mATDeck.IndexOf(0);
                mATDeck[index] = card.UniqueIndex;
                Update_MyDeck();

                Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
                if (slot != null)
                {
                    slot.IsUse = true;
                }

                MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_arragement);
            }
        }
    }

    /// <summary>
    /// Removes the card only, with no sound. It does nothing if the card is not in the deck.
    /// </summary>
    public void Release_SlotItem(UserCardInfo card)
    {
        int index = mATDeck.IndexOf(card.UniqueIndex);
        if (index >= 0)
        {
            mATDeck[index] = 0;

            Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
            if (slot != null)
            {
                slot.IsUse = false;
            }

            Update_MyDeck();
        }
    }

    /// <summary>
    /// Searches only the pooled views, returning the first one whose IsEqual matches uid, or null.
    /// Callers skip the update on null.
    /// </summary>
    private Card_Slot_Item GetHeroSlot(long uid)
    {
        for( int i = 0; i < mMyHeroUI.Length; ++i) 
        {
            Card_Slot_Item slot = mMyHeroUI[i];

            if (slot.IsEqual(uid))
            {
                return slot;
            }
        }

        return null;
    }

    public void Show_LeaderTip(Transform tf)
    {
        UITooltip.ShowSimpleText(mLeaderTip, tf);
    }

    public void Show_SetTip(Transform tf)
    {
        UITooltip.ShowItemText(mSetNameTip, mSetValueTip, tf);
    }

    public void Click_Start()
    {
        bool isEmpty = true;
        for (int i = 0; i < Define.MAX_CARD_SLOT; i++)
        {
            // Any positive entry counts as a placed hero.
            if (mATDeck[i] > 0)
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

        bool isNotFreeCost = !MonoSingleton<UserInfo>.Instance.EventList.ContainsKey(S_EventListInfo.EventType.FREE_AT);
        // The key check is skipped while the free event is active.
        if (isNotFreeCost && MonoSingleton<UserInfo>.Instance.Key < mAbyssTowerInfo.enter_cost)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Key, 2.0f);
            return;
        }

        // Locks the UI under "ATStart"; End_StartAnim releases it.
        MonoSingleton<UIManager>.Instance.Lock("ATStart", false, 1.0f);

        NGUITools.SetActive(goDummyCost, true);
        float originPos = goDummyCost.transform.localPosition.x;
        // The cost label moves from (x, 0) up to (x, 40) over 0.7 s. Setting from to Vector3.right
        // * x pins the start y to 0.
        TweenPosition tp = TweenPosition.Begin(goDummyCost, 0.7f, new Vector3(originPos, 40.0f, 0.0f));
        tp.method = UITweener.Method.EaseInOut;
        tp.from = Vector3.right * originPos;

        // The fade starts 0.15 s later and ends about 0.85 s after the click. Its finish triggers
        // End_StartAnim, so the move is already done by then.
        TweenAlpha ta = TweenAlpha.Begin(goDummyCost, 0.7f, 0.0f);
        ta.method = UITweener.Method.EaseInOut;
        ta.delay = 0.15f;
        ta.from = 1.0f;
        ta.SetOnFinished(End_StartAnim);
    }

    void End_StartAnim()
    {
        MonoSingleton<UIManager>.Instance.UnLock("ATStart");
        // The deck is saved before the request, whatever the server answers.
        MonoSingleton<SaveDataManager>.Instance.SetUserData_Deck(Define.DECK_ABYSSTOWER, mATDeck);

        StartAbyssTowerPacket arPakcet = new StartAbyssTowerPacket(mAbyssTowerInfo.index);
        MonoSingleton<NetworkManager>.Instance.Send(arPakcet, (p) =>
        {
            StartAbyssTowerPacket startAT = new StartAbyssTowerPacket(p, mAbyssTowerInfo.diff, mAbyssTowerInfo.index);
            if (startAT.ErrorCode == 0)
            {
                // Status 0 stores the floor and battle type in TempValue, then loads the battle
                // scene.
                if (startAT.Status == 0)
                {
                    TempValue.SelectAbyssTowerInfo = mAbyssTowerInfo;
                    TempValue.CurrBattleType = BattleType.ABYSS_TOWER;
                    MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BattleScene, true, LoadingType.ABYSS_TOWER);
                }
                else if (startAT.Status == 1 || startAT.Status == 2)
                {
                    // Statuses 1 and 2 re-check user events and then refresh the cost label. Any
                    // other status or error code does nothing here.
                    MonoSingleton<NetworkManager>.Instance.CheckUserEvent(Update_Cost);
                }
            }
        });
    }

    public void Res_Sell_Card(long uid)
    {
        // Drops the sold card from the deck and from both hero lists.
        int index = mATDeck.IndexOf(uid);
        if(index >= 0)
        {
            mATDeck[index] = 0;
            Update_MyDeck();
        }

        mMyHeroSortList.RemoveAll((UserCardInfo x) => { return x.UniqueIndex == uid; });
        mMyHeroShowList.RemoveAll((UserCardInfo x) => { return x.UniqueIndex == uid; });

        // The recycler count is updated before the card's pooled view, if any, is deleted.
        reMyHero.SetMaxCount = mMyHeroShowList.Count;
        Card_Slot_Item slot = GetHeroSlot(uid);
        if (slot != null)
        {
            reMyHero.DeleteItem(slot.transform);
        }
    }

    public void Res_Set_Representative_Card(long old_uid, long new_uid)
    {
        // Redraws the deck, then moves the representative marker from the old card's pooled view
        // to the new one's, where those views exist.
        Update_MyDeck();

        Card_Slot_Item old_slot = GetHeroSlot(old_uid);
        if (old_slot != null)
        {
            old_slot.SetRepresentive = false;
        }

        Card_Slot_Item new_slot = GetHeroSlot(new_uid);
        if (new_slot != null)
        {
            new_slot.SetRepresentive = true;
        }
    }
}
