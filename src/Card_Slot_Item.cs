/*
 * Drives one hero slot: portrait, grade frame, army-branch icon, stars, a level, max or
 * break-limit indicator and an in-use or leader side label. Set_Hero fills it from a UserCardInfo
 * or from a table index and level, the latter needing SetExtraInfo before details can open;
 * Clear_UI empties it. Apply and Release forward the card by SendMessage to the GameObject given
 * through SetCallUI, and Show_Detail opens CardDetailUI.
 */
using UnityEngine;

public class Card_Slot_Item : MonoBehaviour {
	[SerializeField] private UIButton btnThis;
	[SerializeField] private UISprite spFrame;
	[SerializeField] private UISprite spBranch;							// Archer, Cannon ... etc...
	[SerializeField] private UITexture texPortrait;
	[SerializeField] private GameObject goRecommend;
	[SerializeField] private UISprite spStar;
	[SerializeField] private UISprite spLock;
	[SerializeField] private UISprite spDisable;
	[SerializeField] private UISprite spLabel;
	[SerializeField]	private GameObject goUse;
	[SerializeField] private UILabel lbBreakLimit;
	[SerializeField]	private GameObject goMax;
	[SerializeField] private UILabel lbLevel;

	/// <summary>
	/// Target of the Click_SlotItem and Release_SlotItem messages; when null, taps are not
	/// forwarded.
	/// </summary>
	private GameObject		mCallUI;
	private bool			mIsUse;

	private bool			mIsLock;
	private UserCardInfo	mUserCardInfo;
	private bool			mIsRecommend;
	private CardInfo		mCardInfo;
	private bool			mIsRepresentive;
	private int				mCardLevel = 1;
	
	public GameObject SetCallUI { set { mCallUI = value; } }
	
	public bool IsUse { 
		// Stores the flag, then redraws the side label with the current leader flag.
		set{ SetSideLabel(mIsUse = value, mIsRepresentive); }
		get { return mIsUse; }
	}
	
	public bool IsLock {
		set{ mIsLock = value; if (spLock != null) {NGUITools.SetActive(spLock.gameObject, mIsLock);} }
		get { return mIsLock; }
	}
	
	public UserCardInfo GetUserCardInfo { get{ return mUserCardInfo; }}

	public bool IsRecommend { 
		get{ return mIsRecommend; }
		set{ mIsRecommend = value; if (goRecommend != null) {NGUITools.SetActive(goRecommend , mIsRecommend);} }
	}

	/// <summary>
	/// Write-only; stores the leader flag and redraws the side label with the current in-use flag.
	/// </summary>
	public bool SetRepresentive {
		set{ SetSideLabel(mIsUse, mIsRepresentive = value); }
	}

	/// <summary>
	/// Leaves a blank, disabled slot with the birth-grade-1 frame and no branch icon; mCardInfo and
	/// mCardLevel are kept.
	/// </summary>
	public void Clear_UI() {
		mUserCardInfo = null;
		
		IsUse = false;
		IsLock = false;
		IsRecommend = false;
		mCallUI = null;
		mIsRepresentive = false;
		
		texPortrait.mainTexture = null;
		lbLevel.text = string.Empty;
		spStar.spriteName = string.Empty;
		if ( goMax != null )
			NGUITools.SetActive( goMax, false );	
		SetRepresentive = false;
		if (btnThis != null) {
			btnThis.isEnabled = false;
		}
		if (lbBreakLimit != null) {
			NGUITools.SetActive(lbBreakLimit.gameObject, false);
		}

		SetDisable(false);

		SetFrame     ( 1 );
		SetBranch    ( ArmyType.None );
	}
	
	public bool IsEqual(long uid) {
		if (mUserCardInfo == null) {
			return false;
		}
		
		return mUserCardInfo.UniqueIndex == uid;
	}
	
	public void Set_Hero(UserCardInfo info, bool use, bool isMini ) 
	{
		// Null info empties the slot; otherwise the leader label shows when UniqueIndex equals the
		// user's RepresentativeCard.
		if (info == null) 
		{
			Clear_UI();
			return;
		}
		mUserCardInfo = info;
		
		ImageManager.LoadImage( texPortrait, ImageManager.ImageType.Hero_Mini, info.GetCardInfo.image_name );
		
		IsUse = use;
		Utility.SetCardStar(spStar,info.GetCardInfo );
		
		SetRepresentive = (bool) (info.UniqueIndex == UserInfo.Instance.RepresentativeCard );
		if (btnThis != null) {
			btnThis.isEnabled = true;
		}
		SetLMB(info.Level, info.GetCardInfo.max_level, info.BreakLimitCount);
		
		// Frame
		SetFrame     ( mUserCardInfo.GetCardInfo );
		SetBranch    ( (ArmyType)mUserCardInfo.GetCardInfo.army_index );
		
		return;
	}

	/// <summary>
	/// Redraws from the stored card, e.g. after a level change; the leader label is cleared, not
	/// recomputed.
	/// </summary>
	public void Update_Status() {
		if (mUserCardInfo == null) {
			return;
		}

		Utility.SetCardStar(spStar,mUserCardInfo.GetCardInfo );
		SetRepresentive = false;
		SetLMB(mUserCardInfo.Level, mUserCardInfo.GetCardInfo.max_level, mUserCardInfo.BreakLimitCount);
		
		// Frame
		SetFrame     ( mUserCardInfo.GetCardInfo );
		SetBranch    ( (ArmyType)mUserCardInfo.GetCardInfo.army_index );
	}

	/// <summary>
	/// Fill for a card known only by index; mUserCardInfo is left as it is, and SetExtraInfo later
	/// builds it from the index and level kept here.
	/// </summary>
	public void Set_Hero(int cardIndex, int level, int breakLimit) {
		mCardInfo = CardTable.GetCardInfo(cardIndex);
		mCardLevel = level;
		
		ImageManager.LoadHeroMiniImage(texPortrait, cardIndex);
		
		Utility.SetCardStar(spStar,mCardInfo );
		
		SetLMB(level, mCardInfo.max_level, breakLimit);
		
		SetRepresentive = false;
		if (btnThis != null) {
			btnThis.isEnabled = true;
		}
		
		// Frame
		SetFrame     ( mCardInfo );
		SetBranch    ( (ArmyType)mCardInfo.army_index );
	}
	
	/// <summary>
	/// Reuses any existing UserCardInfo and overwrites it; reads mCardInfo, so the index-based
	/// Set_Hero must come first.
	/// </summary>
	public void SetExtraInfo(CardStatInfo stat, CardSkillData[] skill) {
		if (mUserCardInfo == null) {
			mUserCardInfo = new UserCardInfo();
		}
		
		mUserCardInfo.SetInfo(mCardInfo.index, mCardLevel, stat, skill);
	}

	public void Show_Detail() {
		if (mUserCardInfo == null) {
			return;
		}
		
		// During the hero-detail tutorial a long touch advances it; during any other tutorial,
		// details do not open.
		if( TutorialManager.Instance.IsPlaying( TutorialType.HeroDetail ) )
		{
			TutorialManager.Instance.NextTutorial();
		}
		
		else if( TutorialManager.Instance.IsTutorialPlaying )
			return;

		CardDetailUI cardDetail = (CardDetailUI)UIManager.Instance.OpenUI( UI_ID.CardDetailUI );
		cardDetail.SetHero(true, mUserCardInfo, transform);
	}

	public void Apply() {
		
		// In the hero-detail tutorial a tap shows the long-touch notice instead of forwarding the
		// card.
		if( TutorialManager.Instance.IsPlaying( TutorialType.HeroDetail ) )
		{
			UIManager.Instance.ShowNotice( MessageID.ePlease_Long_Touch, 2 );
			return;
		}
		
		if (mUserCardInfo == null) {
			return;
		}
		
		if (mCallUI != null) {
			mCallUI.SendMessage("Click_SlotItem", mUserCardInfo, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void Release() {
		if (mUserCardInfo == null) {
			return;
		}
		
		if (mCallUI != null) {
			mCallUI.SendMessage("Release_SlotItem", mUserCardInfo, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void SetFrame( CardInfo cl ) {
		SetFrame( cl.birth_grade );
	}

	private void SetFrame( int birth_grade ) {
		if (spFrame == null) {
			return;
		}
		
		spFrame.spriteName = CardFrameTable.Instance.GetCardFrameInfo( birth_grade ).Slot;
		if ( btnThis != null ) 
		{
			btnThis.normalSprite = spFrame.spriteName;
		}
	}
	
	private void SetBranch( CardInfo cl ) {
		SetBranch( (ArmyType)cl.army_index );
	}
	
	private void SetBranch( ArmyType at ) {
		if (spBranch == null) {
			return;
		}
		
		spBranch.spriteName = GetSmallArmyTypeName( at );

		return;	
	}
	
	private string GetSmallArmyTypeName( ArmyType type )
	{		
		// ArmyType.None or any unlisted type gives an empty sprite name.
		if( type == ArmyType.Foot )
			return "icon_card_branch1_s";
		else if( type == ArmyType.Horse )
			return "icon_card_branch2_s";
		else if( type == ArmyType.Archer )
			return "icon_card_branch3_s";
		else if( type == ArmyType.Cannon )
			return "icon_card_branch4_s";
		
		return string.Empty;
	}
	
	/// <summary>
	/// Hides all three, then shows one by priority: level 50, max 50, breakLimit 2 shows "2"; with
	/// breakLimit 0 the max marker shows; level 49 shows "49".
	/// </summary>
	void SetLMB( int level, int maxLevel, int breakLimit ) {
		SetActive(lbBreakLimit, false);
		SetActive(goMax, false);
		SetActive(lbLevel, false);
		
		if ( breakLimit > 0 ) {
			SetActive(lbBreakLimit, true);
			if (lbBreakLimit != null) {
				lbBreakLimit.text = breakLimit.ToString();
			}
		} else if ( level == maxLevel ) {
			SetActive(goMax, true);
		} else {
			SetActive(lbLevel, true);
			if (lbLevel != null) {
				lbLevel.text = level.ToString();
			}
		}
	}
	
	private void SetSideLabel(bool isUse, bool isRep) {
		SetActive(goUse, isUse);
		if (spLabel == null) {
			return;
		}
		
		// Leader takes the sprite over in-use; with neither set the label hides and keeps its last
		// sprite.
		if (isRep) {
			spLabel.spriteName = "img_card_use_leader";
		} else if (isUse) {
			spLabel.spriteName = "img_card_use";
		} 
		SetActive(spLabel, isUse || isRep);
	}

	void SetActive( Component w, bool state ) {
		if ( w == null ) return;
		NGUITools.SetActive( w.gameObject, state );
	}
	
	void SetActive( GameObject w, bool state ) {
		NGUITools.SetActive( w, state );
	}

	public void SetClickCallBack( SlotType st ) {
		if ( btnThis == null ) return;
		// Own abyss deck: tap releases, long press shows details; enemy abyss deck: both show
		// details; other types add no handlers.
		switch( st )
		{
		case SlotType.MY_DECK_ABYSS:
			EventDelegate.Add( btnThis.onClick, new EventDelegate (   Release ) );
			EventDelegate.Add( btnThis.onLongClick, new EventDelegate ( Show_Detail ) );		
			break;
		case SlotType.ENEMY_DECK_ABYSS:
			EventDelegate.Add( btnThis.onClick, new EventDelegate ( Show_Detail ) );
			EventDelegate.Add( btnThis.onLongClick, new EventDelegate ( Show_Detail ) );		
			break;
		default:
			break;
		}		
	}
	
	public void SetDisable( bool isDisable )
	{
		// Unity's object bool test skips an unassigned spDisable.
		if( spDisable )
			NGUITools.SetActive( spDisable.gameObject, isDisable );
	}
}
