/*
 * Shows the player's friend list in a recycled scroll view, ordered by a dropdown key and a
 * direction toggle, with a delete mode and like-point sending. Update_UI is the entry point: it
 * runs the one-time setup, leaves delete mode, and fetches the list on the first call only, while
 * later calls refresh from UserInfo.FriendList. FriendSortList is a lazily rebuilt and re-sorted
 * cache of friend uids that the recycler reads through OnGetMaxCount and UpdateItem, and
 * IsAscending reverses that cache in place. Rows are Friend_GameFriend_Item components whose
 * callbacks report removals back here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Friend_GameFriend : MonoBehaviour
{
	[SerializeField]
	private UIRecycle reFriend		 = null;
	
	[SerializeField]
	private UILabel lbFriendNum			= null;
	
	[SerializeField]
	private UILabel lbDeleteFriend		= null;
	
	[SerializeField]
	private GameObject goNewTab = null;

	[SerializeField]
	private GameObject goNewSendButton = null;
	
	[SerializeField]
	private UIDropDown ddSort = null;
	
	[SerializeField]
	private GameObject goUpBtn = null;
	
	[SerializeField]
	private GameObject goDownBtn = null;
	
	private bool mIsCreate		= false;
	
	private bool mDeleteMode	= false;
	
	/// <summary>
	/// Set as soon as the first request is sent, not when its reply arrives, so later SendPacket
	/// calls never request again and only refresh from FriendList, whether or not that reply
	/// succeeded.
	/// </summary>
	private bool mIsRecvFriendList = false;
	
	private Friend_GameFriend_Item[] mFriendUI	= null;
	
	private List<long> mFriendSortList	= null;
	
	private List<long> FriendSortList
	{
		get
		{
			// Rebuilt when missing or shorter than FriendList; resetting SortedType to None forces
			// the new list to be sorted below.
			if( mFriendSortList == null || mFriendSortList.Count < MonoSingleton<UserInfo>.Instance.FriendList.Count )
			{
				mFriendSortList = new List<long>( MonoSingleton<UserInfo>.Instance.FriendList.Keys );
				SortedType = SortType.None;
			}
			
			// Sorts only when the dropdown key differs from the key last applied, so repeated
			// reads by the recycler stay cheap.
			SortType sortType = (SortType)ddSort.Curr;
			if( SortedType != sortType )
			{
				mFriendSortList.Sort( GetComp( sortType ) );
				SortedType = sortType;
			}

			return mFriendSortList;
		}
	}
	
	/// <summary>
	/// The key mFriendSortList is currently ordered by; None means unsorted.
	/// </summary>
	private SortType SortedType = SortType.None;
	
	private enum SortType
	{
		None		= 0,
		Level		= 1,
		LastLogin	= 2,
		FriendShip	= 3,
	}
	
	/// <summary>
	/// False by default, so GetComp flips its sign and, for example, higher levels come first.
	/// </summary>
	private bool mIsAscending = false;
	
	private bool IsAscending
	{
		get
		{
			return this.mIsAscending;
		}
		set 
		{
			// Reversing equals re-sorting with the opposite sign because GetComp ends every tie on
			// the uid, giving a strict order. This is needed because SortedType records no
			// direction, so FriendSortList would not re-sort on a direction change.
			if( mIsAscending != value )
			{
				mIsAscending = value;
				if( mFriendSortList != null )
					mFriendSortList.Reverse();
			}
		}
	}
	
	private void Init_UI()
	{
		if( mIsCreate )
			return;
		
		mIsCreate = true;
		
		reFriend.Create( new UIRecycle.OnUpdateItem( UpdateItem ) );
		// Each count query reads FriendSortList, so it may rebuild or re-sort the cache.
		reFriend.OnGetMaxCount = () =>
		{
			return FriendSortList.Count;
		};
		
		// Includes inactive rows; UpdateItem indexes it by wrapIndex, and delete mode and
		// like-point updates walk all of it.
		mFriendUI = reFriend.GetComponentsInChildren<Friend_GameFriend_Item>( true );

		
		// The new key is not applied here: the next FriendSortList read sees ddSort.Curr differ
		// from SortedType and re-sorts.
		ddSort.OnChange = ( Enum e ) =>
		{
			Update_SortUI();
		};
		
		// None is not offered, so the dropdown holds one of the three real keys, with Level as the
		// default.
		ddSort.Init( new Dictionary<Enum, string>(){ 
				{ SortType.Level, MessageManager.GetMessage( MessageID.eFriend_SortType_Level ) },
				{ SortType.LastLogin, MessageManager.GetMessage( MessageID.eFriend_SortType_LastLogin ) },
				{ SortType.FriendShip, MessageManager.GetMessage( MessageID.eFriend_SortType_FriendShip ) }
			}
			, SortType.Level );
	}
	
	public void Update_UI()
	{
		// Must run first because Update_DeleteMode walks mFriendUI.
		Init_UI();
		Update_DeleteMode( false );
		SendPacket();
	}
	
	private void Update_DeleteMode( bool mode )
	{
		mDeleteMode = mode;
		
		lbDeleteFriend.text = mDeleteMode ? MessageManager.GetMessage( MessageID.eCancel ) : MessageManager.GetMessage( MessageID.eFriend_Delete_Friend );
		
		for( int i = 0; i < mFriendUI.Length; ++i )
			mFriendUI[i].Set_DeleteMode( mDeleteMode );
	}
	
	private void SendPacket()
	{
		if( mIsRecvFriendList )
		{
			Update_List();
			return;
		}
		
		GetFriendListPacket reqPacket = new GetFriendListPacket( 0 );
		MonoSingleton<NetworkManager>.Instance.Send( reqPacket
			, ( Packet packet )=>
			{
				GetFriendListPacket recvPacket = new GetFriendListPacket( packet, 0, false );
				// On success the count label and rows are refreshed, then the new-mark state.
				if( recvPacket.ErrorCode == 0 )
				{
					Update_List();
					
					UpdateNewMark();
				}
			}
		);
		
		mIsRecvFriendList = true;
	}
	
	private void Update_List()
	{
		lbFriendNum.text = MessageManager.GetMessage( MessageID.eFriend_Friend_Num, 
			MonoSingleton<UserInfo>.Instance.FriendList.Count, GameInfoTable.MAX_FRIEND_NUM );
		reFriend.ResetPosition();
	}
	
	private void UpdateItem( GameObject go, int wrapIndex, int realIndex )
	{
		long uid;
		// Keys whose friend was removed from FriendList are dropped here, and the next key slides
		// into realIndex; if none remain past it, the recycler hides the slot.
		while( true )
		{
			uid = FriendSortList[realIndex];
			if( MonoSingleton<UserInfo>.Instance.FriendList.ContainsKey( uid ) == false )
			{
				FriendSortList.RemoveAt(realIndex);
				
				if( realIndex < this.FriendSortList.Count )
					continue;
				else
					return;
			}
			break;
		}
		
		S_FriendInfo info = MonoSingleton<UserInfo>.Instance.FriendList[uid];
		mFriendUI[wrapIndex].SetFriend( info, mDeleteMode, Callback_DeleteFriend );
	}
	
	public void UpdateNewMark()
	{
		// One flag drives both the tab mark and the send-all button.
		bool isNew = MonoSingleton<UserInfo>.Instance.IsSendableFP;
		NGUITools.SetActive( goNewTab, isNew );
		NGUITools.SetActive( goNewSendButton, isNew );
	}
	
	/// <summary>
	/// Forces the send button visible, then refreshes only the visible row bound to uid; Equals
	/// here is the item's long overload, not object equality.
	/// </summary>
	public void UpdateLikePointTime( long uid )
	{
		NGUITools.SetActive( goNewSendButton, true );
		
		for( int i=0; i<mFriendUI.Length; ++i )
		{
			if( mFriendUI[i].Equals( uid ) == true )
			{
				mFriendUI[i].Update_LikePoint();
			}
		}
	}
	
	/// <summary>
	/// Called by a row after a kick or when a like-point send finds the user gone. The count label
	/// reads FriendList as it stands at that moment.
	/// </summary>
	private void Callback_DeleteFriend( Transform tf )
	{
		lbFriendNum.text = MessageManager.GetMessage( MessageID.eFriend_Friend_Num, 
			MonoSingleton<UserInfo>.Instance.FriendList.Count, GameInfoTable.MAX_FRIEND_NUM );
		
		reFriend.DeleteItem( tf );
		UpdateNewMark();
	}
	
	public void Click_DeleteMode()
	{
		Update_DeleteMode( !mDeleteMode );
	}
	
	public void Click_Send_FP_All()
	{
		List<S_FriendInfo> send_able_frend_list = new List<S_FriendInfo >();
		// Friends with a running FRIEND_LIKE_POINT timer are skipped. The rest form a snapshot
		// that both dialogs and the packet use unchanged.
		foreach( S_FriendInfo info in MonoSingleton<UserInfo>.Instance.FriendList.Values )
		{
			if( MonoSingleton<TimeManager>.Instance.IsTimerExist( TimerType.FRIEND_LIKE_POINT , info.iUserIndex ) == true )
				continue;
			
			send_able_frend_list.Add( info );
		}
		
		int send_able_count = send_able_frend_list.Count;
		if( send_able_count <= 0 )
		{
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eEmpty_Send_FP_Friend, 2f );
			return;
		}
		else
		{
			MonoSingleton<UIManager>.Instance.ShowDialog( MessageID.eAsk_AllSend_FP, ( isOK_AllSend_FP )=>
			{
				if( isOK_AllSend_FP == false )
					return;
				
				// Projected FP after all sends. For example, FP 90, 3 friends and a gain of 10
				// each give 120, which triggers the extra warning if MAX_FP is 100. Accepting that
				// warning still sends to the whole list.
				int calc_use_fp = MonoSingleton<UserInfo>.Instance.FP + ( send_able_count * GameInfoTable.SEND_FP_GET_POINT );
				if( calc_use_fp > GameInfoTable.MAX_FP )
				{
					MonoSingleton<UIManager>.Instance.ShowDialog( MessageID.eMailBox_Warning_FP_MAX, ( isOK_FP_MAX )=>
						{
							if( isOK_FP_MAX == true )
							{
								SendFPAll_Packet( send_able_frend_list );
							}
						}, true
					);
					return;
				}
				else
				{
					SendFPAll_Packet( send_able_frend_list );
				}
			}, true );
		}
	}

	private void SendFPAll_Packet( List<S_FriendInfo> send_able_frend_list )
	{
		LikeAllFriendPacket reqPacket = new LikeAllFriendPacket( send_able_frend_list );
		MonoSingleton<NetworkManager>.Instance.Send( reqPacket
			, ( Packet packet)=>
			{
				LikeAllFriendPacket recvPacket = new LikeAllFriendPacket( packet, send_able_frend_list );
				if( recvPacket.ErrorCode == 0 )
				{
					// Reports the snapshot's size, not a count returned by the server.
					string result = MessageManager.GetMessage( MessageID.eResult_Send_FP_All, send_able_frend_list.Count );
					MonoSingleton<UIManager>.Instance.ShowNotice( result, 2f );

				 	Update_List();
					UpdateNewMark();
				}
			}
		);
	}
	
	public void Click_Reverce()
	{		
		// Setting the property reverses the cached list at once; Update_SortUI then swaps the
		// arrow buttons and redraws.
		IsAscending = !IsAscending;
		Update_SortUI();
	}
	
	private void Update_SortUI()
	{
		NGUITools.SetActive( goUpBtn, IsAscending );
		NGUITools.SetActive( goDownBtn, !IsAscending );
		reFriend.UpdatePosition();
	}
	
	/// <summary>
	/// Builds a uid comparator: the chosen key decides first, then level, friendship, last login
	/// and finally the uid, and the result is negated unless ascending. Uids missing from
	/// FriendList are ordered by uid alone. Example with Level: two friends at level 30 with
	/// friendship 5 and 8 tie on level, Comp_FriendShip returns -1, and in the default descending
	/// mode the friend with 8 sorts first.
	/// </summary>
	private Comparison<long> GetComp( SortType st )
	{
		// Captures this dictionary instance, so the comparator reads its entries at the time Sort
		// runs.
		Dictionary<long, S_FriendInfo> fl = MonoSingleton<UserInfo>.Instance.FriendList;
		
		Comparison<S_FriendInfo> ficomp;
		
		switch( st )
		{
		case SortType.Level:
			ficomp = Comp_Level;
			break;
		case SortType.LastLogin:
			ficomp = Comp_LastLogin;
			break;
		case SortType.FriendShip:
			ficomp = Comp_FriendShip;
			break;
		default:
			// Keeps None neutral so the tie-break chain alone orders the list.
			ficomp = ( S_FriendInfo x, S_FriendInfo y ) => {
				return 0;
			};
			break;
		}
		
		return ( long x, long y ) =>
		{
			int ret;
			if( !fl.ContainsKey( x ) || !fl.ContainsKey( y ) )
			{
				ret = x.CompareTo( y );
			}
			else if( (ret = ficomp( fl[x], fl[y] )) == 0 )
			{
				if( (ret = Comp_Level( fl[x], fl[y] )) == 0 )
				{
					if( (ret = Comp_FriendShip( fl[x], fl[y] )) == 0 )
					{
						if( (ret = Comp_LastLogin( fl[x], fl[y] )) == 0 )
						{
							ret = x.CompareTo( y );
						}
					}
				}
			}
			// IsAscending is read at compare time, so every sort follows the current toggle.
			return (IsAscending ? ret : -ret);
		};
	}
	
	private int Comp_Level( S_FriendInfo x, S_FriendInfo y )
	{
		return x.iLevel.CompareTo( y.iLevel );
	}
	
	/// <summary>
	/// Negated so a more recent login compares as smaller: ascending mode puts the latest login
	/// first, and the default descending mode puts the oldest first.
	/// </summary>
	private int Comp_LastLogin( S_FriendInfo x, S_FriendInfo y )
	{
		return -x.dtLastLogin.CompareTo( y.dtLastLogin );
	}
	
	private int Comp_FriendShip( S_FriendInfo x, S_FriendInfo y )
	{
		return x.iFriendly.CompareTo( y.iFriendly );
	}
}
