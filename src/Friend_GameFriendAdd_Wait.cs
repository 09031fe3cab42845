/*
 * One row of the waiting list. It shows a user's picture, level, name and time since last login,
 * and sends accept or reject for that user. A handled reply calls the owner's callback, which
 * removes the row.
 */
using System.Text;
using UnityEngine;
using System;

public class Friend_GameFriendAdd_Wait : MonoBehaviour 
{
	[SerializeField]
	private UITexture texImage	= null;
	
	[SerializeField]
	private UILabel lbLevel		= null;
	
	[SerializeField]
	private UILabel lbName		= null;
	
	[SerializeField]
	private UILabel lbLastLogin	= null;

	private S_FriendInfo mFriend	= null;
	
	private Action<long,Transform>	mAcceptCallback	= null;

	public void SetFriend( S_FriendInfo info, Action<long,Transform> callback )
	{
		mFriend = info;
		mAcceptCallback = callback;
		ImageManager.LoadHeroMiniImage( texImage, mFriend.iLeaderCardIndex );
		
		lbLevel.text = string.Format( MessageManager.GetMessage( MessageID.eFriend_Lv ), mFriend.iLevel );
		lbName.text = mFriend.nickName;
		
		Update_LoginTime();
	}
		
	/// <summary>
	/// Picks the largest unit of time since last login: days for a whole day or more, else hours
	/// with minutes, hours alone when minutes are zero, minutes, or the just-now text. Example: 1 h
	/// 0 m 30 s shows hours only, and 45 s shows the just-now text. A login time in the future also
	/// falls through to the just-now text.
	/// </summary>
	public void Update_LoginTime()
	{
		DateTime now = Utility.GetTime();
		TimeSpan diff = now.Subtract( mFriend.dtLastLogin );
		
		StringBuilder sb = new StringBuilder();
		if( diff.Days > 0 )
		{
			sb.AppendFormat( MessageManager.GetMessage( MessageID.eFriend_LastLogin_Day ), diff.Days );
		}
		 else if( diff.Hours > 0 )
		{
			if( diff.Minutes > 0 )
			{
				sb.AppendFormat( MessageManager.GetMessage( MessageID.eFriend_LastLogin_Hour_Min ), diff.Hours, diff.Minutes );
			}
			else
			{
				sb.AppendFormat( MessageManager.GetMessage( MessageID.eFriend_LastLogin_Hour ), diff.Hours );
			}
		}
		else if( diff.Minutes > 0 )
		{
			sb.AppendFormat( MessageManager.GetMessage( MessageID.eFriend_LastLogin_Min ), diff.Minutes );
		}
		else
		{
			sb.AppendFormat( MessageManager.GetMessage( MessageID.eFriend_JustNow_Logout ) );
		}
		
		lbLastLogin.text = sb.ToString();
	}
	
	public void Click_Visit()
	{
		MonoSingleton<OtherUserInfo>.Instance.Visit_OtherUser( mFriend.iUserIndex, mFriend.iGameDB, mFriend.nickName, mFriend.iLevel );
	}
	
	public void Click_Accept()
	{
		// Accepting is blocked when the player's list is full; rejecting has no such check.
		if( MonoSingleton<UserInfo>.Instance.FriendList.Count >= GameInfoTable.MAX_FRIEND_NUM )
		{
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eError_FullFriend_My, 2f );
			
			return;
		}
	
		SendAcceptFriend( true );
	}
	
	public void Click_Reject()
	{
		SendAcceptFriend( false );
	}
	
	private void SendAcceptFriend( bool isAccept )
	{
		AcceptFriendPacket acceptPacket = new AcceptFriendPacket( isAccept, mFriend.iUserIndex, mFriend.iGameDB );
		MonoSingleton<NetworkManager>.Instance.Send( acceptPacket
			, ( Packet packet )=>
			{
				AcceptFriendPacket recvPacket = new AcceptFriendPacket( packet, isAccept, mFriend.nickName );
				
				// Status 0 and 3 both remove the row. Status 1 sends a reject for the same user,
				// and that reply is handled here again. Other values leave the row in place.
				if( recvPacket.Status == 0 || recvPacket.Status == 3 )
				{
					if( mAcceptCallback != null )
					{
						mAcceptCallback( mFriend.iUserIndex, transform );
					}
				}
				else if( recvPacket.Status == 1 )
				{
					SendAcceptFriend( false );
				}
			} );
	}
}
