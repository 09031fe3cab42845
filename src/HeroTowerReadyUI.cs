/*
 * Builds the hero tower battle-preparation screen: a five-slot player deck, the five-slot enemy
 * lineup of the chosen floor, and a scrolling, sortable list of the player's heroes. SetUI must
 * run after Create, because it fills the slot arrays that Create builds; it loads the deck,
 * removes unusable cards, then draws both decks, the hero list and the sort labels. mHTDeck is the
 * shared state: a click on a deck slot or a list row toggles that card in or out of it, and each
 * such change redraws the deck and recomputes the leader and set tooltips. Click_Start checks the
 * deck and key count, plays a cost animation, then saves the deck, sends the start request and
 * changes to the battle scene on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroTowerReadyUI : UIBase
{
    //==============================================
    //  Variable
    //==============================================
    #region SerializeField

    //==============================================
    //  1.Label
    //==============================================
    [SerializeField] private UILabel lbTitle;

    //==============================================
    //  2.Etc
    //==============================================
    [SerializeField] private GameObject goLeaderOn;
    [SerializeField] private GameObject goSetOn;

    //==============================================
    //  3.MyDeck
    //==============================================
    [SerializeField] private GameObject[] goMyDeckRoot;
    /// <summary>
    /// Create indexes this array and goMyDeckRoot from 0 to 4, so both need at least five parents;
    /// prefUnit is cloned under each parent and must carry a HeroTower_Unit component.
    /// </summary>
    [SerializeField] private GameObject[] goEnemyDeckRoot;
    [SerializeField] private GameObject prefUnit;

    //==============================================
    //  4.MyHero
    //==============================================
    [SerializeField] private UIRecycle reMyHero;

    //==============================================
    //  5.Start
    //==============================================
    [SerializeField] private UILabel[] lbCost;
    /// <summary>
    /// Hidden on every Open and shown only for the cost-drop animation that Click_Start plays
    /// before the start request.
    /// </summary>
    [SerializeField] private GameObject goDummyCost;

    //==============================================
    //  6.Sort
    //==============================================
    [SerializeField] private UILabel lbSortText;
    [SerializeField] private UILabel lbFilterOnOff;
    [SerializeField] private UISprite spUpDownArrow;
    #endregion

    //==============================================
    //  Variable
    //==============================================

    #region Variable

    //==============================================
    //  1.MyDeck
    //==============================================
    private HeroTower_Unit[] mMyDeckHero = new HeroTower_Unit[5];
    /// <summary>
    /// Both slot arrays are fixed at five entries, and slot 0 is the leader slot: it keeps the
    /// leader frame even when empty.
    /// </summary>
    private HeroTower_Unit[] mEnemyDeckHero = new HeroTower_Unit[5];

    //==============================================
    //  4.MyHero
    //==============================================
    private HeroTower_Unit[] mMyHeroUI;
    /// <summary>
    /// The sort list holds every owned card; SortFilterHeroList rebuilds the show list from it, and
    /// the recycled list reads the show list by realIndex.
    /// </summary>
    private List<UserCardInfo> mMyHeroSortList = new List<UserCardInfo>();
    private List<UserCardInfo> mMyHeroShowList = new List<UserCardInfo>();

    //==============================================
    //  5.Option
    //==============================================
    private string mLeaderTip = string.Empty;
    /// <summary>
    /// The tooltip strings keep their last values; goLeaderOn and goSetOn decide whether the
    /// tooltip buttons are visible, and those are switched on only when a matching effect is found.
    /// </summary>
    private string mSetNameTip = string.Empty;
    private string mSetValueTip = string.Empty;

    private SortFilter.HeroSortFilterData mSortFilterData;
    #endregion

    //==============================================
    //  외부 데이터
    //==============================================
    #region Data

    private List<long> mHTDeck;
    /// <summary>
    /// mHTDeck above holds card unique indexes, with 0 marking an empty slot; the code reads
    /// indexes 0 to 4, so it must hold at least five entries.
    /// </summary>
    private S_HeroTowerFloorInfo mHeroTowerFloorInfo;
    private HeroTowerInfo mHeroTowerInfo;
    #endregion

    // 생성될때 1번.
    public override void Create()
    {
        base.Create();

        // One unit is cloned under each of the five player and enemy parents, and its
        // HeroTower_Unit is kept by slot index.
        for (int i = 0; i < 5; i++)
        {
            GameObject goMy = NGUITools.AddChild(goMyDeckRoot[i], prefUnit);
            GameObject goEnemy = NGUITools.AddChild(goEnemyDeckRoot[i], prefUnit);

            mMyDeckHero[i] = goMy.GetComponent<HeroTower_Unit>();
            mEnemyDeckHero[i] = goEnemy.GetComponent<HeroTower_Unit>();
        }
        // MyHero
        reMyHero.Create(Update_MyHero);
        // Inactive children are included so every recycled row is collected; Update_MyHero and
        // GetHeroSlot index and search this array.
        mMyHeroUI = reMyHero.GetComponentsInChildren<HeroTower_Unit>(true);
    }

    // Open시에 1번.
    public override void Open()
    {
        base.Open();
        // 비활성화
        NGUITools.SetActive(goDummyCost, false);
    }

    /// <summary>
    /// 히어로 타워 UI 초기화
    /// </summary>
    public void SetUI(HeroTowerInfo info, S_HeroTowerFloorInfo sinfo)
    {
        // sinfo supplies the enemy lineup, while info supplies the floor number, the entry key
        // cost and the tower info later handed to the battle scene.
        mHeroTowerFloorInfo = sinfo;
        mHeroTowerInfo = info;

        mSortFilterData = SortFilter.GetHeroSortFilterData(HeroSortFilterType.HERO_SORT_HERO_TOWER);

        // Order matters: the deck must be loaded and pruned before Update_MyDeck and the hero list
        // read mHTDeck, and the sort data must be fetched before the list and sort labels use it.
        SetBaseInfo();
        GetSaveDeck();
        Update_MyDeck();
        Update_EnemyDeck();

        Update_MyHeroList();
        Update_SortUI();
    }

    /// <summary>
    /// 정보 Set.
    /// </summary>
    private void SetBaseInfo()
    {
        string floor = MessageManager.GetMessage(MessageID.eAT_Floor, mHeroTowerInfo.stair);
        lbTitle.text = string.Format("{0} {1}", MessageManager.GetMessage(MessageID.eDungeon_HeroTower_Name), floor);

        // Both cost labels show the entry key cost as a negative, e.g. enter_key 3 gives "-3".
        for (int i = 0; i < 2; i++)
            lbCost[i].text = "-" + mHeroTowerInfo.enter_key;
    }

    #region MyDeck.

    /// <summary>
    /// 마지막에 선택한 덱을 가져옵니다.
    /// </summary>
    private void GetSaveDeck()
    {
        mHTDeck = MonoSingleton<UserInfo>.Instance.GetDeck(500);

        // 캐싱된 덱 정보가 없으면.
        if (mHTDeck == null)
        {
            // Saved data may hold fewer than five entries; two saved cards a and b become [a, b,
            // 0, 0, 0], so the five-slot loops never index past the end. The padded deck is then
            // registered under the same key 500.
            mHTDeck = MonoSingleton<SaveDataManager>.Instance.GetUserData_Deck(500);
            for (int i = mHTDeck.Count; i < 5; i++)
                mHTDeck.Add(0);

            //덱서버가 아닌이유는.. 특수룰이 너무 다양해서 확장되면 서버에서도 알아야되기때문에..
            //복잡해져서.. 과감하게 포기
            MonoSingleton<UserInfo>.Instance.AddDeck(500, mHTDeck);
        }

        // 소유중이지 않은 카드나 기력이 없는 카드들 제거.
        for (int i = 0; i < 5; i++)
        {
            // A slot is set to 0 when its card is no longer owned or its HP from HTInfo is 0 or
            // less, so a removed card reads as an empty slot everywhere else.
            long index = mHTDeck[i];

            // 소유중이지 않으면 제거.
            if (!MonoSingleton<UserInfo>.Instance.IsHaveCard(index))
            {
                mHTDeck[i] = 0;
                continue;
            }

            // 기력이 0이면 제거.
            double hp = MonoSingleton<UserInfo>.Instance.HTInfo.GetHP(false, index);
            if (hp <= 0)
            {
                mHTDeck[i] = 0;
                continue;
            }
        }
    }

    /// <summary>
    /// 내 덱 UI갱신.
    /// </summary>
    private void Update_MyDeck()
    {
        // The leader marker is turned off first and only turned back on by SetLeaderEffect when
        // slot 0 holds a card that has a leader skill.
        NGUITools.SetActive(goLeaderOn, false);
        for (int i = 0; i < 5; i++)
        {
            HeroTower_Unit heroUnit = mMyDeckHero[i];
            // 덱에 들어있는 고유번호가 0이면, 즉 비어있으면.
            if (mHTDeck[i] == 0)
            {
                heroUnit.Clear();
                heroUnit.IsLeader = (i == 0);
            }
            // 덱에 들어있으면, 카드의 상세 정보를 가져와서 유닛UI에 넣어준다.
            // 이때 실패하지 않기 위해 사전에 검사를 진행하므로.
            else
            {
                UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(mHTDeck[i]);
                heroUnit.Set_Hero(card, OnCallback_UnitClick);

                // 리더라면
                if (i == 0)
                {
                    SetLeaderEffect(card);
                }
            }
        }
        // Runs after all five slots are drawn, since it counts every card in the deck.
        SetOriginalEffect();
    }

    //==============================================
    //  EnemyDeck.
    //==============================================
    #region EnemyDeck.
    /// <summary>
    /// 적 덱을 갱신합니다.
    /// </summary>
    private void Update_EnemyDeck()
    {
        // One counter is shared by both loops: enemies fill slots from 0 and the rest are cleared,
        // e.g. three enemies fill slots 0 to 2 and clear 3 and 4. ou_cards must hold at most five
        // entries to fit the slot array.
        int i = 0;
        // 정보들을 넣어준다.
        for (; i < mHeroTowerFloorInfo.ou_cards.Count; i++)
        {
            S_HeroTowerEnemyInfo card = mHeroTowerFloorInfo.ou_cards[i];
            mEnemyDeckHero[i].Set_Hero(card);
        }

        // 나머지는 클리어
        for (; i < 5; i++)
        {
            mEnemyDeckHero[i].Clear();
            mEnemyDeckHero[i].IsLeader = (i == 0);
        }
    }
    #endregion

    //==============================================
    //  Etc.
    //==============================================
    #region Etc.
    // 원본효과
    private void SetOriginalEffect()
    {
        // The set marker starts off and is turned on only if all three table lookups below
        // succeed.
        NGUITools.SetActive(goSetOn, false);

        // 카드 원본들 세어놓기.
        Dictionary<int, int> originalCount = new Dictionary<int, int>();
        // Cards are counted by original_index, skipping empty slots and unknown cards; e.g.
        // originals 7, 7 and 3 give {7: 2, 3: 1}.
        for (int i = 0; i < 5; i++)
        {
            if (mHTDeck[i] == 0)
                continue;

            UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(mHTDeck[i]);
            if (card == null)
                continue;

            int original = card.GetCardInfo.original_index;
            if (originalCount.ContainsKey(original))
                originalCount[original]++;
            else
                originalCount.Add(original, 1);
        }

        // 가장 많은 원본 찾기.
        int maxIndex = 0, maxCount = 0;
        // Only a strictly larger count replaces the current best, so on a tie the first entry
        // enumerated wins; an empty deck leaves both values at 0.
        foreach (var data in originalCount)
        {
            if (data.Value > maxCount)
            {
                maxIndex = data.Key;
                maxCount = data.Value;
            }
        }

        // 많은게 없을리는 없지만.
        CardOriginalEffectInfo originaleffectInfo = CardOriginalEffectTable.GetOriginalEffect(maxIndex, maxCount);
        // Any of the three lookups can stop here with goSetOn still off, so no set tooltip is
        // offered for this deck.
        if (originaleffectInfo == null)
            return;

        CardOriginalInfo originalInfo = CardOriginalTable.GetCardOriginalInfo(originaleffectInfo.os_index);
        if (originalInfo == null)
            return;

        SkillSubInfo subSkill = SkillSubTable.GetSkillSubInfo(originaleffectInfo.effect_type);
        if (subSkill == null)
            return;

        NGUITools.SetActive(goSetOn, true);

        mSetNameTip = MessageManager.GetMessage(originalInfo.name_id);
        string skillName = MessageManager.GetMessage(subSkill.name_id);
        // The localized value template gets the skill name as {0} and effect_value as {1}.
        mSetValueTip = string.Format(MessageManager.GetMessage(MessageID.eOriginal_Value), skillName, originaleffectInfo.effect_value);
    }

    // 리더스킬 툴팁추가.
    private void SetLeaderEffect(UserCardInfo leaderCard)
    {
        // 카드 기본스킬 연결.
        for (int i = 0; i < 3; i++)
        {
            // Only the leader's first three skills are checked; the first leader-type skill found
            // builds the tooltip with that skill's own level and stops the search.
            int skillIndex = leaderCard.SkillIndex[i];
            SkillInfo info = SkillTable.GetSkillInfo(skillIndex);
            if (info != null && info.skill_type == SkillInfo.SkillType.LEADER)
            {
                mLeaderTip = MessageManager.GetSkillTooltip(info, leaderCard.SkillLevel[i]);
                NGUITools.SetActive(goLeaderOn, true);
                break;
            }
        }
    }
    #endregion

    //==============================================
    //  MyHero.
    //==============================================
    #region MyHero.
    // MyHero.
    private void Update_MyHeroList()
    {
        // The sort list is rebuilt from every owned card, filtered and sorted into the show list,
        // whose count sizes the recycled list before its scroll is reset.
        mMyHeroSortList.Clear();
        mMyHeroSortList.AddRange(MonoSingleton<UserInfo>.Instance.CardList.Values);

        mSortFilterData.SortFilterHeroList(mMyHeroSortList, ref mMyHeroShowList);

        reMyHero.SetMaxCount = mMyHeroShowList.Count;
        reMyHero.ResetPosition();
    }

    private void Update_MyHero(GameObject go, int wrapIndex, int realIndex)
    {
        // The recycled list can ask for rows past the end of the show list; those rows are left
        // unchanged.
        if (mMyHeroShowList.Count <= realIndex)
            return;

        UserCardInfo card = mMyHeroShowList[realIndex];
        HeroTower_Unit heroUnit = mMyHeroUI[wrapIndex];

        heroUnit.Set_Hero(card, OnCallback_UnitClick);
        // IsUse marks cards already in the deck, so each recycled row shows deck membership
        // whenever it is redrawn.
        heroUnit.IsUse = mHTDeck.Contains(card.UniqueIndex);
    }

    // 클릭시.
    private void OnCallback_UnitClick(UserCardInfo card)
    {
        // A click toggles membership: a card in the deck is removed, any other card is tried for
        // an empty slot.
        if (mHTDeck.Contains(card.UniqueIndex))
            Unit_Release(card);
        else
            Unit_Apply(card);
    }

    // 내 덱에 장착하기.
    private void Unit_Apply(UserCardInfo card)
    {
        // Three checks run in order before a card is added: a free slot must exist, the card's HP
        // must be above 0, and no deck card may share its group_id.
        if (!mHTDeck.Contains(0))
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEmptySlot, 2f);
            return;
        }

        // 기력이 없는 히어로는 장착 불가.
        double hp = MonoSingleton<UserInfo>.Instance.HTInfo.GetHP(false, card.UniqueIndex);
        if (hp <= 0)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eHeroTower_Error_DeathUnit, 2f);
            return;
        }


        //같은 이름 런하면 안됨
        bool sameNameIsAssigned = false;
        for (int i = 0; i < 5; i++)
        {
            if (mHTDeck[i] == 0)
                continue;

            UserCardInfo ucard = MonoSingleton<UserInfo>.Instance.GetCard(mHTDeck[i]);

            if (ucard != null)
            {
                // The flag is overwritten per slot, but the loop breaks as soon as it becomes
                // true, so it ends true only when some deck card shares the new card's group_id.
                sameNameIsAssigned = (ucard.GetCardInfo.group_id == card.GetCardInfo.group_id);
                if (sameNameIsAssigned)
                {
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_SameCard, 2f);
                    break;
                }
            }
        }

        if (!sameNameIsAssigned)
        {
            // The first empty slot is filled; e.g. with deck [a, 0, b, 0, 0] the card goes into
            // slot 1.
            int emptySlotIndex = mHTDeck.IndexOf(0);
            mHTDeck[emptySlotIndex] = card.UniqueIndex;
            Update_MyDeck();

            // Only a list row currently showing this card is found; rows out of view get IsUse
            // from Update_MyHero when they are redrawn.
            HeroTower_Unit unit = GetHeroSlot(card.UniqueIndex);
            if (unit != null)
                unit.IsUse = true;

            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_arragement);
        }
    }

    // 내 덱에 장착해제하기.
    private void Unit_Release(UserCardInfo card)
    {
        // 사용중인 슬롯 찾아서 해지.
        int slot = mHTDeck.IndexOf(card.UniqueIndex);
        // A card not in the deck gives -1 and nothing changes.
        if (slot >= 0)
        {
            mHTDeck[slot] = 0;

            HeroTower_Unit unit = GetHeroSlot(card.UniqueIndex);
            if (unit != null)
                unit.IsUse = false;

            Update_MyDeck();
        }
    }

    // 슬롯 찾기.
    private HeroTower_Unit GetHeroSlot(long uid)
    {
        // Searches the recycled rows only, so a card without a visible row returns null.
        for (int i = 0; i < mMyHeroUI.Length; i++)
        {
            HeroTower_Unit unit = mMyHeroUI[i];
            if (unit.IsEqual(uid))
                return unit;
        }
        return null;
    }
    #endregion

    //==============================================
    //  Button.
    //==============================================
    #region Button.
    // 리더스킬 툴팁 보여주기.
    public void Show_LeaderTip(Transform tf)
    {
        UITooltip.ShowSimpleText(mLeaderTip, tf);
    }
    // 원본효과 툴팁 보여주기.
    public void Show_SetTip(Transform tf)
    {
        UITooltip.ShowItemText(mSetNameTip, mSetValueTip, tf);
    }

    // 시작 버튼.
    public void Click_Start()
    {
        // 아무도 없으면 출격시키지 않음.
        bool empty = true;
        // Any slot above 0 counts as an assigned hero; at least one is needed to start.
        for (int i = 0; i < 5; i++)
        {
            if (mHTDeck[i] > 0)
            {
                empty = false;
                break;
            }
        }
        if (empty)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eRequireApplyHero, 2f);
            return;
        }

        // The player's key count must cover the floor's enter_key before anything is locked or
        // animated.
        if (MonoSingleton<UserInfo>.Instance.Key < mHeroTowerInfo.enter_key)
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Key, 2f);
            return;
        }

        // 불러오기두 중복누르는거 방지
        MonoSingleton<UIManager>.Instance.Lock("HTStart", false, 1f);

        // 비용 떨어지는 연출 진행.
        NGUITools.SetActive(goDummyCost, true);
        // The dummy cost moves from (-42, 0) to (-42, 40) over 0.7 seconds while fading from 1 to
        // 0 after a 0.15 second delay; the fade's finish calls End_StartAnim, which releases the
        // "HTStart" lock taken above.
        TweenPosition tp = TweenPosition.Begin(goDummyCost, 0.7f, new Vector3(-42, 40, 0));
        tp.method = UITweener.Method.EaseInOut;
        tp.from = Vector3.left * 42;

        TweenAlpha ta = TweenAlpha.Begin(goDummyCost, 0.7f, 0);
        ta.method = UITweener.Method.EaseInOut;
        ta.delay = 0.15f;
        ta.from = 1;
        ta.SetOnFinished(End_StartAnim);
    }

    // 시작 핸들링
    private void End_StartAnim()
    {
        // The deck is saved locally under key 500 before the request is sent, so it is stored
        // whatever the server answers.
        MonoSingleton<UIManager>.Instance.UnLock("HTStart");

        // 로컬저장.
        MonoSingleton<SaveDataManager>.Instance.SetUserData_Deck(500, mHTDeck);

        // 패킷 보내기.
        int day = MonoSingleton<UserInfo>.Instance.HTInfo.Day;
        int floor = MonoSingleton<UserInfo>.Instance.HTInfo.Floor;
        // The whole deck goes out as an array of unique indexes, zeros for empty slots included.
        StartHeroTowerPacket packet = new StartHeroTowerPacket(day, floor, mHTDeck.ToArray());
        MonoSingleton<NetworkManager>.Instance.Send(packet, (p) =>
        {
            StartHeroTowerPacket recvPacket = new StartHeroTowerPacket(p, MonoSingleton<UserInfo>.Instance.HTInfo.Floor);

            // A non-zero error code or status ends the handler here with no notice, and the screen
            // stays open.
            if (recvPacket.ErrorCode != 0)
                return;

            if (recvPacket.Status != 0)
                return;

            // 스테이지 정보.
            TempValue.SelectHeroTowerInfo = mHeroTowerInfo;

            // 전투씬으로.
            TempValue.CurrBattleType = BattleType.HERO_TOWER;
            // The tower info and battle type are stored in TempValue before the scene change so
            // the battle scene can read them.
            MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BattleScene, true, LoadingType.HERO_TOWER);
        });
    }
    #endregion

    // 영웅 판매시.
    public void Res_Sell_Card(ICollection<long> uids)
    {
        // Every slot holding a sold card is emptied and the deck redrawn; the sold cards are then
        // dropped from both lists and the recycled list is resized while keeping its scroll
        // position.
        for (int i = 0; i < mHTDeck.Count; i++)
        {
            long index = mHTDeck[i];
            if (uids.Contains(index))
            {
                mHTDeck[i] = 0;
                Update_MyDeck();
            }
        }

        mMyHeroSortList.RemoveAll(x => uids.Contains(x.UniqueIndex));
        mMyHeroShowList.RemoveAll(x => uids.Contains(x.UniqueIndex));

        reMyHero.SetMaxCount = mMyHeroShowList.Count;
        reMyHero.UpdatePosition();
    }

    // 대표 히어로 재설정.
    public void Res_Set_Representative_Card(long old_uid, long new_uid)
    {
        // The deck is redrawn first, then the representative flag moves from the old to the new
        // card on whichever list rows currently show them.
        Update_MyDeck();

        HeroTower_Unit oldc = GetHeroSlot(old_uid);
        if (oldc != null)
            oldc.IsRepresentive = false;

        HeroTower_Unit newc = GetHeroSlot(new_uid);
        if (newc != null)
            newc.IsRepresentive = true;
    }

    //==============================================
    //  Sort.
    //==============================================
    #region Sort.
    // 정렬 버튼.
    public void OnClick_Sort()
    {
        HeroSortFilterUI heroSortFilterUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroSortFilterUI) as HeroSortFilterUI;
        // The sort dialog is given OnCallback_Sort as its callback, which re-applies
        // mSortFilterData to the hero list.
        heroSortFilterUI.SetUI(mSortFilterData, OnCallback_Sort);
    }

    private void OnCallback_Sort()
    {
        // Re-sorts the already loaded sort list instead of reading owned cards again, then resets
        // the scroll.
        Update_SortUI();

        mSortFilterData.SortFilterHeroList(mMyHeroSortList, ref mMyHeroShowList);

        reMyHero.SetMaxCount = mMyHeroShowList.Count;
        reMyHero.ResetPosition();
    }

    private void Update_SortUI()
    {
        lbSortText.text = SortFilter.GetHeroSortTypeName(mSortFilterData.SelectType);
        lbFilterOnOff.text = mSortFilterData.IsFilterOn ? MessageManager.GetMessage(MessageID.eSortFilter_FilterOn) : MessageManager.GetMessage(MessageID.eSortFilter_FilterOff);

        // Ascending order shows the arrow as drawn; descending flips it vertically.
        bool asc = mSortFilterData.IsAscending(mSortFilterData.SelectType);
        spUpDownArrow.flip = (asc ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically);
    }
    #endregion
    #endregion
}
