/*
 * Fills two recycled lists on the add-friend screen: waiting users, whom the rows accept or
 * reject, and recommended users, whom the rows ask. Update_UI sets up the recyclers once and
 * fetches both lists on the first call only; later calls reset positions and refresh the waiting
 * rows' login times. Row callbacks remove the handled user from the backing list, shrink the
 * recycler count and delete the row. Click_Search either reloads recommendations or replaces them
 * with one searched user.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Friend_GameFriendAdd : MonoBehaviour
{
	[SerializeField]
	private UIRecycle reWait	  = null;
	
	[SerializeField]
	private UIRecycle reRecommend = null;
	
	[SerializeField]
	private UIInput inputSearch = null;

	[SerializeField]
	private GameObject goNewMark = null;
	
	private bool mIsCreate		= false;
	
	/// <summary>
	/// Set as soon as both requests are sent, so SendPacket never requests a failed reply again.
	/// </summary>
	private bool mIsRecvPacket	= false;
	
	private List<S_FriendInfo>	mWaitFriendList		= null;
	private List<S_SearchFriendInfo>	mRecommendFriendList	= null;
	
	private Friend_GameFriendAdd_Wait[]			mWaitUI			= null;
	private Friend_GameFriendAdd_Recommend[]	mRecommendUI	= null;

	private void Init_UI()
	{
		if( mIsCreate == true )
			return;
		
		mIsCreate = true;
		
		reWait.Create( Update_WaitItem );
		reRecommend.Create( Update_RecommendItem );
		
		mWaitUI = reWait.GetComponentsInChildren<Friend_GameFriendAdd_Wait>( true );
		mRecommendUI = reRecommend.GetComponentsInChildren<Friend_GameFriendAdd_Recommend>( true );
	}
	
	public void Update_UI()
	{
		Init_UI();
		SendPacket();
	}
	
	private void SendPacket()
	{
		if( mIsRecvPacket == true )
		{
			reWait.ResetPosition();
			reRecommend.ResetPosition();
			
			// The list stays null until the waiting reply arrives, and only as many rows as both
			// the UI and the list hold are refreshed.
			for( int i = 0; mWaitFriendList != null && i < mWaitUI.Length && i < mWaitFriendList.Count; ++i )
			{
				mWaitUI[i].Update_LoginTime();
			}
			return;
		}
		
		GetFriendListPacket waitPacket = new GetFriendListPacket( 2 );
		MonoSingleton<NetworkManager>.Instance.Send( waitPacket
			, ( Packet packet )=>
			{
				GetFriendListPacket recvPacket = new GetFriendListPacket( packet, 2, false );
				if( recvPacket.ErrorCode == 0 )
				{
					Update_WaitUI( recvPacket.FriendList );
				}
			}
		);
		
		GetRecommendPacket recommendPacket = new GetRecommendPacket();
		MonoSingleton<NetworkManager>.Instance.Send( recommendPacket
			, ( Packet packet )=>
			{
				GetRecommendPacket recvPacket = new GetRecommendPacket( packet );
				if( recvPacket.ErrorCode == 0 )
				{
					Update_RecommedUI( recvPacket.FriendList );
				}
			}
		);
		
		mIsRecvPacket = true;
	}
	
	private void Update_WaitUI( List<S_FriendInfo> list )
	{
		mWaitFriendList = list;
		reWait.SetMaxCount = mWaitFriendList.Count;
		reWait.ResetPosition();
		// The new mark shows whenever the waiting list has any entry.
		NGUITools.SetActive( goNewMark, list.Count > 0 );
	}
	
	private void Update_RecommedUI( List<S_SearchFriendInfo> list )
	{
		mRecommendFriendList = list;
		// Comparing y to x gives descending level, highest first.
		mRecommendFriendList.Sort( ( S_SearchFriendInfo x, S_SearchFriendInfo y ) =>
		{
			return y.iLevel.CompareTo( x.iLevel );
		} );
		reRecommend.SetMaxCount = mRecommendFriendList.Count;
		reRecommend.ResetPosition();
	}
	
	private void Update_WaitItem( GameObject go, int wrapIndex, int realIndex )
	{
		// Slots past the end of the list are left untouched.
		if( realIndex >= mWaitFriendList.Count )
			return;
		
		S_FriendInfo info = mWaitFriendList[realIndex];
		mWaitUI[wrapIndex].SetFriend( info, Callback_AcceptFriend );
	}
	
	/// <summary>
	/// Runs after both accept and reject replies. The count shrinks before the row is deleted, and
	/// an emptied list also clears the user's new-friend flag.
	/// </summary>
	private void Callback_AcceptFriend( long fuid, Transform tf )
	{
		mWaitFriendList.RemoveAll( ( S_FriendInfo x ) =>
		{
			return x.iUserIndex == fuid;
		} );
		
		reWait.SetMaxCount = mWaitFriendList.Count;

		reWait.DeleteItem( tf );

		if( mWaitFriendList.Count == 0 )
		{
			MonoSingleton<UserInfo>.Instance.NewInfo.IsFriend = false;
			NGUITools.SetActive( goNewMark, false );
		}
	}
	
	private void Update_RecommendItem( GameObject go, int wrapIndex, int realIndex )
	{
		if( realIndex >= mRecommendFriendList.Count )
			return;
		
		S_SearchFriendInfo info = mRecommendFriendList[realIndex];
		mRecommendUI[wrapIndex].SetFriend( info, Callback_AskFriend );
	}
	
	private void Callback_AskFriend( long fuid, Transform tf )
	{
		mRecommendFriendList.RemoveAll( ( S_SearchFriendInfo x ) =>
		{
			return x.iUserIndex == fuid;
		} );
		
		reRecommend.SetMaxCount = mRecommendFriendList.Count;
		reRecommend.DeleteItem( tf );
	}
	
	public void Click_Search()
	{
		// An empty box reloads recommendations, replacing any earlier search result.
		if( string.IsNullOrEmpty( inputSearch.value ) == true )
		{
			GetRecommendPacket recommendPacket = new GetRecommendPacket();
			MonoSingleton<NetworkManager>.Instance.Send( recommendPacket
				, ( Packet packet )=>
				{
					GetRecommendPacket recvPacket = new GetRecommendPacket( packet );
					if( recvPacket.ErrorCode == 0 )
					{
						Update_RecommedUI( recvPacket.FriendList );
					}
				}
			);
			return;
		}
		
		// Searching for one's own nickname, ignoring case, does nothing.
		if( inputSearch.value.Equals( MonoSingleton<UserInfo>.Instance.NickName, StringComparison.OrdinalIgnoreCase ) == true )
			return;
		
		UserSearchPacket packet2 = new UserSearchPacket( inputSearch.value );
		MonoSingleton<NetworkManager>.Instance.Send( packet2
			, ( Packet packet )=>
			{
				UserSearchPacket recvPacket = new UserSearchPacket( packet );
				// Only Status 0 shows a result, as a one-entry list; any other reply leaves the
				// list unchanged.
				if( recvPacket.ErrorCode == 0 && recvPacket.Status == 0 )
				{
					mRecommendFriendList = new List<S_SearchFriendInfo>();
					mRecommendFriendList.Add( recvPacket.SearchUser );
					reRecommend.SetMaxCount = 1;
					reRecommend.ResetPosition();
				}
			}
		);
	}
}
