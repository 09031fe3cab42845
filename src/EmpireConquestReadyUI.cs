/*
 * Drives the pre-battle screen for one conquest stage. The player builds a deck from owned heroes,
 * may pick one friend helper, and then starts the run. SetUI loads the stage and its trait,
 * restores the saved deck and fills both hero lists, then asks the server for friend helpers
 * asynchronously. Clicks on slots and friends change the shared deck list and the current friend,
 * and each change recomputes the leader and set-bonus indicators. Click_Start checks the deck and
 * the entry cost and plays a cost animation, and only when that animation ends are the deck saved
 * and the start request sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmpireConquestReadyUI : UIBase {
    //-----------------------------------------------

	#region
	[SerializeField] UISprite spTraitIcon;
	[SerializeField] UILabel lbTrait;
	[SerializeField] GameObject goLeaderOn;
	[SerializeField] GameObject goFriendLeaderOn;
    [SerializeField] GameObject goSetOn;
	#endregion

    //-----------------------------------------------

	#region 
	[SerializeField] GameObject goMyDeckRoot;
	[SerializeField] GameObject goEnemyDeckRoot;
    #endregion

    //-----------------------------------------------

	#region 
	[SerializeField] UIRecycle reMyHero;
	[SerializeField] UIRecycle reFriendHero;
    #endregion

    //-----------------------------------------------

	#region 
	[SerializeField] UILabel[] lbCost;
	[SerializeField] GameObject goDummyCost;
	#endregion

	//-----------------------------------------------

	#region
	[SerializeField] ECReady_Friend scSelectFriend;
	#endregion

	//=============================================
	#region 
	[SerializeField] UILabel lbSortText;
	[SerializeField] UILabel lbFilterOnOff;
	[SerializeField] UISprite spUpDownArrow;
	#endregion

	//-----------------------------------------------
	
	#region
	Card_Slot_Item[] mMyDeckHero;
	ECReady_Enemy[]  mEnemyDeckHero;

	Card_Slot_Item[]    mMyHeroUI;
	/// <summary>
	/// Every owned card with its suggestion flag, rebuilt by Update_MyHeroList; mMyHeroShowList is
	/// the sorted and filtered view the recycle list draws from.
	/// </summary>
	List<MyHeroSortInfo> mMyHeroSortList = new List<MyHeroSortInfo>();
	List<MyHeroSortInfo> mMyHeroShowList = new List<MyHeroSortInfo>();

	ECReady_Friend[]     mFriendHeroUI;
	
	/// <summary>
	/// Card unique ids under deck key 300, where 0 means an empty slot. It holds five entries once
	/// GetSaveDeck runs, but only indexes 0 to 3 are shown or filled by clicks.
	/// </summary>
	List<long> mECDeck;

    SortFilter.HeroSortFilterData mSortFilterData;

    List<S_ECFriendCard> mFriendHeroList;
    /// <summary>
    /// Selected friend helper, or null. It counts toward the set bonus and is sent with the start
    /// request.
    /// </summary>
    S_ECFriendCard       mCurrFriend;

    S_EmpireConquestInfo mCurrEmpire;
	ECStageInfo mStageInfo;
    ECTraitInfo mTraitInfo;

	/// <summary>
	/// Tooltip texts are cached here when the indicators are set, so the Show_ methods need no
	/// lookups.
	/// </summary>
	string mLeaderTip       = string.Empty;
	string mFriendLeaderTip = string.Empty;
    string mSetNameTip      = string.Empty;
    string mSetValueTip     = string.Empty;
	#endregion

	//-----------------------------------------------

	#region
	public class MyHeroSortInfo {
		public UserCardInfo userCardInfo;
		public bool         isSuggest;
	}
	#endregion
	
	//=============================================
	
	#region
	public override void Create() {
        // Component arrays are gathered once, including inactive children, so the pooled slot
        // views can later be found by index or by id.
        base.Create();
		
		mMyDeckHero  = goMyDeckRoot. GetComponentsInChildren<Card_Slot_Item>(true);
		mEnemyDeckHero = goEnemyDeckRoot.GetComponentsInChildren<ECReady_Enemy>(true);
		
		// The recycle lists call back with the pool slot index and the data index; see
		// Update_MyHero and Update_FriendHero.
		reMyHero.   Create(Update_MyHero);
		reFriendHero.Create(Update_FriendHero);

		mMyHeroUI     = reMyHero.   GetComponentsInChildren<Card_Slot_Item>(true);
		mFriendHeroUI = reFriendHero.GetComponentsInChildren<ECReady_Friend>(true);
    }

    public override void Open() {
        base.Open();
        
        // Reopening drops the previous friend choice and clears the trait display before SetUI
        // refills it.
        mCurrFriend = null;
        scSelectFriend.Clear_UI();

        NGUITools.SetActive(goDummyCost, false);

        spTraitIcon.spriteName = string.Empty;
        lbTrait.text = string.Empty;
    }
    
	public void SetUI(S_EmpireConquestInfo info) {
        mCurrEmpire = info;
		// If the stage is missing from the table, nothing below runs and the screen keeps whatever
		// it showed before.
		mStageInfo  = ECStageTable.GetECStageInfo(mCurrEmpire.stage);
		if (mStageInfo == null) {
			return;
		}

		mSortFilterData = SortFilter.GetHeroSortFilterData(HeroSortFilterType.HERO_SORT_EMPIRE_CONQUEST);

        // Order matters: Set_Trait must set mTraitInfo before the hero and friend lists compute
        // isSuggest, and GetSaveDeck must fill mECDeck before the deck and set-bonus updates read
        // it.
        Set_Trait();
        GetSaveDeck();
		Update_MyDeck();
		Update_EnemyDeck();
		Update_Cost();

		Update_MyHeroList();
		Update_SortUI();
		
        Get_FriendList();
	}

	void Set_Trait() {
		// When the trait is not found, mTraitInfo stays null, the icon and label keep the empty
		// values set in Open, and IsSuggestHero returns false for every card.
		mTraitInfo = ECTraitTable.GetECTraitInfo(mStageInfo.trait);
        if (mTraitInfo == null) {
            return;
        }
     
		spTraitIcon.spriteName = mTraitInfo.icon_name;
		lbTrait.text = mTraitInfo.GetTooltip;
	}

	void GetSaveDeck() {
		// The in-memory deck is used when present. Otherwise the saved deck is loaded, padded with
		// zeros to five entries (a saved list of 3 gains two zeros), and cached in UserInfo so
		// later opens reuse it.
		mECDeck = MonoSingleton<UserInfo>.Instance.GetDeck(300);
		if (mECDeck == null) {
			mECDeck = MonoSingleton<SaveDataManager>.Instance.GetUserData_Deck(300);
			for (int i = mECDeck.Count; i < 5; ++i) {
				mECDeck.Add(0);
			}
			MonoSingleton<UserInfo>.Instance.AddDeck(300, mECDeck);
		}

		// Ids for cards the user no longer owns are zeroed, so the deck never points at a missing
		// card.
		for (int i = 0; i < 5; ++i) {
			long unique_id = mECDeck[i];
			if (!MonoSingleton<UserInfo>.Instance.IsHaveCard(unique_id, 0)) {
				mECDeck[i] = 0;
			}
		}
	}


    void Update_MyDeck() {
        // The leader marker is hidden first, so an empty slot 0 leaves it off.
        NGUITools.SetActive(goLeaderOn, false);

		for (int i = 0;  i < 4; ++i) {
			if (mECDeck[i] == 0) {
				mMyDeckHero[i].Clear_UI();
			}
			else {
				UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(mECDeck[i]);
				// The leader tip comes only from the card in slot 0.
				mMyDeckHero[i].Set_Hero(card, false, true);
                
				if (i == 0) {
                    SetLeaderEffect(card);
				}
            }
			// Each slot reports its clicks back to this screen's GameObject.
			mMyDeckHero[i].SetCallUI = gameObject;
        }
        
        SetOriginalEffect();
	}
	
	void Update_EnemyDeck() {
		int[] ids = mStageInfo.enemy_link_index;
        for (int i = 0;  i < 5; ++i) {
			// A slot whose enemy id cannot be shown is cleared rather than left showing old data.
			if (!mEnemyDeckHero[i].Set_Enemy(ids[i])) {
				mEnemyDeckHero[i].Clear_UI();
			}
        }
	}
	
	public void Update_Cost() {
        // When the free-entry event is present, the cost reads as the free message; otherwise it
        // reads as a negative amount, so an enter_item_value of 5 shows "-5" in both cost labels.
        bool is_empty = MonoSingleton<UserInfo>.Instance.EventList.ContainsKey(S_EventListInfo.EventType.FREE_EC);
		string cost;
		if (is_empty) {
			cost = MessageManager.GetMessage(MessageID.eEvent_Free);
		}
		else {
			cost = "-" + mStageInfo.enter_item_value;
		}

		for (int i = 0; i < 2; ++i) {
			lbCost[i].text = cost;
		}
	}
	
	void SetOriginalEffect() {
        NGUITools.SetActive(goSetOn, false);

		// Counts deck cards per original_index across the four visible slots plus the friend card,
		// then picks the most common one. For example, deck cards 7, 7, 3 and friend 7 give {7:3,
		// 3:1}, so the table is asked for original 7 with count 3.
		Dictionary<int, int> list = new Dictionary<int, int>();
		for (int i = 0; i < 4; i++) {
			long card_index = mECDeck[i];
            if (card_index == 0) {
                continue;
            }
			UserCardInfo info = MonoSingleton<UserInfo>.Instance.GetCard(card_index);
            if (info == null) {
                continue;
            }

            int originalIndex = info.GetCardInfo.original_index;
            if ( list.ContainsKey(originalIndex) ) {
                list[originalIndex]++;
            }
            else {
                list.Add(originalIndex, 1);
            }
        }

        if (mCurrFriend != null) {
            int originalIndex = mCurrFriend.friendCardInfo.GetCardInfo.original_index;
            if ( list.ContainsKey(originalIndex) ) {
                list[originalIndex]++;
            }
            else {
                list.Add(originalIndex, 1);
            }
        }

        int maxOriginalIndex  = 0;
        int maxOriginalCount  = 0;

        // Because the test is strictly greater, on a tie the first key reached in dictionary
        // enumeration keeps the win. With an empty deck and no friend, the lookup gets index 0 and
        // count 0.
        foreach( var dic in list ) {
            if (dic.Value > maxOriginalCount) {
                maxOriginalIndex = dic.Key;
                maxOriginalCount = dic.Value;
			}
		}

		CardOriginalEffectInfo setInfo = CardOriginalEffectTable.GetOriginalEffect(maxOriginalIndex, maxOriginalCount);            
        // Any missing table row leaves goSetOn hidden and keeps the previous set tip strings.
        if (setInfo == null)
            return;

        CardOriginalInfo originalInfo = CardOriginalTable.GetCardOriginalInfo(setInfo.os_index);            
        if (originalInfo == null) 
            return;
        
        SkillSubInfo skillValueInfo = SkillSubTable.GetSkillSubInfo(setInfo.effect_type);            
        if (skillValueInfo == null)
            return;

        NGUITools.SetActive(goSetOn, true);

        mSetNameTip = MessageManager.GetMessage(originalInfo.name_id);
        string msg     = MessageManager.GetMessage(skillValueInfo.name_id);
        mSetValueTip = string.Format(MessageManager.GetMessage(MessageID.eOriginal_Value), msg, setInfo.effect_value);     
    }
	
	void SetLeaderEffect(UserCardInfo leaderCard) {
		// Scans the three skills and uses the first one of LEADER type for the tooltip, with that
		// skill's own level.
		for (int x = 0; x < 3; x++) {
			int skillId       = leaderCard.SkillIndex[x];
			SkillInfo skill   = SkillTable.GetSkillInfo(skillId);
			if (skill == null) {
                continue;
            }
            if (skill.skill_type == SkillInfo.SkillType.LEADER) {
                mLeaderTip = MessageManager.GetSkillTooltip(skill, leaderCard.SkillLevel[x]);
                NGUITools.SetActive(goLeaderOn, true);
                break;
			}
		}
	}

	void Update_MyHeroList() {
        mMyHeroSortList.Clear();

		// Rebuilds the full list from every owned card, then lets the current sort and filter
		// settings produce the visible list.
		Dictionary<long, UserCardInfo>.Enumerator it = MonoSingleton<UserInfo>.Instance.CardList.GetEnumerator();
		while(it.MoveNext()) {			
			var userCardInfo = it.Current.Value;	
			
			MyHeroSortInfo       info = new MyHeroSortInfo();
			info.userCardInfo   = userCardInfo;
			info.isSuggest = IsSuggestHero( userCardInfo.CardIndex );
            mMyHeroSortList.Add(info);
		}


		mSortFilterData.SortFilterHeroList(mMyHeroSortList, ref mMyHeroShowList);
        reMyHero.SetMaxCount = mMyHeroShowList.Count;
   		reMyHero.ResetPosition();
	}
	
	void Update_MyHero(GameObject go, int wrapIndex, int realIndex) {
		// The pool can hold more views than there are shown entries, so any index past the list is
		// skipped.
		if(mMyHeroShowList.Count > realIndex) {
			MyHeroSortInfo info = mMyHeroShowList[realIndex];
			
			Card_Slot_Item slot = mMyHeroUI[wrapIndex];

			// The in-use flag checks deck key 300, the same key that GetSaveDeck and Click_Start
			// use.
			bool isUse = MonoSingleton<UserInfo>.Instance.IsUseCard(info.userCardInfo.UniqueIndex, 300);
			slot.Set_Hero(info.userCardInfo, isUse, true);

			slot.SetCallUI = gameObject;
			slot.IsRecommend = info.isSuggest;
		}
	}

	void Get_FriendList() {
		GetECFriendCardPacket packet = new GetECFriendCardPacket();
		// The reply arrives later. Until it does, mFriendHeroList stays null, and the friend-list
		// methods that read it depend on it being set.
		MonoSingleton<NetworkManager>.Instance.Send(packet, delegate (Packet _response) {
            GetECFriendCardPacket response = new GetECFriendCardPacket(_response);
			if (response.ErrorCode == 0) {
                mFriendHeroList = response.FriendList;

                for (int i = 0; i < mFriendHeroList.Count; i++) {
                    S_ECFriendCard info = mFriendHeroList[i];
                    // Suggestion flags are set before Update_FriendHeroList sorts, because the
                    // sort uses them.
                    info.isSuggest = IsSuggestHero(info.card_index);
                }

                Update_FriendHeroList();
			}            
        });
    }

    public void Update_FriendHeroList() {
        // Entries with owner_uid 0 are dropped before sorting, and the count drives the recycle
        // list size.
        mFriendHeroList.RemoveAll(x => x.owner_uid == 0);
        mFriendHeroList.Sort(Sort_FriendHero);

        reFriendHero.SetMaxCount = mFriendHeroList.Count;
        reFriendHero.ResetPosition();        
    }

	void Update_FriendHero(GameObject go, int wrapIndex, int realIndex) {
		if(mFriendHeroList.Count > realIndex) {
			S_ECFriendCard info = mFriendHeroList[realIndex];
			ECReady_Friend slot = mFriendHeroUI[wrapIndex];

			slot.Set_Friend(info);
            slot.IsRecommend = info.isSuggest;

			if (mCurrFriend == null) {
				slot.SetUse = false;
			}
			else {
				// The selection highlight is matched by owner uid, so it follows the friend even
				// after the list is recycled or sorted again.
				slot.SetUse = (mCurrFriend.owner_uid == info.owner_uid);
			}			
		}
	}

    /// <summary>
    /// Orders friends by remain_time ascending, then suggested first, then grade, break_limit and
    /// card_level descending, then card_index ascending. For example, a friend with remain_time 0
    /// comes before one with 120; if both are 0, the suggested one leads.
    /// </summary>
    int Sort_FriendHero(S_ECFriendCard x, S_ECFriendCard y) {		
        int compareRet = x.remain_time.CompareTo(y.remain_time);
        if (compareRet != 0) {
            return compareRet;
        }

		// The comparison is reversed because true compares greater than false, so suggested cards
		// sort first.
		compareRet = y.isSuggest.CompareTo(x.isSuggest);
		if (compareRet != 0) {
			return compareRet;
		}

		CardInfo xCardInfo = CardTable.GetCardInfo(x.card_index);
		// A card missing from the table sorts before the other card; if both are missing, x is
		// placed first.
		if (xCardInfo == null) {
			return -1;
		}

		CardInfo yCardInfo = CardTable.GetCardInfo(y.card_index);
		if (yCardInfo == null) {
			return 1;
		}

		compareRet = yCardInfo.grade.CompareTo( xCardInfo.grade);
		if (compareRet != 0) {
			return compareRet;
		}

		compareRet = y.break_limit.CompareTo(x.break_limit);
		if (compareRet != 0) {
			return compareRet;
		}

		compareRet = y.card_level.CompareTo(x.card_level);
		if (compareRet != 0) {
			return compareRet;
		}

		compareRet = x.card_index.CompareTo(y.card_index);
		if (compareRet != 0) {
			return compareRet;
		}

		return compareRet;
	}

	/// <summary>
	/// Checks the card against up to two suggest_index values of the current trait, and a value of
	/// 0 is skipped. The suggest_type selects which card field is compared: sex, army, original, or
	/// the link indexes of sub-effects.
	/// </summary>
	bool IsSuggestHero(int cardIndex) {
		if (mTraitInfo == null) {
			return false;
		}

		CardInfo info = CardTable.GetCardInfo(cardIndex);
		if (info == null) {
			return false;
		}

		for (int i = 0; i < 2; i++) {
			if (mTraitInfo.suggest_index[i] == 0) {
				continue;
			}

			if (mTraitInfo.suggest_type == ECTraitInfo.SuggestType.SEX) {
				if (info.sex == mTraitInfo.suggest_index[i]) {
					return true;
				}
			}
			else if (mTraitInfo.suggest_type == ECTraitInfo.SuggestType.ARMY_TYPE) {
				if (info.army_index == mTraitInfo.suggest_index[i]) {
					return true;
				}
			}
			else if (mTraitInfo.suggest_type == ECTraitInfo.SuggestType.ORIGINAL) {
				if (info.original_index == mTraitInfo.suggest_index[i]) {
					return true;
				}
			}
			else if (mTraitInfo.suggest_type == ECTraitInfo.SuggestType.SUB_EFFECT) {
				// Checks each of the card's three skills and each skill's three sub-effects, so
				// one matching link among the nine is enough.
				for (int j = 0; j < 3; j++) {
					SkillInfo skillInfo = SkillTable.GetSkillInfo(info.skill_data[j].skill_index);
					if (skillInfo == null) {
						continue;
					}

					for (int k = 0; k < 3; k++) {
						if (skillInfo.subEffectInfo[k].link_index == mTraitInfo.suggest_index[i]) {
							return true;
						}
					}
				}
			}
		}

		return false;
	}

    public void Click_SlotItem(UserCardInfo card) {
		// Clicking a card already in the deck removes it, so the same click both places and
		// releases.
		if( mECDeck.Contains(card.UniqueIndex) ) {
			int index = mECDeck.IndexOf(card.UniqueIndex);
			mECDeck[index] = 0;

			Update_MyDeck();

			Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
			if( slot != null ) {
				slot.IsUse = false;
			}
			
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_release);
			return;
		}

        // Placement needs a free slot among the first four. A zero only at index 4 still counts as
        // full, because IndexOf returns 4.
        if ( !mECDeck.Contains(0) ) {
            // Full.
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEmptySlot, 2.0f);
			return;
        }

		int emptySlotIndex = mECDeck.IndexOf(0);
        if (emptySlotIndex >= 4 || emptySlotIndex < 0) {
            // Full.
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEmptySlot, 2.0f);
			return;
        }

        // Same Card
        bool hasSameCard = false;
        // A card cannot join the deck when a card with the same group_id is already there. The
        // loop stops at the first match, so hasSameCard ends true only in that case.
        for (int i = 0; i < 4; i++) {
            if (mECDeck[i] == 0) {
                continue;
            }

            UserCardInfo userCardInfo = MonoSingleton<UserInfo>.Instance.GetCard(mECDeck[i]); 
            if (userCardInfo != null) {
                hasSameCard = (userCardInfo.GetCardInfo.group_id == card.GetCardInfo.group_id);
                if( hasSameCard ) {
                    MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_SameCard, 2.0f);
                    break;
                }
            }
        }

        if ( !hasSameCard ) {
            int selectIdx = mECDeck.IndexOf(0);
            mECDeck[selectIdx] = card.UniqueIndex;

            Update_MyDeck();

            Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
            if( slot != null ) {
                slot.IsUse = true;
            }

			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_arragement);
        }
	}

	public void Release_SlotItem(UserCardInfo card) {
        // Unlike Click_SlotItem, this only releases the card and never places it; an id not in the
        // deck does nothing.
        int index = mECDeck.IndexOf(card.UniqueIndex);
        if(index >= 0) {            
            mECDeck[index] = 0;
			Card_Slot_Item slot = GetHeroSlot(card.UniqueIndex);
			if( slot != null ) {
				slot.IsUse = false;
			}
            Update_MyDeck();
        }
	}

    Card_Slot_Item GetHeroSlot(long uid) {
        // Searches only the pooled views, so a card scrolled out of view returns null, and callers
        // skip the in-use update in that case.
        for( int i = 0; i < mMyHeroUI.Length; ++i ) {
            Card_Slot_Item slot = mMyHeroUI[i];

            if( slot.IsEqual(uid) ) {
                return slot;
            }
        }

        return null;
    }

    public void Select_Friend(S_ECFriendCard info, ECReady_Friend selectSlot) {
        if (mCurrFriend != null) {
            // Selecting the friend who is already chosen works as a toggle and deselects them.
            if (mCurrFriend.owner_uid == info.owner_uid) {
                UnSelect_Friend();
                return;
            }
            
            ECReady_Friend prevSlot = GetFriendSlot(mCurrFriend.owner_uid);
            if (prevSlot != null) {
                prevSlot.SetUse = false;
            }    
        }

        mCurrFriend = info;
        selectSlot.SetUse = true;

        scSelectFriend.Set_Friend(info);
        
        NGUITools.SetActive(goFriendLeaderOn, false);
		// The friend's leader tip uses the same first-LEADER-skill rule as SetLeaderEffect.
		for (int i = 0; i < 3; i++) {
			int skillId       = info.friendCardInfo.SkillIndex[i];
			SkillInfo skill   = SkillTable.GetSkillInfo(skillId);
			if (skill == null) {
                continue;
            }

            if (skill.skill_type == SkillInfo.SkillType.LEADER) {
				mFriendLeaderTip = MessageManager.GetSkillTooltip(skill, info.friendCardInfo.SkillLevel[i]);
                NGUITools.SetActive(goFriendLeaderOn, true);
				break;
			}
		}

        // The friend card takes part in the set-bonus count, so that count is computed again after
        // the change.
        SetOriginalEffect();
    }

	public void UnSelect_Friend(){
		if (mCurrFriend == null) {
            return;
        }

        NGUITools.SetActive(goFriendLeaderOn, false);
        ECReady_Friend slot = GetFriendSlot(mCurrFriend.owner_uid);
        if (slot != null) {
            slot.SetUse = false;
        }

        mCurrFriend = null;
        scSelectFriend.Clear_UI();

        mFriendLeaderTip = string.Empty;

        // The set bonus is computed again without the friend card.
        SetOriginalEffect();
    }

	ECReady_Friend GetFriendSlot(long uid) {
        for( int i = 0; i < mFriendHeroUI.Length; ++i ) {
            ECReady_Friend slot = mFriendHeroUI[i];

            if( slot.IsEqual(uid) ) {
                return slot;
            }
        }

        return null;
    }

	public void Show_LeaderTip(Transform tf) {
		UITooltip.ShowSimpleText(mLeaderTip, tf);
	}

	public void Show_FriendLeaderTip(Transform tf) {
		UITooltip.ShowSimpleText(mFriendLeaderTip, tf);
    }

    public void Show_SetTip(Transform tf) {
        UITooltip.ShowItemText(mSetNameTip, mSetValueTip, tf);
    }

    //=============================================
	
	#region
	public void Click_Start(){
		bool hasHero = true;
		// hero check.
		for (int i = 0; i < 5; i++) {
			if( mECDeck[i] > 0 ) {
				hasHero = false;				
				break;
			}
		}

        if (hasHero) {
            // error 
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eRequireApplyHero, 2.0f);            
            return;
        }

        // Keys are checked only when the free-entry event is absent; with the event present, the
        // start goes ahead whatever the key count.
        bool isKeyEmpty = !MonoSingleton<UserInfo>.Instance.EventList.ContainsKey(S_EventListInfo.EventType.FREE_EC);
        if (isKeyEmpty) {
            if (MonoSingleton<UserInfo>.Instance.Key < mStageInfo.enter_item_value) {
			    // error 
                MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Key, 2.0f);
                return;
            }
        }

		// Input stays locked under the name "ECStart" until End_StartAnim unlocks it with the same
		// name.
		MonoSingleton<UIManager>.Instance.Lock("ECStart");

        NGUITools.SetActive(goDummyCost, true);
        float beginX = goDummyCost.transform.localPosition.x;

		// The cost copy moves to y 40 over 0.7 seconds while fading to transparent after a 0.15
		// second delay. The end of the fade triggers End_StartAnim, so the request is sent only
		// after the animation.
		var tweenPos = TweenPosition.Begin(goDummyCost, 0.7f, new Vector3(beginX, 40.0f, 0.0f));
		tweenPos.method = UITweener.Method.EaseInOut;
		tweenPos.from = Vector3.right * beginX;

		var tweenAlpha = TweenAlpha.Begin(goDummyCost, 0.7f, 0.0f);
		tweenAlpha.method = UITweener.Method.EaseInOut;
		tweenAlpha.delay = 0.15f;
		tweenAlpha.from = 1.0f;
		tweenAlpha.SetOnFinished(End_StartAnim);
	}

		void End_StartAnim() {
			MonoSingleton<UIManager>.Instance.UnLock("ECStart");

			// The deck is saved before the request is sent, so a failed start still keeps the
			// chosen deck.
			MonoSingleton<SaveDataManager>.Instance.SetUserData_Deck(300, mECDeck);

			MonoSingleton<UserInfo>.Instance.ECInfo.HelperFriend = mCurrFriend;

			// The helper friend is stored in ECInfo first and then read back from there for the
			// packet.
			StartECPacket packet = new StartECPacket(mECDeck, mCurrEmpire, MonoSingleton<UserInfo>.Instance.ECInfo.HelperFriend);
			MonoSingleton<NetworkManager>.Instance.Send(packet, delegate (Packet _response) {
                StartECPacket response = new StartECPacket(_response, mCurrEmpire.owner_uid, mCurrEmpire);
                if (response.ErrorCode == 0) {					
					// Status 0 enters the battle scene. Status 2 or 3 refreshes user events and
					// then both screens' cost labels. Status 5 closes the season through the
					// conquest UI. Any other status leaves the screen as it is, after the unlock.
					if (response.Status == 0) {
						MonoSingleton<UserInfo>.Instance.ECInfo.CurrEmpire = mCurrEmpire;
						
						// scene change
						TempValue.CurrBattleType = BattleType.EMPIRE_CONQUEST;
						MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BattleScene, true, LoadingType.EMPIRE_CONQUEST);							
					}
					else if (response.Status == 2 || response.Status == 3) {
						// reset
						MonoSingleton<NetworkManager>.Instance.CheckUserEvent(delegate {
							Update_Cost();
							EmpireConquestInfoUI info = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestInfoUI) as EmpireConquestInfoUI;
							if (info != null) {
								info.Update_Cost();
							}
						});
					}
					else if (response.Status == 5) {
						EmpireConquestUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestUI) as EmpireConquestUI;
						ui.SeasonClose();
					}
				}
            });
		}
    #endregion

	//=============================================

	#region
	public void OnClick_ResetFriendTime() {
		// Only friends still waiting (remain_time above 0) are passed to the reset popup; if there
		// are none, a notice is shown instead.
		List<S_ECFriendCard> waitFriendList = new List<S_ECFriendCard>();
		for (int i = 0; i < mFriendHeroList.Count; i++ ) {			
			S_ECFriendCard card = mFriendHeroList[i];
			if (card.remain_time > 0) {
				waitFriendList.Add(card);
			}
		}

		if (waitFriendList.Count > 0) {
			EmpireConquestFriendResetUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EmpireConquestFriendResetUI) as EmpireConquestFriendResetUI;
			ui.SetWaitFriend(waitFriendList);
		}
		else {
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEC_Msg_WaitTime_Reset_No_Hero, 2.0f);	
		}
    }

	// ===============================================
	
    public void OnClick_Sort() {
        HeroSortFilterUI heroSortFilterUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroSortFilterUI) as HeroSortFilterUI;
        // The popup changes mSortFilterData in place and then calls OnCallback_Sort.
        heroSortFilterUI.SetUI(mSortFilterData, OnCallback_Sort);
    }
    
	void OnCallback_Sort() {
		Update_SortUI();
		// The sort and filter run again on the existing mMyHeroSortList, without reading the card
		// list again.
		mSortFilterData.SortFilterHeroList(mMyHeroSortList, ref mMyHeroShowList);
   		reMyHero.SetMaxCount = mMyHeroShowList.Count;
   		reMyHero.ResetPosition();	
	}

	void Update_SortUI() {
		lbSortText.text     = SortFilter.GetHeroSortTypeName(mSortFilterData.SelectType);
		lbFilterOnOff.text  = mSortFilterData.IsFilterOn ? MessageManager.GetMessage(MessageID.eSortFilter_FilterOn) : MessageManager.GetMessage(MessageID.eSortFilter_FilterOff);
		bool isAsending     = mSortFilterData.IsAscending(mSortFilterData.SelectType);
        // The arrow is drawn upright for ascending order and flipped vertically for descending
        // order.
        spUpDownArrow.flip  = isAsending == true ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
	}
	#endregion
	
	//-----------------------------------------------

	
	#region
	public void Res_Sell_Card(ICollection<long> uids) {
		// using deck check
        for (int i = 0; i < mECDeck.Count; i++) {
            long uid = mECDeck[i];
            if(uids.Contains(uid)) {
                mECDeck[i] = 0;
                Update_MyDeck();
            }
        }
        
        // sort remove
		mMyHeroSortList.RemoveAll(x => uids.Contains(x.userCardInfo.UniqueIndex));
		mMyHeroShowList.RemoveAll(x => uids.Contains(x.userCardInfo.UniqueIndex));

   		reMyHero.SetMaxCount = mMyHeroShowList.Count;
		// UpdatePosition is used here, while the other list rebuilds use ResetPosition.
		reMyHero.UpdatePosition();	
    }

	public void Res_Set_Representative_Card(long old_uid, long new_uid) {
		// The deck is redrawn first, then the representative mark moves from the old card's view
		// to the new one where those views are currently pooled.
		this.Update_MyDeck();

		Card_Slot_Item card_item = GetHeroSlot(old_uid);
		if (card_item != null)
			card_item.SetRepresentive = false;

		card_item = GetHeroSlot(new_uid);
		if (card_item != null)
			card_item.SetRepresentive = true;
	}
	#endregion
	#endregion
}
