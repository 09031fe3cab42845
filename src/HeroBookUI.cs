/*
 * Hero book screen that lists card originals for two regions and shows the cards and set effects
 * of the selected original. Create builds the East and West lists once. A tab swaps mCurrList and
 * resizes the recycled title list, then selects the first title. Selecting a title rebuilds the
 * pooled card units and effect labels from the tables. Clicking a card marks it selected, opens
 * the detail UI and closes this screen. mSelectedBook must be set before Update_CardList or
 * Update_SetEffect runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using String = System.String;

public class HeroBookUI : UIBase
{
	[SerializeField] GameObject		goTabRoot		= null;
	[SerializeField] UIRecycle		recycleBookRoot	= null;

	[SerializeField] UILabel[]		lbSetEffect		= null;
	[SerializeField] UIGrid			unitRoot		= null;
	[SerializeField] GameObject		bookUnit_pf		= null;

	UITab[]							mTab			= null;
	BookTitle[]						mBookTitleUIList= null;

	List< HeroBookUnit >			mUnitUIList     = new List< HeroBookUnit >();
	/// <summary>
	/// Indexed by tab number: slot 0 is East and slot 1 is West, so a tab index outside 0..1 would
	/// go out of range in CallBack_Tab.
	/// </summary>
	List< CardOriginalInfo >[]		mOriginalList	= new List< CardOriginalInfo >[2];
	List< CardOriginalInfo >		mCurrList		= null;

    BookTitle                       mSelectedBook   = null;
    HeroBookUnit                    mSelectedBookUnit   = null;


	List< CardOriginalInfo >		EastList
	{
		get { return mOriginalList[0];}
		set { mOriginalList[0] = value;}
	}

	List< CardOriginalInfo >		WestList
	{
		get { return mOriginalList[1];}
		set { mOriginalList[1] = value;}
	}

	public override void Create()
	{
		base.Create();

		recycleBookRoot.Create( Update_Title );
		mBookTitleUIList = recycleBookRoot.GetComponentsInChildren< BookTitle >(true);

		// Tab buttons are collected in hierarchy order, and each one's position in this array is
		// the index passed to SetTab.
		mTab = goTabRoot.GetComponentsInChildren< UITab >(true);
        
		EastList = GetOriginalList( RegionType.EAST );
		WestList = GetOriginalList( RegionType.WEST );
	}
	public void SetUI(GetCardCollectionPacket recvData )
	{
		// recvData is not read here; opening always starts on the East tab.
		CallBack_Tab( 0 );
	}

	void CallBack_Tab( int tab )
	{
		for( int i = 0, count = mTab.Length; i < count; ++i )
		{
			mTab[i].SetTab( i, tab, CallBack_Tab );
		}

		// Pointing mCurrList at the tab's list before resizing the recycle matters, because
		// Update_Title reads mCurrList while the rows refresh.
		mCurrList = mOriginalList[ tab ];
		recycleBookRoot.SetMaxCount = mCurrList.Count;
		recycleBookRoot.ResetPosition();

		// Clearing the selection first keeps ClickBookTitle from returning early when the same
		// pooled title object is picked again after a tab switch.
		mSelectedBook = null;
		// Selects the pooled title at wrap slot 0, which shows the list's first entry after
		// ResetPosition; this needs at least one BookTitle under the recycle root.
		ClickBookTitle( mBookTitleUIList[0] );
	}

    public override void Open()
    {
        base.Open();

		var ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.QuickMenuUI, UI_ID.HeroBookUI ) as QuickMenuUI;
		ui.Init_UI( true, true );

		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.TopUI, false );
		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.SimpleChatUI, false );
    }

	//----------------------------------------------------------------------------
	//	원본 타이틀 Recycle
	//----------------------------------------------------------------------------
	void Update_Title( GameObject go, int wrapIndex, int realIndex )
	{
		// wrapIndex picks the pooled title UI and realIndex picks the data entry; when realIndex
		// runs past the list, the pooled title is left unchanged.
		if (mCurrList.Count > realIndex)
		{
			CardOriginalInfo cInfo = mCurrList[realIndex];
			mBookTitleUIList[wrapIndex].SetInfo(cInfo.GetOriginalName, cInfo.index,
				ClickBookTitle);
		}
	}

	List< CardOriginalInfo > GetOriginalList( RegionType region )
	{
		// Copies the region table's values into a new list, so removing entries does not touch the
		// table. The order follows the dictionary's enumeration.
		List< CardOriginalInfo > origList = new List< CardOriginalInfo >( CardOriginalTable.GetDictionary( region ).Values );
		// Entries whose use flag is false are left out of the book.
		origList.RemoveAll( delegate( CardOriginalInfo item ) {
                                                        return item.use == false;
															} );

		return origList;
	}

	//----------------------------------------------------------------------------
	//	카드 그룹 UI 갱신
	//	- 도감 카드 리스트 갱신
	//----------------------------------------------------------------------------
	void Update_CardList()
	{
        // The previous card highlight is cleared, because the pooled unit it points at is about to
        // show another card.
        if( mSelectedBookUnit != null ){
            mSelectedBookUnit.Select( false );
            mSelectedBookUnit = null;
        }

        int bookIndex = mSelectedBook.BookIndex;
        Dictionary<int, CardInfo> cSet = CardTable.GetOriginalSet( bookIndex );
        Dictionary<int, CardInfo>.ValueCollection.Enumerator cIt = cSet.Values.GetEnumerator();

		int i = 0;
        while( cIt.MoveNext() ){
			CardInfo cInfo = cIt.Current;

			HeroBookUnit ui = null;
			// Units are pooled: existing ones are reused by position and new ones are instantiated
			// only when the set is larger than the pool.
			if( i >= mUnitUIList.Count ){
				GameObject go = UIInvert.AddChild( unitRoot.gameObject, bookUnit_pf );
				ui = go.GetComponent< HeroBookUnit >();
				if( ui != null ){
					mUnitUIList.Add( ui );
				}
			}
			else {
				ui = mUnitUIList[i];
			}

			NGUITools.SetActive( ui.gameObject, true );
			ui.SetInfo( cInfo, ClickBookUnit );
			++i;
		}

		// Units beyond this set's size are hidden. For example, with 7 pooled units and a 4-card
		// set, 4 are reused and 3 are hidden.
		for( ; i < mUnitUIList.Count; ++i ){
			NGUITools.SetActive( mUnitUIList[i].gameObject, false );
		}
		
		unitRoot.Reposition();
	}

	//----------------------------------------------------------------------------
	//	원본 타이틀 선택
	//----------------------------------------------------------------------------
	public void ClickBookTitle( BookTitle select )
	{
		// Clicking the already selected title does nothing, so the card list is not rebuilt.
		if( mSelectedBook == select ){ return; }

        if( mSelectedBook != null ){
		    mSelectedBook.Select = false;
        }
		mSelectedBook = select;
		mSelectedBook.Select = true;

        Update_CardList();
		Update_SetEffect();
	}

	//----------------------------------------------------------------------------
	//	원본 타이튿의 도감 효과 갱신
	//----------------------------------------------------------------------------
	void Update_SetEffect()
	{
		// All labels are hidden first, so labels left over from a previous original stay hidden
		// when the new one has fewer effects or none.
		for( int i = 0, count = lbSetEffect.Length; i < count; ++i ){
			 NGUITools.SetActive( lbSetEffect[i].gameObject, false );
		}

		List< CardOriginalEffectInfo > oeList = CardOriginalEffectTable.GetOriginalEffectList( mSelectedBook.BookIndex );

		if( oeList == null ){ return; }

		// Fills at most as many effects as there are labels; with 3 labels and 5 effects, only the
		// first 3 are shown.
		for( int index = 0; index < lbSetEffect.Length && index < oeList.Count; ++index ){
			UILabel lbEffect = lbSetEffect[index];
			CardOriginalEffectInfo oeInfo = oeList[index];

			SkillSubInfo skillSubInfo = SkillSubTable.GetSkillSubInfo( oeInfo.effect_type );
			// An effect with no skill entry keeps its label hidden, and the next effect still uses
			// the next label index.
			if( skillSubInfo == null ){ continue; }

			NGUITools.SetActive( lbSetEffect[index].gameObject, true );

			string conditionMsg = string.Format( MessageManager.GetMessage(MessageID.eOriginal_Condition), oeInfo.condition );
			string skillTitle = MessageManager.GetMessage( skillSubInfo.name_id );
			string skillMsg = string.Format( MessageManager.GetMessage(MessageID.eOriginal_Value), skillTitle, oeInfo.effect_value );
            // Produces the text "condition : skill value" from the two formatted table messages.
            lbEffect.text = string.Format("{0} : {1}", conditionMsg, skillMsg);
		}
	}


	public void ClickBookUnit( HeroBookUnit bookUnit )
	{
		// Only one card unit is highlighted at a time.
		if( mSelectedBookUnit != null )
		{
			mSelectedBookUnit.Select( false );
		}
		mSelectedBookUnit = bookUnit;
		mSelectedBookUnit.Select( true );

		// 상세보기
		HeroBookDetailUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.HeroBookDetailUI, UI_ID.HeroBookUI ) as HeroBookDetailUI;
		if (ui != null)
		{
			ui.SetUnit(bookUnit.GetCardInfo);
		}

		// Both this screen and the quick menu opened in Open are closed so that the detail view
		// replaces them.
		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.QuickMenuUI, false );
		MonoSingleton<UIManager>.Instance.CloseUI( UI_ID.HeroBookUI, false );
	}
}
