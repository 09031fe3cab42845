/*
 * Runs the screen shown before a battle. Create adds a card slot under every node of the ally and
 * enemy deck roots and wires three deck tabs. Set_Campaign, Set_Dungeon or Set_SpecialAdventure
 * then stores the battle type and its info in TempValue or in fields, fills the title, cost and
 * lock overlays, and calls Set_Enemy. Open draws the deck of the selected tab. Pressing start runs
 * Check_EnterCondition, plays the cost animation and, when the fade ends, sends the start packet
 * for the stored battle type. Every request uses mCurrTab's number as the deck, and BaseDeck is
 * saved only after a successful response.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleReadyUI : UIBase
{
    [SerializeField] private UILabel lbTitle;                   //타이틀
    [SerializeField] private GameObject goLeaderOn;             //리더스킬 On
    [SerializeField] private GameObject goSetOn;                //이밸류 On
    [SerializeField] private GameObject goMyDeckRoot;
    [SerializeField] private GameObject goEnemyDeckRoot;
    [SerializeField] private Card_SimpleInfo scEquipBoss;                    //장비 던전 보스 심플 슬롯
    [SerializeField] private UISprite spCost;
    [SerializeField] private UILabel lbCost;
    /// <summary>
    /// Duplicate of the cost icon. It is hidden on Open and shown only while Click_BattleStart
    /// floats it up and fades it out; lbCostDuplicate is its label.
    /// </summary>
    [SerializeField] private UISprite spCostDummy;
    [SerializeField] private UILabel lbCostDuplicate;
    [SerializeField] private GameObject goLockAuto;             //오토머신 Lock
    [SerializeField] private GameObject goAutoOn;               //오토On
    [SerializeField] private UILabel lbAuto;                    //오토머신 Off/On
    [SerializeField] private UILabel lbAutoCount;               //오토머신 반복 횟수(Off = "-"표시, On="X회 반복" 표시)
    /// <summary>
    /// Overlay that hides the immediate-complete buttons. Set_Campaign, Set_Dungeon,
    /// Set_SpecialAdventure, Return and Update_ImmediatelyComplete each rewrite it, so the last of
    /// them to run decides whether it shows.
    /// </summary>
    [SerializeField] private GameObject goLockIM;
    [SerializeField] private UILabel lbIMCount;                                 //즉시완료 횟수

    [SerializeField] private GameObject goTabRoot;
    /// <summary>
    /// Create instantiates this prefab once under every transform found below the two deck roots.
    /// </summary>
    [SerializeField] private GameObject prefSlot;

    /// <summary>
    /// Keys are deck numbers 1 to 3. They match UserInfo.BaseDeck and the deck number sent in the
    /// start and immediate-complete packets.
    /// </summary>
    private Dictionary<int, Tab_Item> mDeckTabList = new Dictionary<int, Tab_Item>();               //전체 덱 전환 버튼

    /// <summary>
    /// Filled in Create in hierarchy order. The rest of the class indexes positions 0 to 4, so each
    /// root needs at least five slots. Position 0 is the leader in the ally deck and the boss in
    /// the enemy deck.
    /// </summary>
    private Card_Slot_Item[] mMyDeckHero;
    private Card_Slot_Item[] mEnemyDeckHero;

    /// <summary>
    /// Set_Campaign writes this field and Set_SpecialAdventure writes mCurrSpcAdvInfo. Neither
    /// clears the other, so only the one matching TempValue.CurrBattleType is meaningful.
    /// </summary>
    private CampaignInfo mCurrCampaignInfo;
    private CampaignSpcAdvInfo mCurrSpcAdvInfo;

    /// <summary>
    /// Null until Update_Tab runs during Open. Select_DeckTab, Check_EnterCondition and every
    /// packet read its tab number.
    /// </summary>
    private Tab_Item mCurrTab;

    /// <summary>
    /// Written by SetLeaderEffect and SetOriginalEffect and read by the two Show_ methods when the
    /// player taps the indicators.
    /// </summary>
    private string mLeaderTip = string.Empty;              //리더 스킬 툴팁
    private string mSetNameTip = string.Empty;              //이밸류 타이틀 툴팁
    private string mSetValueTip = string.Empty;             //이밸류 내용 툴팁

    /// <summary>
    /// Must run once before Open. Running it a second time would hit Dictionary.Add with keys 1 to
    /// 3 already present, which throws.
    /// </summary>
    public override void Create()
    {
        base.Create();

        // Passing true includes inactive objects, and the result also contains the root itself,
        // which the loops skip. Both arrays are captured before any slot is added, so the new
        // slots are not iterated. Every existing descendant, not only direct children, receives a
        // slot.
        Transform[] tfAll = goMyDeckRoot.GetComponentsInChildren<Transform>(true);
        Transform[] tfAll2 = goEnemyDeckRoot.transform.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < tfAll.Length; i++)
        {
            if (tfAll[i].gameObject == goMyDeckRoot)
                continue;

            // The object that UIInvert.AddChild returns must carry a Card_Slot_Item, because its
            // component is used without a null check.
            GameObject go = UIInvert.AddChild(tfAll[i].gameObject, prefSlot);
            Card_Slot_Item card = go.GetComponent<Card_Slot_Item>();
            card.SetClickCallBack(SlotType.MY_DECK_ABYSS);
        }

        for (int i = 0; i < tfAll2.Length; i++)
        {
            if (tfAll2[i].gameObject == goEnemyDeckRoot)
                continue;

            GameObject go = UIInvert.AddChild(tfAll2[i].gameObject, prefSlot);
            Card_Slot_Item card = go.GetComponent<Card_Slot_Item>();
            card.SetClickCallBack(SlotType.ENEMY_DECK_ABYSS);
        }

        // Collected only after instantiation, in depth-first hierarchy order, so index i follows
        // the order of the anchors under the root.
        mMyDeckHero = goMyDeckRoot.GetComponentsInChildren<Card_Slot_Item>(true);
        mEnemyDeckHero = goEnemyDeckRoot.GetComponentsInChildren<Card_Slot_Item>(true);

        // The loop below takes the first three Tab_Item components found and gives them numbers 1,
        // 2 and 3. Fewer than three tabs would throw IndexOutOfRangeException.
        Tab_Item[] tabs = goTabRoot.GetComponentsInChildren<Tab_Item>(true);

        //덱탭
        for(int i = 0; i < 3; i++)
        {
            tabs[i].SetOn = false;
            tabs[i].SetOnClick = Select_DeckTab;
            tabs[i].SetTabNum = i + 1;

            mDeckTabList.Add(i + 1, tabs[i]);
        }
    }

    public override void Open()
    {
        base.Open();

        // Clears any dummy left visible by an earlier start animation.
        NGUITools.SetActive(spCostDummy.gameObject, false);

        // Auto-play is reset every time the screen opens, so Update_AutoUI shows Off and "-" until
        // the auto settings change TempValue.
        TempValue.IsAutoPlay = false;
        TempValue.AutoPlayCount = 0;

        // Update_Tab must run before Update_Deck, because Update_Deck reads mCurrTab.
        Update_Tab();
        Update_Deck();
        Update_AutoUI();           //오토머신
        Update_ImmediatelyComplete();   //즉시완료
    }

    /// <summary>
    /// Reopens the screen that called this one, then recomputes the immediate-complete lock. For a
    /// campaign the lock follows whether the chapter is cleared. Update_ImmediatelyComplete instead
    /// follows the remaining count.
    /// </summary>
    public override void Return()
    {
        if (CallUI != UI_ID.None)
        {
            MonoSingleton<UIManager>.Instance.OpenUI(CallUI);
        }

        if (TempValue.CurrBattleType == BattleType.CAMPAIGN && mCurrCampaignInfo != null)
        {
            bool existImmTx = MonoSingleton<UserInfo>.Instance.IsCampaignClear(
                                            mCurrCampaignInfo.difficulty,
                                            mCurrCampaignInfo.episode_num,
                                            mCurrCampaignInfo.chapter_num);

            NGUITools.SetActive(goLockIM, !existImmTx);
        }
        else
        {
            NGUITools.SetActive(goLockIM, true);
        }        
    }

    private void Update_Tab()
    {
        if (mCurrTab != null)
        {
            mCurrTab.SetOn = false;
        }

        // BaseDeck must be 1, 2 or 3. Any other value throws KeyNotFoundException.
        mCurrTab = mDeckTabList[MonoSingleton<UserInfo>.Instance.BaseDeck];
        mCurrTab.SetOn = true;
    }

    /// <summary>
    /// Click callback given to each tab in Create. It reads mCurrTab's number before anything else,
    /// so Open must already have run. Tapping the tab that is already selected does nothing.
    /// </summary>
    public void Select_DeckTab(int deck)
    {
        if (deck == mCurrTab.GetTabNum)
            return;

        if (mCurrTab != null)
        {
            mCurrTab.SetOn = false;
        }

        mCurrTab = mDeckTabList[deck];
        mCurrTab.SetOn = true;

        // Only the display changes here. BaseDeck keeps its old value until a start or
        // immediate-complete response succeeds.
        Update_Deck();
    }

    #region 오토머신
    public void Update_AutoUI()
    {
        // With auto on and a count of 3, the label shows eVip_Count formatted with 3. With auto
        // off it shows "-".
        lbAutoCount.text = TempValue.IsAutoPlay ? MessageManager.GetMessage(MessageID.eVip_Count, TempValue.AutoPlayCount) : "-";
        NGUITools.SetActive(goAutoOn, TempValue.IsAutoPlay);
        lbAuto.text = TempValue.IsAutoPlay ? MessageManager.GetMessage(MessageID.eBattleReady_AutoStart_On) : MessageManager.GetMessage(MessageID.eBattleReady_AutoStart_Off);
    }

    public void Click_AutoSetting()
    {
        // The settings screen leaves its choices in TempValue. This screen shows them only when
        // Update_AutoUI runs again.
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AutoSettingUI);
    }
    #endregion

    #region 즉시완료
    /// <summary>
    /// The count label is always refreshed. The lock is lifted only in a campaign with at least one
    /// immediate completion left; every other battle type keeps it shown.
    /// </summary>
    private void Update_ImmediatelyComplete()
    {
        lbIMCount.text = MessageManager.GetMessage(MessageID.eNormal_EA, MonoSingleton<UserInfo>.Instance.CampaignImmediatelyCount);

        if (TempValue.CurrBattleType == BattleType.CAMPAIGN)
        {
            if (MonoSingleton<UserInfo>.Instance.CampaignImmediatelyCount == 0)
            {
                NGUITools.SetActive(goLockIM, true);
            }
            else
            {
                NGUITools.SetActive(goLockIM, false);
            }
        }
        else
        {
            NGUITools.SetActive(goLockIM, true);            
        }        
    }

    /// <summary>
    /// Both buttons share Req_Complete_Campaign_Immediately and differ only in the run count, 1 or
    /// 5.
    /// </summary>
    public void Click_Immediately_Complete_1()
    {
        Req_Complete_Campaign_Immediately(1);
    }

    public void Click_Immediately_Complete_5()
    {
        Req_Complete_Campaign_Immediately(5);
    }

    /// <summary>
    /// Checks entry for count runs first. It then asks for confirmation, snapshots levels, sends
    /// the request and, on error code 0, refreshes the screen and opens the result UI. A declined
    /// dialog or a failed check sends nothing.
    /// </summary>
    private void Req_Complete_Campaign_Immediately(int count)
    {
        if (false == Check_EnterCondition(true, count))
            return;

        MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAsk_Use_Immediately_Complete, (isOk) =>
        {
            if (isOk == false)
                return;

            // Levels are recorded before the request so the result screen can compare them with
            // levels after the reward. Empty positions stay 0.
            int[] prevLevel = new int[5];

            for (int i = 0; i < 5; i++)
            {
                UserCardInfo cardInfo = mMyDeckHero[i].GetUserCardInfo;
                if (cardInfo == null)
                    continue;

                prevLevel[i] = cardInfo.Level;
            }

            // Carries the campaign index, the selected deck number and the number of runs.
            CompleteCampaignImmediatelyPacket requestPacket = new CompleteCampaignImmediatelyPacket(mCurrCampaignInfo.index, mCurrTab.GetTabNum, count);
            MonoSingleton<NetworkManager>.Instance.Send(requestPacket, (packet) =>
            {
                // The response also receives the energy spent. For example, 5 runs with an
                // enter_point of 6 pass 30.
                CompleteCampaignImmediatelyPacket response = new CompleteCampaignImmediatelyPacket(packet, count, count * mCurrCampaignInfo.enter_point);
                if (response.ErrorCode == 0)
                {
                    // Saving the deck makes the next Open select this tab.
                    MonoSingleton<UserInfo>.Instance.BaseDeck = mCurrTab.GetTabNum;

                    Update_ImmediatelyComplete();
                    // Refreshes the status of cards already placed instead of rebuilding the deck,
                    // so the leader and set indicators stay as they are.
                    Update_DeckInfo();

                    ImmediatelyCompleteUI completeUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ImmediatelyCompleteUI) as ImmediatelyCompleteUI;
                    // count == 1 tells the result screen that this was a single run.
                    completeUI.Set_Result((count == 1), response.ResultData);
                    completeUI.Set_ExpGold(response.GetGold, response.GetExp, response.IsLevelUp, prevLevel);

                    if (response.GetMileage > 0)
                    {
                        string msg = MessageManager.GetMessage(MessageID.eEvent_Get_Mileage, response.GetMileage, response.TodayFreeMileage, response.TodayFreeMaxMileage);
                        MonoSingleton<UIManager>.Instance.ShowNotice(msg);
                    }

                    // Rechecked after rewards arrive, with the current double-gold flag.
                    MonoSingleton<NetworkManager>.Instance.CheckUserEvent(S_EventListInfo.EventType.GOLD_DOUBLE, TempValue.IsGold_x2);
                }
            });
        }, true);
    }
    #endregion

    #region Set
    /// <summary>
    /// Must be called before start or immediate complete, because both read mCurrCampaignInfo.
    /// </summary>
    public void Set_Campaign(CampaignInfo info)
    {
        TempValue.CurrBattleType = BattleType.CAMPAIGN;
        mCurrCampaignInfo = info;
        //난이도
        string difficulty = MessageManager.GetMessage((MessageID)(104001 + mCurrCampaignInfo.difficulty - 1));
        // The difficulty text uses message id 104001 + difficulty - 1, so difficulty 2 gives
        // 104002. Episode 3, chapter 7 shows as "3-7 (text)".
        lbTitle.text = string.Format("{0}-{1} ({2})", info.episode_num, info.chapter_num, difficulty);
        //소모 자원
        spCost.spriteName = "icon_cp";
        spCostDummy.spriteName = "icon_cp";
        // The cost appears negative: an enter_point of 6 shows "-6". The duplicate copies it for
        // the animation.
        lbCost.text = "-" + info.enter_point;
        lbCostDuplicate.text = lbCost.text;

        //오토머신
        bool existImmTx = MonoSingleton<UserInfo>.Instance.IsCampaignClear(
                                                    mCurrCampaignInfo.difficulty,
                                                    mCurrCampaignInfo.episode_num,
                                                    mCurrCampaignInfo.chapter_num);

        // The auto lock is lifted only when the chapter is cleared and the VIP level is above 0.
        // The immediate-complete lock is lifted only for a cleared chapter.
        bool isVip = MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel > 0;

        NGUITools.SetActive(goLockAuto, !existImmTx || !isVip);
        //즉시완료
        NGUITools.SetActive(goLockIM, !existImmTx);

        // Runs last because it reads the battle type and info stored just above.
        Set_Enemy();
    }

    /// <summary>
    /// Keeps the dungeon in TempValue.SelectDungeonInfo rather than a field. Set_Enemy,
    /// Check_EnterCondition, Click_BattleStart and End_CostAnim all read it from there. Immediate
    /// complete stays locked for dungeons.
    /// </summary>
    public void Set_Dungeon(DungeonInfo info)
    {
        TempValue.CurrBattleType = BattleType.DUNGEON;
        TempValue.SelectDungeonInfo = info;
        //난이도
        string difficulty = MessageManager.GetMessage((MessageID)(104001 + info.diff - 1));
        lbTitle.text = string.Format("{0} ({1})", info.GetDungeonName, difficulty);
        //소모 자원
        spCost.spriteName = "icon_bp";
        spCostDummy.spriteName = "icon_bp";
        lbCost.text = "-" + info.enter_value;
        lbCostDuplicate.text = lbCost.text;

        //오토머신
        bool isVip = MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel > 0;
        NGUITools.SetActive(goLockAuto, !isVip);
        NGUITools.SetActive(goLockIM, true);

        Set_Enemy();
    }

    /// <summary>
    /// Uses the same 104001-based difficulty message as the other Set methods, formatted with the
    /// adventure's name and episode.
    /// </summary>
    public void Set_SpecialAdventure(S_SpecialAdventure sInfo)
    {
        TempValue.CurrBattleType = BattleType.SPECIAL_CAMPAIGN;
        mCurrSpcAdvInfo = sInfo.GetSpecialInfo;

        string difficulty = MessageManager.GetMessage((MessageID)(104001 + mCurrSpcAdvInfo.difficulty - 1));
        lbTitle.text = MessageManager.GetMessage(MessageID.eDeckSetting_SpcAdv_Title, mCurrSpcAdvInfo.GetName, mCurrSpcAdvInfo.episode_num, difficulty);

        //소모 자원
        ItemInfo iInfo = ItemTable.GetItemInfo(mCurrSpcAdvInfo.enter_item_index);
        // If the item lookup returns null, the cost icon and labels keep whatever an earlier Set
        // call wrote.
        if (iInfo != null)
        {
            spCost.spriteName = iInfo.icon_name;
            spCostDummy.spriteName = iInfo.icon_name;
            lbCost.text = "-" + mCurrSpcAdvInfo.enter_item_count;
            lbCostDuplicate.text = lbCost.text;
        }

        //오토머신
        NGUITools.SetActive(goLockAuto, true);
        // Auto-play and immediate complete both stay locked for this battle type.
        NGUITools.SetActive(goLockIM, true);

        Set_Enemy();
    }
    #endregion

    #region Update
    /// <summary>
    /// Rebuilds the five ally positions from the selected deck. GetDeck's list is indexed 0 to 4
    /// directly, so it must hold at least five ids. An id of 0 clears that slot. The leader
    /// indicator is hidden first and shown again only if position 0 holds a card with a leader
    /// skill.
    /// </summary>
    private void Update_Deck()
    {
        NGUITools.SetActive(goLeaderOn, false);

        int deck = mCurrTab.GetTabNum;
        int[] cards = new int[5];

        List<long> myDeck = MonoSingleton<UserInfo>.Instance.GetDeck(deck);
        for (int i = 0; i < 5; i++)
        {
            if (myDeck[i] == 0)
            {
                mMyDeckHero[i].Clear_UI();
            }
            else
            {
                UserCardInfo heroInfo = MonoSingleton<UserInfo>.Instance.GetCard(myDeck[i]);

                mMyDeckHero[i].Set_Hero(heroInfo, false, true);
                // Card indexes feed SetOriginalEffect. Empty positions stay 0, and that method
                // skips them.
                cards[i] = heroInfo.CardIndex;

                if (i == 0)
                {
                    SetLeaderEffect(heroInfo);
                }
            }
        }

        SetOriginalEffect(cards);
    }

    /// <summary>
    /// Updates only the status of the five slots, for example after rewards change levels. The
    /// cards they hold are not replaced.
    /// </summary>
    private void Update_DeckInfo()
    {
        for(int i = 0; i < 5; ++i)
        {
            mMyDeckHero[i].Update_Status();
        }
    }

    /// <summary>
    /// Hides both enemy displays and clears five enemy slots, then shows the display that fits the
    /// battle type. Campaign and special campaign share the same steps and differ only in where
    /// link_boss_battle comes from. A null battle entry leaves the enemy deck visible but empty.
    /// </summary>
    private void Set_Enemy()
    {
        NGUITools.SetActive(goEnemyDeckRoot, false);
        NGUITools.SetActive(scEquipBoss.gameObject, false);

        //초기화
        for (int i = 0; i < 5; i++)
        {
            // Clearing first stops enemies from a previous Set call from staying in slots the new
            // battle leaves empty.
            mEnemyDeckHero[i].Clear_UI();
        }

        //보스 보이기
        switch (TempValue.CurrBattleType)
        {
            case BattleType.CAMPAIGN:
                {
                    NGUITools.SetActive(goEnemyDeckRoot, true);

                    CampaignBattleInfo battleInfo = CampaignBattleTable.GetCampaignBattleInfo(mCurrCampaignInfo.link_boss_battle);
                    if (battleInfo != null)
                    {
                        CampaignBossInfo bossInfo = CampaignBossTable.GetCampaignBossInfo(battleInfo.link_boss_index);
                        if (bossInfo != null)
                        {
                            // The boss always takes slot 0. enemyInfo entries 0 to 3 go to slots 1
                            // to 4 only when their index is above 0, so enemyInfo needs at least
                            // four entries.
                            mEnemyDeckHero[0].Set_Hero(bossInfo.boss_card_index, bossInfo.level, 0);
                            mEnemyDeckHero[0].SetExtraInfo(bossInfo.stat, bossInfo.skill_data);
                        }

                        for (int i = 0; i < 4; i++)
                        {
                            if (battleInfo.enemyInfo[i].index > 0)
                            {
                                mEnemyDeckHero[i + 1].Set_Hero(battleInfo.enemyInfo[i].index, battleInfo.enemyInfo[i].level, 0);
                                mEnemyDeckHero[i + 1].SetExtraInfo(battleInfo.enemyInfo[i].stat, battleInfo.enemyInfo[i].skill_data);
                            }
                        }
                    }
                }
                break;
            case BattleType.SPECIAL_CAMPAIGN:
                {
                    NGUITools.SetActive(goEnemyDeckRoot, true);

                    CampaignBattleInfo battleInfo = CampaignBattleTable.GetCampaignBattleInfo(mCurrSpcAdvInfo.link_boss_battle);
                    if (battleInfo != null)
                    {
                        CampaignBossInfo bossInfo = CampaignBossTable.GetCampaignBossInfo(battleInfo.link_boss_index);
                        if (bossInfo != null)
                        {
                            mEnemyDeckHero[0].Set_Hero(bossInfo.boss_card_index, bossInfo.level, 0);
                            mEnemyDeckHero[0].SetExtraInfo(bossInfo.stat, bossInfo.skill_data);
                        }

                        for (int i = 0; i < 4; i++)
                        {
                            if (battleInfo.enemyInfo[i].index > 0)
                            {
                                mEnemyDeckHero[i + 1].Set_Hero(battleInfo.enemyInfo[i].index, battleInfo.enemyInfo[i].level, 0);
                                mEnemyDeckHero[i + 1].SetExtraInfo(battleInfo.enemyInfo[i].stat, battleInfo.enemyInfo[i].skill_data);
                            }
                        }
                    }
                }
                break;
            case BattleType.DUNGEON:
                {
                    // An equipment dungeon shows one boss card in scEquipBoss instead of the enemy
                    // deck. phase_count selects the last phase's group: a phase_count of 3 reads
                    // enemy_link_index[2], so the value must be at least 1.
                    if (TempValue.SelectDungeonInfo.type == DungeonType.EQUIP)
                    {
                        NGUITools.SetActive(scEquipBoss.gameObject, true);

                        int phase = TempValue.SelectDungeonInfo.phase_count;
                        DungeonBattleGroupInfo battleInfo = DungeonTableManager.GetDungeonBattleGroupInfo(TempValue.SelectDungeonInfo.type, TempValue.SelectDungeonInfo.enemy_link_index[phase - 1]);
                        if (battleInfo != null)
                        {                            
                            DungeonBattleInfo bossInfo = DungeonTableManager.GetDungeonBattleInfo(TempValue.SelectDungeonInfo.type, battleInfo.enemy_link_index[0]);
                            scEquipBoss.SetItem(bossInfo.card_index, bossInfo.level, bossInfo.stat, bossInfo.skill_data);
                        }
                    }
                    else
                    {
                        NGUITools.SetActive(goEnemyDeckRoot, true);

                        int phase = TempValue.SelectDungeonInfo.phase_count;
                        DungeonBattleGroupInfo battleInfo = DungeonTableManager.GetDungeonBattleGroupInfo(TempValue.SelectDungeonInfo.type, TempValue.SelectDungeonInfo.enemy_link_index[phase - 1]);
                        if (battleInfo != null)
                        {
                            // Other dungeon types read five entries from the group into slots 0 to
                            // 4 and skip any entry the table can't find.
                            for (int i = 0; i < 5; i++)
                            {
                                DungeonBattleInfo bossInfo = DungeonTableManager.GetDungeonBattleInfo(TempValue.SelectDungeonInfo.type, battleInfo.enemy_link_index[i]);
                                if (bossInfo != null)
                                {
                                    mEnemyDeckHero[i].Set_Hero(bossInfo.card_index, bossInfo.level, 0);
                                    mEnemyDeckHero[i].SetExtraInfo(bossInfo.stat, bossInfo.skill_data);
                                }
                            }                            
                        }
                    }
                }
                break;
        }
    }
    #endregion

    #region CallBack
    /// <summary>
    /// Opens deck settings with this screen recorded as its caller. It then closes this screen and,
    /// if set, the screen that opened this one.
    /// </summary>
    public void Click_DeckSetting()
    {
        DeckSettingUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DeckSettingUI, UI_ID.BattleReadyUI) as DeckSettingUI;
        ui.Set_OpenType(RegionType.NONE);

        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleReadyUI);        
        if (CallUI != UI_ID.None)
        {
            MonoSingleton<UIManager>.Instance.CloseUI(CallUI);
        }
    }

    /// <summary>
    /// A daily dungeon with no daily type today shows a notice and returns home. Otherwise entry is
    /// checked, input is locked under the key "BattleStart", and the cost animation starts.
    /// End_CostAnim runs when that animation finishes and releases the same key.
    /// </summary>
    public void Click_BattleStart()
    {
        if(TempValue.CurrBattleType == BattleType.DUNGEON && TempValue.SelectDungeonInfo.type == DungeonType.DAILY)
        {
            if(TempValue.TodayDailyType == DailyDungeonType.NONE)
            {
                MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotOpen_Daily);

                MonoSingleton<UIManager>.Instance.GoHome();
                return;
            }
        }

        if (false == Check_EnterCondition())
            return;

        MonoSingleton<UIManager>.Instance.Lock("BattleStart");

        //자원 소모 애니메이션
        spCostDummy.spriteName = spCost.spriteName;
        // The dummy copies the current cost so the animation looks like the cost label itself
        // lifting. It moves from (posX, 0) to (posX, 40) over 0.7 s. Its alpha fades from 1 to 0
        // over 0.7 s after a 0.15 s delay, so the finish callback fires about 0.85 s after the
        // tap.
        lbCostDuplicate.text = lbCost.text;
        NGUITools.SetActive(spCostDummy.gameObject, true);
        float posX = spCostDummy.gameObject.transform.localPosition.x;
        TweenPosition tp = TweenPosition.Begin(spCostDummy.gameObject, 0.7f, new Vector3(posX, 40, 0));
        tp.method = UITweener.Method.EaseInOut;
        tp.from = Vector3.right * posX;
        TweenAlpha ta = TweenAlpha.Begin(spCostDummy.gameObject, 0.7f, 0);
        ta.method = UITweener.Method.EaseInOut;
        ta.delay = 0.15f;
        ta.from = 1;
        ta.SetOnFinished(End_CostAnim);
    }

    /// <summary>
    /// The deck must hold at least one card, then the resource for the current battle type is
    /// checked. The defaults describe a single normal start. For 5 immediate campaign runs at an
    /// enter_point of 6, it needs at least 5 immediate completions and 30 energy. The first failing
    /// check shows its notice and returns false.
    /// </summary>
    private bool Check_EnterCondition(bool isImmediately = false, int playCount = 1)
    {
        {
            int deck = mCurrTab.GetTabNum;
            List<long> myDeck = MonoSingleton<UserInfo>.Instance.GetDeck(deck);
            // FindIndex returns -1 when every id is 0, which means an empty deck.
            if (myDeck == null || myDeck.FindIndex(x => x > 0) < 0)
            {
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eRequireApplyHero);
                return false;
            }
        }

        switch (TempValue.CurrBattleType)
        {
            case BattleType.DUNGEON:
                // Dungeons compare keys with enter_value. The run count isn't used here.
                if (MonoSingleton<UserInfo>.Instance.Key < TempValue.SelectDungeonInfo.enter_value)
                {
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eNotEnough_Key));
                    return false;
                }
                break;
            case BattleType.CAMPAIGN:
                if(isImmediately)
                {
                    if(MonoSingleton<UserInfo>.Instance.CampaignImmediatelyCount < playCount)
                    {
                        MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Complete_Immediately);
                        return false;
                    }                    
                }

                {
                    //에너지 확인
                    int totalCost = mCurrCampaignInfo.enter_point * playCount;
                    if (MonoSingleton<UserInfo>.Instance.Energy < totalCost)
                    {
                        MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Energy);
                        return false;
                    }
                }
                break;
            case BattleType.SPECIAL_CAMPAIGN:
                // A special campaign needs a running timer for its index and then enough of the
                // entry item.
                if (false == MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SPECIAL_CAMPAIGN, mCurrSpcAdvInfo.index))
                {
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eError_NotFound_SpecialInfo));
                    return false;
                }

                //재화 확인
                if (false == MonoSingleton<UserInfo>.Instance.CheckItemCount(mCurrSpcAdvInfo.enter_item_index, mCurrSpcAdvInfo.enter_item_count))
                {
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eNotEnough_Goods));
                    return false;
                }
                break;
        }       

        return true;
    }

    /// <summary>
    /// Copies the auto count into AutoPlayManager before sending the start request for the current
    /// battle type. UnLock at the end sits outside the response callbacks, so it doesn't depend on
    /// the response's error code.
    /// </summary>
    private void End_CostAnim()
    {
        if (TempValue.IsAutoPlay)
        {
            MonoSingleton<AutoPlayManager>.Instance.MaxAutoCount = TempValue.AutoPlayCount;
        }

        //전투 시작 패킷
        switch (TempValue.CurrBattleType)
        {
            case BattleType.DUNGEON:
                {                                        
                    StartDungeonPacket requestPacket = new StartDungeonPacket(TempValue.SelectDungeonInfo.index, (int)TempValue.SelectDungeonInfo.type, TempValue.SelectDungeonInfo.subType, mCurrTab.GetTabNum);
                    MonoSingleton<NetworkManager>.Instance.Send(requestPacket, (packet) =>
                    {
                        StartDungeonPacket response = new StartDungeonPacket(packet, TempValue.SelectDungeonInfo.type, TempValue.SelectDungeonInfo.subType);
                        if (response.ErrorCode == 0)
                        {
                            // NORMAL starts the battle. NEW_RELOAD_TIME refreshes the daily
                            // dungeon instead. Any other status does nothing.
                            if (response.Status == (int)DungeonReloadTimeStatus.NORMAL)
                            {
                                if (TempValue.IsAutoPlay)
                                {
                                    // One run is taken from the remaining auto count for each
                                    // accepted start. MaxAutoCount keeps the value set before it.
                                    TempValue.AutoPlayCount--;
                                }

                                MonoSingleton<UserInfo>.Instance.BaseDeck = mCurrTab.GetTabNum;

                                // LOGIN stays as the loading type for any dungeon type not listed
                                // below.
                                LoadingType loading = LoadingType.LOGIN;

                                switch (TempValue.SelectDungeonInfo.type)
                                {
                                    case DungeonType.EQUIP:  loading = LoadingType.EQUIP_DUNGEON;    break;
                                    case DungeonType.DAILY: loading = LoadingType.DAILY_DUNGEON; break;
                                    case DungeonType.STONE: loading = LoadingType.STONE_DUNGEON; break;
                                }

                                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BattleScene, true, loading);
                            }
                            else if(response.Status == (int)DungeonReloadTimeStatus.NEW_RELOAD_TIME)
                            {
                                Refresh_DailyDungeonInfo();
                            }


                        }
                    });
                }
                break;
            case BattleType.CAMPAIGN:
                {                    
                    StartCampaignPacket requestPacket = new StartCampaignPacket(mCurrCampaignInfo.index, mCurrTab.GetTabNum, false);
                    MonoSingleton<NetworkManager>.Instance.Send(requestPacket, (packet) =>
                    {
                        StartCampaignPacket response = new StartCampaignPacket(packet, mCurrCampaignInfo.index, false);
                        if (response.ErrorCode == 0)
                        {
                            if (TempValue.IsAutoPlay)
                            {
                                TempValue.AutoPlayCount--;
                            }

                            // An active tutorial moves to its next step only after the start is
                            // accepted.
                            if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying)
                            {
                                MonoSingleton<TutorialManager>.Instance.NextTutorial();
                            }

                            MonoSingleton<UserInfo>.Instance.BaseDeck = mCurrTab.GetTabNum;

                            // The adventure is started with the server's event list before the
                            // scene changes.
                            MonoSingleton<AdventureManager>.Instance.Start_Adventure(mCurrCampaignInfo, response.EventList);
                            MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.AdventureScene, true, LoadingType.CAMPAIGN);

                            MonoSingleton<NetworkManager>.Instance.CheckUserEvent(S_EventListInfo.EventType.GOLD_DOUBLE, TempValue.IsGold_x2);
                        }
                    });
                }
                break;

            case BattleType.SPECIAL_CAMPAIGN:
                {
                    StartSpecialCampaignPacket requestPacket = new StartSpecialCampaignPacket(mCurrSpcAdvInfo.index, mCurrTab.GetTabNum, false);
                    MonoSingleton<NetworkManager>.Instance.Send(requestPacket, (packet) =>
                    {
                        // The auto count isn't decremented here. Set_SpecialAdventure shows the
                        // auto lock for this battle type.
                        StartSpecialCampaignPacket response = new StartSpecialCampaignPacket(packet, false);
                        if (response.ErrorCode == 0)
                        {
                            MonoSingleton<UserInfo>.Instance.BaseDeck = mCurrTab.GetTabNum;

                            MonoSingleton<AdventureManager>.Instance.Start_SpecialAdventure(mCurrSpcAdvInfo, response.EventList);
                            MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.AdventureScene, true, LoadingType.CAMPAIGN);

                            MonoSingleton<NetworkManager>.Instance.CheckUserEvent(S_EventListInfo.EventType.GOLD_DOUBLE, TempValue.IsGold_x2);
                        }
                    });
                }
                break;
        }
        

        MonoSingleton<UIManager>.Instance.UnLock("BattleStart");
    }

    /// <summary>
    /// Shows a notice and turns auto-play off, then requests the daily dungeon status again. On
    /// success it returns home and opens the dungeon select screen if there is no daily type today,
    /// or otherwise the daily dungeon screen for today's type.
    /// </summary>
    private void Refresh_DailyDungeonInfo()
    {
        MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eDailyDungeon_Change_Info);

        TempValue.IsAutoPlay = false;

        GetDailyDungeonStatusPacket packet = new GetDailyDungeonStatusPacket();
        MonoSingleton<NetworkManager>.Instance.Send(packet, (recvPacket) =>
        {
            GetDailyDungeonStatusPacket recvStatus = new GetDailyDungeonStatusPacket(recvPacket, false);
            if (recvStatus.ErrorCode == 0)
            {
                MonoSingleton<UIManager>.Instance.GoHome();

                if(TempValue.TodayDailyType == DailyDungeonType.NONE)
                {
                    MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonSelectUI, UI_ID.MainUI);
                }
                else
                {
                    DungeonUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonUI, UI_ID.DungeonSelectUI) as DungeonUI;
                    ui.SetOpenType(DungeonType.DAILY, (int)TempValue.TodayDailyType);
                }
            }
        });
    }
    #endregion

    #region Effect
    //세트 이펙트 체크
    private void SetOriginalEffect(int[] cards)
    {
        // Counts the placed cards per original_index and takes the most frequent one. For example,
        // originals 7, 7, 7 and 9 give {7:3, 9:1}, so the lookup is GetOriginalEffect(7, 3).
        // Because the comparison is a strict >, a tie keeps the entry enumerated first. If no card
        // is placed, (0, 0) is looked up. A null from any of the three lookups leaves the set
        // indicator hidden.
        NGUITools.SetActive(goSetOn, false);
        
        //Effect에 사용될 카드 오리지널 갯수 파악
        Dictionary<int,int> originalCount = new Dictionary<int, int>();
        for (int i = 0; i < 5; ++i)
        {
            if(cards[i] == 0)
                continue;

            CardInfo cardInfo = CardTable.GetCardInfo(cards[i]);

            int originalIndex = cardInfo.original_index;
            if (originalCount.ContainsKey(originalIndex))
            {
                originalCount[originalIndex]++;
            }
            else
            {
                originalCount.Add(originalIndex, 1);
            }
        }
        
        //가장 많이 배치된 Originale 찾기
        int effectIndex = 0;
        int effectCount = 0;

        foreach (KeyValuePair<int, int> entry in originalCount)
        {
            if (entry.Value > effectCount)
            {
                effectIndex = entry.Key;
                effectCount = entry.Value;
            }
        }

        // 세트 효과
        CardOriginalEffectInfo setCardInfo = CardOriginalEffectTable.GetOriginalEffect(effectIndex, effectCount);
        if(setCardInfo == null)
        {
            return;
        }

        // 오리지널 정보
        CardOriginalInfo orignalInfo = CardOriginalTable.GetCardOriginalInfo(setCardInfo.os_index);
        if(orignalInfo == null)
        {
            return;
        }

        //세트 속성 효과
        SkillSubInfo skillsubInfo = SkillSubTable.GetSkillSubInfo(setCardInfo.effect_type);
        if (skillsubInfo == null)
        {
            return;
        }

        NGUITools.SetActive(goSetOn, true);

        //세트 타이틀 Set
        mSetNameTip = MessageManager.GetMessage(orignalInfo.name_id);

        //세트 효과
        string skillSetName = MessageManager.GetMessage(skillsubInfo.name_id);
        // The tooltip value formats eOriginal_Value with the skill name and the effect value.
        mSetValueTip = string.Format(MessageManager.GetMessage(MessageID.eOriginal_Value), skillSetName, setCardInfo.effect_value);        
    }

    //리더 효과 체크
    private void SetLeaderEffect(UserCardInfo leaderCard)
    {
        // Looks at the leader's first three skill slots. The first skill of type LEADER sets the
        // tooltip at that slot's level and shows the indicator, and break stops the search there.
        for (int i = 0; i < 3; i++)
        {
            int skillId = leaderCard.SkillIndex[i];
            SkillInfo skillInfo = SkillTable.GetSkillInfo(skillId);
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

    #endregion

    #region ShowTooltip
    //리더스킬
    public void Show_LeaderTip(Transform tf)
    {
        // Shows the text from the most recent SetLeaderEffect.
        UITooltip.ShowSimpleText(mLeaderTip, tf);
    }

    //세트이펙트
    public void Show_SetTip(Transform tf)
    {
        // Shows the set title and value last written by SetOriginalEffect.
        UITooltip.ShowItemText(mSetNameTip, mSetValueTip, tf);
    }
    #endregion
}
