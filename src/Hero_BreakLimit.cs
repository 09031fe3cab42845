/*
 * Runs a panel where a main card spends material cards, an item and gold to raise its break-limit
 * count by one. Set_UI caches references once, drops a main card that fails the slot condition,
 * resets everything through Clear_UI, then fills the panel through Set_MainCard. Set_SubCard adds
 * materials, and the Release_SubCard overloads remove them; the Res_ handlers call these when
 * cards are sold, locked, made representative or archived. OnClick_BreakLimit asks for
 * confirmation and sends a packet. On success it raises the count and runs the effect coroutine,
 * which removes the used materials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hero_BreakLimit : MonoBehaviour {
	[SerializeField] Card_Deck				mainCard;
	[SerializeField] GameObject				goEmpty;
	[SerializeField] GameObject				goSubParent;
	[SerializeField] UIGrid					gridActiveSubParent;
	[SerializeField] UISprite				spStuff;
	[SerializeField] UISprite				spStuff_Off;
	[SerializeField] UILabel				lbNeed;
	[SerializeField] UILabel				lbHave;
	[SerializeField] GameObject				goResultView;
	[SerializeField] GameObject				goDefaultText;
	[SerializeField] UIButton				btnBreakLimit;
	[SerializeField] UILabel 				lbCost;
	[SerializeField] UILabel				lbPrevCount;
	[SerializeField] UILabel				lbPrevBonus;
	[SerializeField] UILabel				lbNextCount;
	[SerializeField] UILabel				lbNextBonus;
	[SerializeField] Hero_BreakLimit_Result	scResult;
	[SerializeField] SwitchAnimation		animEffect;
	// 합성할 카드의 수
	readonly int			MAX_BREAKLIMIT_COUNT	= 5;

	/// <summary>
	/// Empty placeholder slots and filled material slots, indexed 0 to 4 in parallel; each array
	/// needs at least MAX_BREAKLIMIT_COUNT entries, since Clear_UI indexes both up to 4.
	/// </summary>
	Hero_BreakLimit_Material[]				mMaterialHeros;
	Card_Slot_Item[]						mActiveMaterials;
	/// <summary>
	/// Selected materials in selection order; entry i is drawn in mActiveMaterials[i].
	/// </summary>
	List<UserCardInfo>						mSubHeroList			= new List<UserCardInfo>();
	HeroUI									mHeroUI;
	bool									mIsInit;
	/// <summary>
	/// Set by Update_Stuff; Set_SubCard only enables the button while this is true.
	/// </summary>
	bool									mIsStuffOK			= false;
	int										mBreakLimitCost		= 0;
	BreakLimitInfo							mBreakLimitInfo;
	ItemInfo								mStuffItemInfo;
	/// <summary>
	/// Saved before any red tint so Update_Stuff can restore it.
	/// </summary>
	Color									mNormalHaveColor;
	/// <summary>
	/// True from the start of Wait_BreakLimit_CR until End_ResultEvent runs.
	/// </summary>
	bool									mIsPlaying;

	public bool IsPlaying { get { return mIsPlaying; } }

	/// <summary>
	/// Runs once on the first Set_UI; passing true includes inactive children, so hidden slots are
	/// found, and child order sets slot indices.
	/// </summary>
	void Create() {
		mIsInit			= true;
		mHeroUI			= MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
		mMaterialHeros	= goSubParent.GetComponentsInChildren<Hero_BreakLimit_Material>(true);
		mActiveMaterials= gridActiveSubParent.gameObject.GetComponentsInChildren<Card_Slot_Item>(true);
		mNormalHaveColor= lbHave.color;
	}
	public void Set_UI() {
		if( !mIsInit ) { Create(); }
		if( mHeroUI.MainCard != null ) {
			// 메인 카드가 진화 조건에 맞지 않으면 NULL처리
			bool result = mHeroUI.GetSlot.SlotType_BreakLimit_Condition( mHeroUI.MainCard );
			// Clearing the main card here makes Clear_UI show the empty state.
			if( !result ) {
				mHeroUI.MainCard= null;
			}
		}

		// Runs even when the main card stays, so materials picked earlier are always dropped.
		Clear_UI();
		if( mHeroUI.MainCard != null ) {
			Set_MainCard();
		}
	}

	void Clear_UI() {
		if( mHeroUI.MainCard == null ) {
			NGUITools.SetActive( mainCard.gameObject, false );
			NGUITools.SetActive( goEmpty, true );
			NGUITools.SetActive( goResultView, false );
			NGUITools.SetActive( goDefaultText, true );
			mHeroUI.GetSlot.SlotType_BreakLimit();
		}
		mSubHeroList.Clear();
		for( int i = 0; i < MAX_BREAKLIMIT_COUNT; ++i ) {
			mMaterialHeros[i].SetUI					( false );
			NGUITools.SetActive( mMaterialHeros[i].gameObject, true );
			NGUITools.SetActive( mActiveMaterials[i].gameObject, false );
		}
		gridActiveSubParent.Reposition();
		mIsStuffOK = false;
		btnBreakLimit.isEnabled = false;

		NGUITools.SetActive( spStuff.gameObject, false );
		NGUITools.SetActive( spStuff_Off.gameObject, false );
		NGUITools.SetActive( lbNeed.gameObject, false );
		lbCost.text = "0";
		mBreakLimitCost = 0;
		// Left null so Update_Value shows 0% when Update_Stuff finds no table row.
		mBreakLimitInfo = null;
	}

	public void Set_MainCard() {
		UserCardInfo userCardInfo	= mHeroUI.MainCard;
		mainCard.SetCard( userCardInfo.UniqueIndex, false, true );
		NGUITools.SetActive( mainCard.gameObject, true );
		NGUITools.SetActive( goEmpty, false );
		NGUITools.SetActive( goDefaultText, false );
		NGUITools.SetActive( goResultView, true );
		mHeroUI.GetSlot.SlotType_BreakLimit_Item( userCardInfo, true );

		// Update_Stuff must run before Update_Value, because it loads mBreakLimitInfo.
		Update_MaterailHero();
		Update_Stuff();
		Update_Value();
	}

	void Update_MaterailHero() {
		if( mHeroUI.MainCard == null ) { return; }
		for( int i = 0; i < MAX_BREAKLIMIT_COUNT; ++i ) {
			// BreakLimitCount+1 materials are required. Count 0 opens slot 0 only, and count 2
			// opens slots 0 to 2.
			bool isActive	= (i < (mHeroUI.MainCard.BreakLimitCount+1) );
			mMaterialHeros[i].SetUI( isActive, mHeroUI.MainCard.GetCardInfo );
		}
	}
	void Update_Stuff() {
		if( mHeroUI.MainCard == null ) { return; }

		mBreakLimitInfo = BreakLimitTable.GetBreakLimitInfo( mHeroUI.MainCard.GetCardInfo.break_limit_index );
		if( mBreakLimitInfo != null ) {
			// 필요 아이템
			mStuffItemInfo = ItemTable.GetItemInfo( mBreakLimitInfo.stuff_item_index );
			if( mStuffItemInfo != null ) {
				NGUITools.SetActive( lbNeed.gameObject, true );
				// Indexed by the current count, so count 0 reads element 0; the table array must
				// cover each reachable count.
				int needCount		= mBreakLimitInfo.stuff_item_counts[ mHeroUI.MainCard.BreakLimitCount ];
				lbNeed.text			= "/" + needCount;

				// 보유 아이템
				int haveCount		= MonoSingleton<UserInfo>.Instance.GetItemCount( mBreakLimitInfo.stuff_item_index );
				lbHave.text			= haveCount.ToString();

				spStuff.spriteName	= mStuffItemInfo.icon_name;
				// The greyed icon uses the same sprite name with "_off" appended.
				spStuff_Off.spriteName = spStuff.spriteName + "_off";
				// With need 3 and have 2 this is false, and the owned count turns red.
				mIsStuffOK			= (haveCount >= needCount );

				if( mIsStuffOK ) {
					lbHave.color = mNormalHaveColor;
					NGUITools.SetActive( spStuff.gameObject,	true );
					NGUITools.SetActive( spStuff_Off.gameObject,false );
				} else {
					// 부족할때는 빨간색으로 표시
					lbHave.color = Color.red;
					NGUITools.SetActive( spStuff.gameObject,	false );
					NGUITools.SetActive( spStuff_Off.gameObject,true );
				}

				// 가격
				mBreakLimitCost		= mBreakLimitInfo.cost_values[ mHeroUI.MainCard.BreakLimitCount ];
				lbCost.text			= Utility.InsertComma( mBreakLimitCost );

				// Skips the fallback reset below.
				return;
			}
		}

		// Reached when there is no table row or no item info; the button then stays disabled and
		// the cost is zero.
		mIsStuffOK					= false;
		mBreakLimitCost				= 0;
		lbCost.text					= "0";
		NGUITools.SetActive( lbNeed.gameObject,		false );
		NGUITools.SetActive( spStuff.gameObject,	false );
		NGUITools.SetActive( spStuff_Off.gameObject,false );
	}
	void Update_Value( ) {
		if( mHeroUI.MainCard == null ) { return; }

		lbPrevCount.text		= mHeroUI.MainCard.BreakLimitCount.ToString( );
		lbNextCount.text		= ( mHeroUI.MainCard.BreakLimitCount + 1 ).ToString( );
		lbPrevBonus.text		= mHeroUI.MainCard.BreakLimitStatUp.ToString() + "%";
		// The next bonus comes from the table at the current count, not from the card.
		int statUp				= mBreakLimitInfo != null ? mBreakLimitInfo.stat_up_values[ mHeroUI.MainCard.BreakLimitCount ] : 0;
		lbNextBonus.text		= statUp.ToString() + "%";
	}

	public void Set_SubCard( UserCardInfo sub ) {
		// Full once the list holds BreakLimitCount+1 cards. At count 1 two materials fit, and a
		// third shows the notice.
		if( mSubHeroList.Count > mHeroUI.MainCard.BreakLimitCount ) {
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eMaterialFull, 2f );
			return;
		}
		int count			= mSubHeroList.Count;
		mSubHeroList.Add		( sub );
		// The count taken before Add is the slot index of the new card.
		NGUITools.SetActive		( mMaterialHeros[count].gameObject, false );
		NGUITools.SetActive		( mActiveMaterials[count].gameObject, true );
		mActiveMaterials[count].Set_Hero		( sub, false, false );
		mActiveMaterials[count].SetCallUI		= mHeroUI.gameObject;

		// 재료 영웅이 충분히 모여졌을때
		if( mIsStuffOK && mSubHeroList.Count > mHeroUI.MainCard.BreakLimitCount ) {
			btnBreakLimit.isEnabled = true;
		}
		// The card's entry in the slot list is passed false here; it gets true again when released
		// without deletion.
		mHeroUI.GetSlot.Show_Card( sub.UniqueIndex, false );
	}

	public void Release_MainCard() {
		mHeroUI.MainCard	= null;
		Set_UI();
	}
	public void Release_SubCard( UserCardInfo uci, bool isDelete ) {
		Release_SubCard( uci.UniqueIndex, isDelete );
	}
	public void Release_SubCard( long uid, bool isDelete ) {
		Release_SubCard( new long[]{ uid }, isDelete );
	}
	public void Release_SubCard( ICollection<long> uids, bool isDelete ) {
		// i only advances when nothing is removed, so RemoveAt never skips the next entry.
		for( int i = 0; i < mSubHeroList.Count; ) {
			UserCardInfo uci	= mSubHeroList[i];
			bool isContain	= uids.Contains( uci.UniqueIndex );
			if( isContain ) {
				// 카드를 삭제했으므로 진화 버튼을 비활성화
				btnBreakLimit.isEnabled = false;
				// Deleted cards are not put back in the slot list.
				if( isDelete == false ) {
					mHeroUI.GetSlot.Show_Card( uci, true );
				}
				mSubHeroList.RemoveAt( i );
			} else {
				i++;
			}
		}

		// Redraws the remaining cards from slot 0, closing any gaps; later slots go back to
		// placeholders.
		int j = 0;
		for( ; j < mSubHeroList.Count; ++j ) {
			mActiveMaterials[j].Set_Hero( mSubHeroList[ j ], false, false );
		}

		// 남아있는 합성 카드 재료 UI 비활성화
		for( ; j < MAX_BREAKLIMIT_COUNT; ++j ) {
			NGUITools.SetActive( mActiveMaterials[j].gameObject, false );
			NGUITools.SetActive( mMaterialHeros[j].gameObject, true );
		}
	}

	public void Res_Sell_Card( bool isIncludeMainCard, ICollection<long> ucis ) {
		if( isIncludeMainCard ) {
			// 재료 카드 전체 제거
			Set_UI();
		} else {
			// 재료 카드 일부 제거
			Release_SubCard( ucis, true );
		}
	}
	public void Res_Set_Representative_Card( UserCardInfo userCardInfo ) {
		// 대표카드로 설정되면 선택됐던 카드를 풀어준다.
		if( userCardInfo != null && mSubHeroList.Contains( userCardInfo ) ) {
			Release_SubCard( userCardInfo, false );
		}
	}
	public void Res_Lock( UserCardInfo userCardInfo ) {
		// 잠금이 되면 재료 리스트에서 자동으로 해지되도록.
		if( userCardInfo != null && mSubHeroList.Contains( userCardInfo ) ) {
			Release_SubCard( userCardInfo, false );
		}
		UserCardInfo mainCard = mHeroUI.MainCard;
		if( mainCard != null ) {
			// Refreshes the main card's entry in the slot list after a lock change.
			mHeroUI.GetSlot.SlotType_BreakLimit_Item( mainCard, false );
		}
	}
	public void Res_Archive( long uid ) {
		// 아카이브에 전송했을 때
		UserCardInfo sub = mSubHeroList.Find( x => x.UniqueIndex == uid );
		if( sub != null ) {
			Release_SubCard( sub, true );
		}
	}

	#region Button Action
	public void OnClick_BreakLimit() {
		if( mHeroUI.MainCard == null ) { return; }
		// Gold is checked only here, before the dialog opens.
		if( MonoSingleton<UserInfo>.Instance.Gold < mBreakLimitCost ) {
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eNotEnough_Gold, 2f );
			return;
		}

		string message = MessageManager.GetMessage( MessageID.eAsk_BreakLimit, new object[]{ mHeroUI.MainCard.GetCardInfo.GetName } );
		MonoSingleton<UIManager>.Instance.ShowDialog( message, delegate( bool ok ) {
			if( !ok ) { return; }
			// The packet is built from the main card and the materials at the moment of
			// confirmation.
			BreakLimitCardPacket cardPacket	= new BreakLimitCardPacket( mHeroUI.MainCard, mSubHeroList );
			MonoSingleton<NetworkManager>.Instance.Send( cardPacket, delegate( Packet packet ) {
				BreakLimitCardPacket cardRes	= new BreakLimitCardPacket( packet, mHeroUI.MainCard );
				// Both codes must be zero; otherwise nothing changes locally.
				if( cardRes.ErrorCode == 0 && cardRes.Status == 0 ) {
					// Receives the count and bonus before the increment, so it can show old and
					// new values; only BreakLimitCount is raised here.
					scResult.SetResult( mHeroUI.MainCard.BreakLimitCount, mHeroUI.MainCard.BreakLimitStatUp, mBreakLimitInfo );
					mHeroUI.MainCard.BreakLimitCount++;
					StartCoroutine( Wait_BreakLimit_CR() );
				}
			} );
		}, true );
	}
	/// <summary>
	/// Holds a "BreakLimit" UI lock released by End_BreakLimit_Effect. It waits one second for the
	/// effect, then removes the used materials.
	/// </summary>
	IEnumerator Wait_BreakLimit_CR() {
		mIsPlaying		= true;
		MonoSingleton<UIManager>.Instance.Lock( "BreakLimit", false, 1.0f );
		animEffect.Play	( "break_limit", 0.0f );
		MonoSingleton<SoundManager>.Instance.PlaySound( SoundID.eff_heromanage_hero_breaklimit );
		yield return new WaitForSeconds( 1.0f );
		
		// Removes the materials from user data and the slot list, but leaves mSubHeroList intact;
		// OnClick_ResultOK clears it.
		for( int i = 0; i < mSubHeroList.Count; ++i ) {
			MonoSingleton<UserInfo>.Instance.RemoveCard( mSubHeroList[i] );
			mHeroUI.GetSlot.Remove_Card( mSubHeroList[i].UniqueIndex );
		}
		mHeroUI.GetSlot.Set_HaveCount();
	}
	void End_BreakLimit_Effect() {
		MonoSingleton<UIManager>.Instance.UnLock( "BreakLimit" );
	}
	/// <summary>
	/// Returns every slot to its placeholder without changing mSubHeroList.
	/// </summary>
	void Hide_MaterailHero() {
		gridActiveSubParent.Reposition();
		for( int i = 0; i < MAX_BREAKLIMIT_COUNT; ++i ) {
			NGUITools.SetActive( mActiveMaterials[i].gameObject, false );
			NGUITools.SetActive( mMaterialHeros[i].gameObject, true );
		}
	}
	/// <summary>
	/// Redraws the main card, for example with its raised count.
	/// </summary>
	void ChangeCurrCard() {
		mainCard.SetCard( mHeroUI.MainCard.UniqueIndex, false, true );
	}
	public void OnClick_ResultOK() {
		animEffect.Play( "break_limit_finish", 0.0f );
		// After the increment, reaching the maximum ends breaking and releases the main card.
		// Otherwise the panel refreshes for the next level, which needs one more material.
		if( mHeroUI.MainCard.BreakLimitCount == MAX_BREAKLIMIT_COUNT ) {
			Release_MainCard();
		} else {
			mSubHeroList.Clear();
			// 진화버튼 비활성화
			btnBreakLimit.isEnabled = false;

			// 진화 재료 리스트 갱신
			Update_MaterailHero();

			// 진화 재료 UI 갱신
			Update_Stuff();

			// 진화 수치 Update
			Update_Value();
		}
	}
	void End_ResultEvent() {
		mIsPlaying = false;
	}
	#endregion
	#region Listener
	/// <summary>
	/// Hides the tooltip when no item info has been loaded.
	/// </summary>
	void ShowTooltip_Stuff( Transform tf ) {
		if( mStuffItemInfo == null ) {
			UITooltip.Hide();
		} else {
			UITooltip.ShowItemText( mStuffItemInfo.GetItemName, mStuffItemInfo.GetTooltip, tf );
		}
	}
	#endregion
}
