/*
 * Fills one difficulty card of a dungeon selector from a DungeonInfo: frame and title sprites
 * numbered by the 1-based difficulty, a lock overlay, a background image and a reward line.
 * SetDungeon is the entry point and must run first, because it stores the difficulty and the
 * select callback that every other step reads. The lock overlay and the reward section share the
 * IsOpen test, so a locked card shows no reward. A click reports the difficulty back as a 0-based
 * index through the stored callback.
 */
using UnityEngine;
using System;



public class Dungeon_Stage : MonoBehaviour
{	// Inspector
	[SerializeField]
	private UITexture	texBG;
	[SerializeField]
	private UISprite	spFrame;
	[SerializeField]
	private UISprite	spFrameTitle;
	[SerializeField]
	private UILabel		lbTitle;
	[SerializeField]
	private GameObject	goLock;		
	[SerializeField]
	private GameObject	goDailyReward;
	[SerializeField]
	private UISprite	spRewardIcon;
	[SerializeField]
	private UISprite	spRewardIcon2;
	[SerializeField]
	private UISprite	spRewardFrame;
	[SerializeField]
	private UILabel		lbRewardCount;
	[SerializeField]
	private GameObject	goOn;

	private Action<int>	mSelectCallback;
	private bool		mIsOn;
	private int			mDiff;					// 1 ~ 4
	
	//-----------------------------------------------------------------------------------
	public bool IsOn
	{
		// Setting the flag also shows or hides the goOn highlight.
		set { 
				mIsOn = value;
				NGUITools.SetActive( goOn, value );
			}
		get	{	return mIsOn;	}
	}
	//-----------------------------------------------------------------------------------
	public int GetDiff
	{
		get	{	return mDiff;	}
	}
	//===================================================================================
	public void SetDungeon( DungeonInfo info, Action<int> callback )
	{
		if ( info == null )
			return;

		mSelectCallback	= callback;
		mDiff	= info.diff;
		
		// Every refill clears the highlight, so the owner has to switch the selected card on again
		// afterwards.
		IsOn	= false;
		SetFrame();
		SetLock();
		SetBG( info );
		SetReward( info );

		// Difficulty names are read as consecutive MessageIDs from easy, so mDiff 1 maps to easy
		// and mDiff 3 to easy + 2.
		string	titleName	= MessageManager.GetMessage((MessageID)(MessageID.easy + mDiff - 1));
		lbTitle.text	= string.Format( "{0} ({1})", info.GetDungeonName, titleName );
	}
	//-----------------------------------------------------------------------------------
	private void SetFrame()
	{
		// The 00 format pads to two digits, so mDiff 3 gives frame_week_03 and frame_weeklevel_03.
		string	frameName	= string.Format("frame_week_{0:00}", mDiff );
		spFrame.spriteName		= frameName;

		string	titleFrameName	= string.Format("frame_weeklevel_{0:00}",mDiff);
		spFrameTitle.spriteName	= titleFrameName;
	}
	//-----------------------------------------------------------------------------------
	private void SetLock()
	{
		NGUITools.SetActive( goLock, !IsOpen );
	}
	//-----------------------------------------------------------------------------------
	private bool IsOpen
	{
		// Difficulties above the table maximum count as locked; with a maximum of 3, card 4 shows
		// goLock and hides its reward.
		get	{	return (mDiff <= GameInfoTable.MAX_DIFFICULTY_DUNGEON);	}
	}
	//-----------------------------------------------------------------------------------
	private void SetBG( DungeonInfo info )
	{
		string	imgName	= GetBGName(info);
		// A null name leaves texBG showing whatever image it had before.
		if ( imgName != null )
		{
			ImageManager.LoadImage( texBG, ImageManager.ImageType.Mini_BG, imgName );
		}
	}
	//-----------------------------------------------------------------------------------
	// 현재 난이도에 따른 BG 구하기
	private string GetBGName( DungeonInfo info )
	{		
		switch( info.type )
		{
			case DungeonType.DAILY:
				return string.Format( "img_weeklist_{0:00}", mDiff );
			case DungeonType.EQUIP:
				{
					// For EQUIP, subType 1 picks the ancientlist series and any other subType the
					// createlist series, both numbered by difficulty.
					string	equipType	= (info.subType == 1 ? "img_ancientlist_{0:00}" : "img_createlist_{0:00}" );
					return string.Format( equipType, mDiff );
				}
			case DungeonType.STONE:
				// STONE uses fixed images per DifficultyType; a value outside the four cases
				// breaks out and returns null, as do dungeon types not handled here.
				DifficultyType	type	= (DifficultyType)mDiff;
				switch( type )
				{
					case DifficultyType.eEasy:		return "img_forest_01";
					case DifficultyType.eNormal:	return "img_forest_02";
					case DifficultyType.eHard:		return "img_ancientlist_02";
					case DifficultyType.eHell:
						return "img_ancientlist_04";
				}
				break;
		}
		return null;
	}
	//-----------------------------------------------------------------------------------
	// 보상 세팅
	private void SetReward( DungeonInfo info )
	{
		bool	isOpen	= IsOpen;
		NGUITools.SetActive( goDailyReward, isOpen );
		if ( isOpen == false )
			return;

		switch( info.type )
		{
			// DAILY has no body of its own, so it shares the STONE branch: the count reads as one
			// number when min equals max, otherwise as a range.
			case DungeonType.DAILY:

			case DungeonType.STONE:
				spRewardIcon.atlas	= BattleiconAtlas;
				ItemInfo	item	= ItemTable.GetItemInfo( info.reward_item_index );
				spRewardIcon.spriteName	= item.icon_name;
				if ( info.reward_count_min == info.reward_count_max )
					lbRewardCount.text	= MessageManager.GetMessage( MessageID.eNormal_Get_Daily_Reward2, info.reward_count_min );
				else
					lbRewardCount.text	= MessageManager.GetMessage( MessageID.eNormal_Get_Daily_Reward3, info.reward_count_min, info.reward_count_max );

				break;
			case DungeonType.EQUIP:
				spRewardIcon.atlas		= StoreAtlas;
				spRewardIcon.spriteName	= "icon_shop_star";
				// An EQUIP info must be an EquipDungeonInfo for its star and grade fields, or this
				// cast throws InvalidCastException.
				EquipDungeonInfo	equipInfo	= (EquipDungeonInfo)info;
				lbRewardCount.text	= MessageManager.GetMessage( MessageID.eNormal_Get_Equip_Reward, equipInfo.reward_item_star_min, equipInfo.reward_item_star_max, 
																	MessageManager.GetMessage( equipInfo.reward_item_grade_min ),
																	MessageManager.GetMessage( equipInfo.reward_item_grade_max )
																	);
				break;
		}
		
		spRewardIcon2.atlas			= spRewardIcon.atlas;
		spRewardIcon2.spriteName	= spRewardIcon.spriteName;

		// Only EQUIP cards flip for right-to-left languages: the second icon, copied from the
		// first just above, is shown instead, and the count label moves from x 11 to x -11.
		bool	isRTL	= (LanguageInfo.IsRTLLanguage( OptionConfig.Language ) && info.type == DungeonType.EQUIP);
		NGUITools.SetActive( spRewardIcon.gameObject, !isRTL );
		NGUITools.SetActive( spRewardIcon2.gameObject, isRTL );
		lbRewardCount.transform.localPosition	= isRTL ? new Vector3(-11, 3) : new Vector3(11, 3);
		
		string	frameName	= string.Format( "frame_weektext_{0:00}", mDiff );
		spRewardFrame.spriteName	= frameName;
	}
	//===================================================================================
	public void OnClick_Select()
	{
		if ( mSelectCallback != null )
		{
			// mDiff runs 1 to 4, so the callback receives 0 to 3; difficulty 1 reports 0.
			mSelectCallback( mDiff-1 );
		}
	}
	//===================================================================================
	private static	UIAtlas		mBattleiconAtlas	= null;
	/// <summary>
	/// Static, so every card shares one atlas reference fetched on first use; while GetAtlas
	/// returns null, each access asks again.
	/// </summary>
	private	static	UIAtlas	BattleiconAtlas
	{
		get
		{
			if ( mBattleiconAtlas == null )
			{
				mBattleiconAtlas	= MonoSingleton<ResourceManager>.Instance.GetAtlas( "battleicon_atlas" );			
			}
			return mBattleiconAtlas;
		}
	}
	//-----------------------------------------------------------------------------------
	private static	UIAtlas			mStoreAtlas	= null;
	/// <summary>
	/// Same shared lazy caching, for the store atlas used by EQUIP rewards.
	/// </summary>
	private	static	UIAtlas	StoreAtlas
	{
		get
		{
			if ( mStoreAtlas == null )
			{
				mStoreAtlas	= MonoSingleton<ResourceManager>.Instance.GetAtlas( "store_atlas" );			
			}
			return mStoreAtlas;
		}
	}

}
