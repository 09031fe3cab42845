using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Deck editing screen for attack decks 1 to 3 and regional defence decks keyed 100 plus the region
/// value; edits go to a working copy that is compared with the stored deck before leaving or
/// switching tabs.
/// </summary>
public class DeckSettingUI : UIBase
{
	[SerializeField] Hero_Slot scSlot;
	[SerializeField] UILabel lbSetEffect;
	[SerializeField] UILabel lbLeaderEffect;
	
	// 덱 슬롯들
	[SerializeField] GameObject goSlotParent;
	[SerializeField] Transform tfEmptySlotParent;
	
	[SerializeField] UIButton btnReset;
	[SerializeField] UIButton btnSave;
	
	[SerializeField] GameObject goDeckRoot;
	[SerializeField] GameObject goDefenceDeckRoot;
	
	
	// 덱 아이템
 	Card_Deck[] mDeckItem;
	// 빈슬롯 이미지
	GameObject[] mEmptyObj;
	
	readonly int MAX_CARD_SLOT = 5;
	
	// 덱탭 리스트
	Dictionary<int, Tab_Item> mDeckTabList = new Dictionary<int, Tab_Item>();

	// 현재 선택된 덱
	int mSelectDeck = 1;
	int mReserveDeck = 1;			// 경고창이 뜬 후에 활성화 시킬 덱번
	
	// 현재 열린 UI의 유형
	RegionType mRegionType;
	bool mIsOpend;
	
	// 현재 선택된 탭
	Tab_Item mCurrTab;
	// 수정할 덱
	List<long> mEditDeck;
	

	public Hero_Slot GetSlot { get { return scSlot; } }

	
	// Create
	public override void Create()
	{
		base.Create();

		// 덱 탭들 세팅
		mDeckItem = goSlotParent.GetComponentsInChildren<Card_Deck>(true);
		
		Tab_Item[] normalTab = goDeckRoot.GetComponentsInChildren<Tab_Item>(true);
		Tab_Item[] defenceTab = goDefenceDeckRoot.GetComponentsInChildren<Tab_Item>(true);
		
		// Exactly three tabs per root are expected; fewer Tab_Item children throws here. Attack
		// tabs get keys 1 to 3 and defence tabs 101 to 103, matching mSelectDeck.
		for ( int i = 0; i < 3; ++i )
		{
			normalTab[i].SetOn	= false;
			normalTab[i].SetOnClick = Select_DeckTab;
			normalTab[i].SetTabNum = i + 1;
			
			defenceTab[i].SetOn	= false;
			defenceTab[i].SetOnClick = Select_DeckTab;
			defenceTab[i].SetTabNum = i + 101;
			
			mDeckTabList.Add(i + 1, normalTab[i]);
			mDeckTabList.Add(i + 101, defenceTab[i]);
		}
		
		mEmptyObj = new GameObject[MAX_CARD_SLOT];
		for ( int i = 0; i < MAX_CARD_SLOT; ++i )
		{
			// Children must be named "Empty 0" to "Empty 4"; a missing one throws when .gameObject
			// is read on null.
			mEmptyObj[i] = tfEmptySlotParent.FindChild("Empty " + i).gameObject;
		}
		
		// 영입 캐릭터 슬롯 초기화
		scSlot.Create();
	}
	// Open
	public override void Open()
	{
		base.Open();
		
		QuickMenuUI quicUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.DeckSettingUI) as QuickMenuUI;
		quicUI.Init_UI(true, true);
		
		Component goTopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI) as Component;
		goTopUI.SendMessage("SetTopUI", UI_ID.DeckSettingUI, SendMessageOptions.DontRequireReceiver);
		
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);
		
		// 인벤토리 데이터 갱신
		scSlot.Update_UI(this.gameObject);
		
		// 다른 UI에서 덱 세팅으로 넘어온 경우 수비 덱 유무를 판별해서 탭을 열어준다.
		if ( mIsOpend )
		{
			Set_OpenType(mRegionType);
		}
	}
	
	public override void Event_ESC()
	{
		if ( IsChangeData() )
		{
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eWarningDeckChange, Callback_ESC, true);
		}
		else
		{
			base.Event_ESC();
		}
	}
	
	void Callback_ESC(bool ok)
	{
		if ( ok == false ) return;
		
		base.Event_ESC();
	}

	// 탭 열기
	public void Set_OpenType(RegionType openType)
	{
		mIsOpend = true;
		
		mRegionType = openType;
		
		// 슬롯 비어있는 갯수 표시 갱신
		scSlot.Set_HaveCount();
		
		// Defence decks are keyed 100 plus the region value, so a region whose value is 2 selects
		// deck 102 and its tab.
		mSelectDeck = openType == RegionType.NONE ? MonoSingleton<UserInfo>.Instance.BaseDeck : 100 + (int)openType;
		
		if ( mCurrTab != null )
		{
			mCurrTab.SetOn = false;
		}
		
		// Throws if the key has no tab, so the base deck must be 1 to 3 and the region value 1 to
		// 3.
		mCurrTab = mDeckTabList[mSelectDeck];
		mCurrTab.SetOn = true;
		
		// 기반덱을 가져온다
		mEditDeck = new List<long>(MonoSingleton<UserInfo>.Instance.GetDeck(mSelectDeck));
		// 현재 수정중인 덱 리스트에 저장
		MonoSingleton<UserInfo>.Instance.AddDeck(99, mEditDeck);
		
		// 공격팀 덱은 레벨까지 참조하고, 수비팀 덱은 보유카드만 참조해서 세팅한다.
		if ( openType == RegionType.NONE )
		{
			scSlot.SlotType_AttackDeck(mSelectDeck);
		}
		else
		{
			scSlot.SlotType_DefenceDeck(openType);
		}
		
		Update_Deck();
		
		// 버튼은 비활성화 시작
		btnReset.isEnabled = false;
		btnSave.isEnabled = false;
	}
	
	public void Update_Deck()
	{
		// Update_Deck reads mEditDeck[0] to [4], so the working deck must hold at least five
		// entries, with 0 marking an empty slot.
		lbSetEffect.text		= GetSetEffect();
		lbLeaderEffect.text		= GetLeaderEffect();
		
		for ( int i = 0; i < MAX_CARD_SLOT; ++i )
		{
			// Nonzero ids are written into the item's name because Release_SlotItem parses the
			// name back into a card id.
			if ( mDeckItem[i].SetCard(mEditDeck[i], false, true) )
			{
				NGUITools.SetActive(mDeckItem[i].gameObject, true);
				NGUITools.SetActive(mEmptyObj[i], false);
				mDeckItem[i].name = mEditDeck[i].ToString();
			}
			else
			{
				NGUITools.SetActive(mDeckItem[i].gameObject, false);
				NGUITools.SetActive(mEmptyObj[i], true);
			}
		}
	}
	
	string GetSetEffect()
	{
		string settingStr = MessageManager.GetMessage(MessageID.eDeckSetting_SetEffect_Base);
			
		// 덱에 동시사용효과가 설정된 캐릭터가 4마리 이상 있으면 해당 효과를 적용한다.
		// 덱에 설정된 캐릭터 OS인덱스 검색
		// 중복되는 갯수가 제일 많은 효과를 적용
		Dictionary<int, int> selectedCharacters = new Dictionary<int, int>();
		
		// Counts cards per original_index; ids that no longer resolve to a card are skipped
		// instead of failing.
		for(int i=0; i< MAX_CARD_SLOT; i++)
		{
			if(mEditDeck[i] == 0) 
				continue;
			
			UserCardInfo cardInfo = MonoSingleton<UserInfo>.Instance.GetCard(mEditDeck[i], false);
			if(cardInfo == null)
				continue;
			
			int charaIndex = cardInfo.GetCardInfo.original_index;
			if(selectedCharacters.ContainsKey(charaIndex))
				selectedCharacters[charaIndex]++;
			else
				selectedCharacters.Add(charaIndex, 1);
		}
		
		int highestCharacter = 0;
		int highestCount = 0;
		
		// 갯수가 제일 많은 캐릭터를 찾는다.
		foreach(KeyValuePair<int, int> pair in selectedCharacters)
		{
			// Strict greater-than keeps the first character found on a tie, so with two pairs the
			// earlier one in dictionary order wins. With an empty deck the lookup runs with
			// character 0 and count 0.
			if(pair.Value > highestCount)
			{
				highestCharacter = pair.Key;
				highestCount = pair.Value;
			}
		}
		
		// 캐릭터 originalindex를 검색해 동시사용효과를 가져온다
		CardOriginalEffectInfo originalEffInfo = CardOriginalEffectTable.GetOriginalEffect(highestCharacter, highestCount);
		// Any missing table row falls back to the base text instead of showing a partial effect.
		if(originalEffInfo == null)
			return settingStr;
		
		// 유효한 동시사용 효과인지 체크한다 - 유효하다면 발동조건, 효과 이름, 효과 값을 읽어서 tooltip에 표시
		var cardOriginalInfo = CardOriginalTable.GetCardOriginalInfo(originalEffInfo.os_index);
		if(cardOriginalInfo == null)
			return settingStr;
	
		var skillSubInfo = SkillSubTable.GetSkillSubInfo(originalEffInfo.effect_type);
		if (skillSubInfo == null)
			return settingStr;
		
		string characterName = MessageManager.GetMessage(cardOriginalInfo.name_id);
		string effectTypeName = MessageManager.GetMessage(skillSubInfo.name_id);
		
		settingStr = string.Format(MessageManager.GetMessage(MessageID.eDeckSetting_SetEffect), characterName, originalEffInfo.condition, effectTypeName, originalEffInfo.effect_value);
		
		return settingStr;
	}
	
	string GetLeaderEffect()
	{
		string leaderSkillStr = MessageManager.GetMessage(MessageID.eDeckSetting_LeaderEffect_Base);
		
		// 해당 덱에 리더스킬을 가져온다
		if(mEditDeck[0] == 0) 
			return leaderSkillStr;
		
		UserCardInfo selected = MonoSingleton<UserInfo>.Instance.GetCard(mEditDeck[0], false);
		if(selected != null)
		{
			// Only the first three skill slots of the leader in slot 0 are searched, and the first
			// LEADER skill found is shown.
			for(int i = 0; i < 3; i++)
			{
				// 리더스킬인덱스가 있다면
				int idx = selected.SkillIndex[i];
				SkillInfo leaderSkill = SkillTable.GetSkillInfo(idx);
				if(leaderSkill != null && leaderSkill.skill_type == SkillInfo.SkillType.LEADER)
				{
					leaderSkillStr = string.Format("[DDC09F]{0}[-]", MessageManager.GetSkillTooltip(leaderSkill, selected.SkillLevel[i]));
					return leaderSkillStr;
				}
			}
		}
		
		return leaderSkillStr;
	}
	
	/// <summary>
	/// Loops over the stored deck's length, so mEditDeck must be at least that long. Equal ids
	/// count as unchanged.
	/// </summary>
	bool IsChangeData()
	{
		List<long> deck = MonoSingleton<UserInfo>.Instance.GetDeck(mSelectDeck);
		
		for(int i=0; i<deck.Count; i++)
		{
			if(deck[i] == 0 && mEditDeck[i] == 0)
				continue;
			
			if(deck[i] != mEditDeck[i])
				return true;
		}
		
		return false;
	}

	// 덱 탭 세팅
	public void Select_DeckTab(int deck)
	{
		// Clicking the open tab does nothing; the target is kept in mReserveDeck until the warning
		// dialog is confirmed.
		if ( mSelectDeck == deck ) return;
		
		mReserveDeck = deck;
		
		if ( IsChangeData() )
		{
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eWarningDeckChange, Callback_SelectTab, true);
		}
		else
		{
			Callback_SelectTab(true);
		}
	}
	
	void Callback_SelectTab(bool ok)
	{
		if ( ok )
		{
			// Cancelling the dialog leaves both the selected deck and the edits as they were.
			mSelectDeck = mReserveDeck;
			// 수정할 덱을 갱신한다	
			mEditDeck = new List<long>(MonoSingleton<UserInfo>.Instance.GetDeck(mSelectDeck));
			// 현재 수정중인 덱 리스트에 저장
			MonoSingleton<UserInfo>.Instance.AddDeck(99, mEditDeck);
			
			btnReset.isEnabled = false;
			btnSave.isEnabled = false;
			
			// 모든 덱이 공통으로 참조하는 버튼이다
			if ( mCurrTab != null )
			{
				mCurrTab.SetOn = false;
			}
			
			mCurrTab = mDeckTabList[mSelectDeck];
			mCurrTab.SetOn = true;
			
			Update_Deck();
			
			// Keys above 100 are defence decks; the region is recovered by subtracting 100, the
			// reverse of Set_OpenType.
			if ( mSelectDeck > 100 )
			{
				mRegionType = (RegionType)(mSelectDeck - 100);
				// 수비 캐릭터인 경우 수치 계산에 차이가 있으므로 다시 계산한다.
				scSlot.SlotType_DefenceDeck(mRegionType);
			}
			else
			{
				mRegionType = RegionType.NONE;
				scSlot.SlotType_AttackDeck(mSelectDeck);
			}
		}
	}
	
	// 하단의 슬롯 아이템 클릭
	public void Click_SlotItem(UserCardInfo card)
	{
		// 덱에서 빼는건지 넣는건지 체크
		int index = mEditDeck.FindIndex( x => x == card.UniqueIndex );
		
		// 덱에 등록된 캐릭터
		if ( index >= 0 )
		{
			// Removing leaves a 0 in the slot instead of shifting, so the other heroes keep their
			// positions.
			mEditDeck[index] = 0;
			Update_Deck();
			// 사용중 해제 처리
			scSlot.Set_UseItem(card.UniqueIndex, false);
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_release);
		}
		else
		{
			// 빈슬롯이 있는지 체크
			if ( mEditDeck.Contains(0) == false )
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEmptySlot, 2f);
			}
			else
			{
				// 같은 카드가 있는지 체크
				bool bSameCard = false;
				
				// 편성 중인 덱에 등록되어있는 캐릭터를 검색
				for(int i=0; i<5; ++i)
				{
					// 비어있다면 체크하지 않는다.
					if(mEditDeck[i] == 0)
						continue;
					
					UserCardInfo info = MonoSingleton<UserInfo>.Instance.GetCard(mEditDeck[i], false);
					if(info == null)
						continue;
					
					// 실제로 편성 덱에 등록되어 있는 캐릭터와 존재하는 같은 카드인지 체크한다.
					bSameCard = info.GetCardInfo.group_id == card.GetCardInfo.group_id;
					
					// 하나라도 같은 카드가 있다면 확인 종료
					if(bSameCard)
					{
						MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eError_SameCard), 2f);
						break;
					}
				}
				
				// 같은 카드가 없다면
				if(!bSameCard)
				{
					// 다시 반복해서 같은 카드도 없이 비어있는 슬롯을 검색한다.
					index = mEditDeck.FindIndex( x => x == 0 );

					// 편성 덱에 클릭한 카드를 추가
					mEditDeck[index] = card.UniqueIndex;
					Update_Deck();
					
					// 사용중 처리
					scSlot.Set_UseItem(card.UniqueIndex, true);
					
					MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_arragement);
					
					if ( MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.SetDeck, TutorialType.EmployHero_SetDeck) )
					{
						MonoSingleton<TutorialManager>.Instance.NextTutorial();
					}
				}
			}
		}
		
		// Save and Reset are enabled only while the working deck differs from the stored one, so
		// undoing every edit by hand disables them again.
		bool bChange = IsChangeData();
		btnReset.isEnabled = bChange;
		btnSave.isEnabled = bChange;
	}
	
	// 하단 슬롯 아이템 편성식수에 영입됫을 때
	public void Release_SlotItem(GameObject go)
	{
		// Relies on Update_Deck having named the object after the card id; any other name makes
		// long.Parse throw.
		long uid = long.Parse(go.name);
		
		// 덱에서 편성을 해제하는 캐릭터만 보낸다
		int index = mEditDeck.FindIndex( x => x == uid );
		
		if ( index >= 0 )
		{
			// 해당 인덱스로 수정
			mEditDeck[index] = 0;
			Update_Deck();
		
			// 사용중 해제 처리
			scSlot.Set_UseItem(uid, false);
		}
		
		bool bChange = IsChangeData();
		btnReset.isEnabled = bChange;
		btnSave.isEnabled = bChange;
	}

	public void Click_Refresh()
	{
		//튜토리얼 진행 중에는 덱 리셋을 하지 못하게 한다
		if ( MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying ) return;
		
		// 경고창 띄운다
		MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eWarningDeckReset,
		ok =>
		{
			if (ok == false ) return;
			
			mEditDeck = new List<long>(MonoSingleton<UserInfo>.Instance.GetDeck(mSelectDeck));
			MonoSingleton<UserInfo>.Instance.AddDeck(99, mEditDeck);
			
			Update_Deck();
		
			// 사용중 해제 처리. 초기화 시킨 다음에 오픈상태 이유형을 기준으로 사용중 처리를 해야한다.
			if ( mRegionType == RegionType.NONE )
			{
				scSlot.SlotType_AttackDeck(mSelectDeck);
			}
			else
			{
				scSlot.SlotType_DefenceDeck(mRegionType);
			}
			
			// 버튼 비활성화
			btnReset.isEnabled = false;
			btnSave.isEnabled = false;
		}, true);
	}

	public void Click_Save()
	{
		// 수비 지역에서는 최소 한마리 이상의 캐릭터가 설정되 있어야만 저장할 수 있다.
		if ( mRegionType != RegionType.NONE )
		{
			bool bEmpty = false;
			
			for ( int i = 0; i < mEditDeck.Count; ++i )
			{
				// Despite the name, bEmpty becomes true once a hero is found; a defence deck with
				// no heroes cannot be saved.
				if ( mEditDeck[i] > 0 ) 
				{
					bEmpty = true;
					break;
				}
			}
			
			if ( bEmpty == false )
			{
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eRequireApplyHero, null, false);
				return;
			}
		}
		
		// During the deck tutorial the confirmation dialog is skipped and the deck is saved at
		// once.
		if ( MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.SetDeck, TutorialType.EmployHero_SetDeck) )
		{
			Req_Save_Deck(true);
		}
		else
		{
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAskDeckSave, Req_Save_Deck, true);
		}
	}
	
	// 세트 능력을 상세 정보 확인
	public void Click_SetEffect()
	{
		OriginalUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.OriginalUI) as OriginalUI;
		ui.Set_Type(mRegionType);
	}
	
	void Req_Save_Deck(bool ok)
	{
		if ( ok == false ) return;
	
		if ( mRegionType == RegionType.NONE )
		{
			SaveDeckPacket packet = new SaveDeckPacket(mSelectDeck, mEditDeck);
			MonoSingleton<NetworkManager>.Instance.Send(packet, 
			delegate(Packet msg)
			{
				SaveDeckPacket res = new SaveDeckPacket(msg, mSelectDeck, mEditDeck);
				// On a nonzero error code the buttons stay enabled so the player can try again.
				if ( res.ErrorCode == 0 )
				{
					// 버튼 비활성화
					btnReset.isEnabled = false;
					btnSave.isEnabled = false;
					
					// 튜토리얼
					if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.SetDeck, TutorialType.EmployHero_SetDeck) )
					{
						MonoSingleton<TutorialManager>.Instance.NextTutorial();
					}
					// UI 메세지
					else
					{
						MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eDeckSaveComplete, 1f);
					}
				}
			});
		}
		else
		{
			SaveWCDefendDeckPacket packet = new SaveWCDefendDeckPacket(mRegionType, mEditDeck);
			MonoSingleton<NetworkManager>.Instance.Send(packet,
			delegate(Packet msg)
			{
				SaveWCDefendDeckPacket res = new SaveWCDefendDeckPacket(msg, mRegionType, mEditDeck);
				if ( res.ErrorCode == 0 )
				{
					// 버튼 비활성화
					btnReset.isEnabled = false;
					btnSave.isEnabled = false;
					
					MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eDeckSaveComplete, 1f);
				}
			});
		}
	}
	
	// 패킷 : 카드 판매에 대한 결과를 받는다
	
	public void Res_Sell_Card(ICollection<long> uids)
	{
		scSlot.Set_HaveCount();
		scSlot.Remove_Card(uids);
	}
	
	public void Res_Buy_Card_Slot()
	{
		// 슬롯 비어있는 갯수 표시 갱신
		scSlot.Set_HaveCount();
	}
	
	public void Res_Set_Representative_Card(long old_card, long new_card)
	{
		scSlot.Update_Representive(old_card, false);
		scSlot.Update_Representive(new_card, true);
	}
}
