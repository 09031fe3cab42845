/*
 * One row of the friend list. It shows the friend's picture, level, name, and friendship points
 * with time since last login, plus either a send-like-point button or a countdown driven by
 * TimeManager. Friend_GameFriend binds rows through SetFriend and toggles delete mode. Removal is
 * reported back through the delete callback after a kick or a missing-user reply. The recycler
 * reuses rows, so each rebind first detaches the previous friend's timer callback.
 */
using System;
using System.Text;
using UnityEngine;


public class Friend_GameFriend_Item : MonoBehaviour 
{
	[SerializeField]
	private UITexture texImage	= null;
	
	[SerializeField]
	private UILabel lbLevel		= null;
	
	[SerializeField]
	private UILabel lbName		= null;
	
	[SerializeField]
	private UILabel lbDesc		= null;
	
	[SerializeField]
	private UILabel lbFPTime	= null;
	
	[SerializeField]
	private GameObject goSendFP		= null;
	
	[SerializeField]
	private GameObject goVisit		= null;
	
	[SerializeField]
	private GameObject goFPTime		= null;
	
	[SerializeField]
	private GameObject goDelete		= null;

	
	private S_FriendInfo mFriend	= null;
	
	private Action<Transform> mDeleteCallback = null;
	
	/// <summary>
	/// Matches the bound friend by uid; false while nothing is bound.
	/// </summary>
	public bool Equals( long uid )
	{
		if( mFriend != null && mFriend.iUserIndex == uid )
			return true;
		
		return false;
	}
	
	public void SetFriend( S_FriendInfo info, bool isDeleteMode, Action<Transform> callback )
	{
		// Without this, the previous friend's countdown would keep writing into this reused row.
		if( mFriend != null )
		{
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback( TimerType.FRIEND_LIKE_POINT, mFriend.iUserIndex, null );	
		}
		
		mFriend = info;
		
		mDeleteCallback = callback;
		ImageManager.LoadHeroMiniImage( texImage, mFriend.iLeaderCardIndex );
		
		lbLevel.text = string.Format( MessageManager.GetMessage( MessageID.eFriend_Lv ), mFriend.iLevel );
		lbName.text = mFriend.nickName;

		Update_LikePoint();
		Update_LastLogin();
		Set_DeleteMode( isDeleteMode );
	}
	
	/// <summary>
	/// Shows the largest nonzero unit of the remaining seconds: 3725 s is 1 h 2 m 5 s and shows 1
	/// hour, while 59 s shows seconds. TimeSpan.Hours drops whole days, so 90000 s also shows 1
	/// hour. A negative remainder fails every branch and leaves the label as it was.
	/// </summary>
	private void Callback_Update( int remain )
	{
		TimeSpan ts = TimeSpan.FromSeconds( remain );
		
		NGUITools.SetActive( goSendFP, false );
		NGUITools.SetActive( goFPTime, true );
		
		if( ts.Hours > 0 )
		{
			lbFPTime.text = string.Format( MessageManager.GetMessage( MessageID.eFriend_Hour ), ts.Hours);	
		}
		else if( ts.Minutes > 0 )
		{
			lbFPTime.text = string.Format( MessageManager.GetMessage( MessageID.eFriend_Min ), ts.Minutes);	
		}
		else if( ts.Seconds >= 0 )
		{
			lbFPTime.text = string.Format( MessageManager.GetMessage( MessageID.eFriend_Second ), ts.Seconds);	
		}
	}
	
	public void Update_LikePoint()
	{
		// A running timer takes over the display through Callback_Update; otherwise the send
		// button is shown and the countdown hidden.
		if( MonoSingleton<TimeManager>.Instance.IsTimerExist( TimerType.FRIEND_LIKE_POINT, mFriend.iUserIndex ) == true )
		{
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback( TimerType.FRIEND_LIKE_POINT, mFriend.iUserIndex, Callback_Update );	
		}
		else
		{
			NGUITools.SetActive( goSendFP, true );
			NGUITools.SetActive( goFPTime, false );
		}
	}
	
	private void Update_LastLogin()
	{
		DateTime now = Utility.GetTime();
		TimeSpan diff = now.Subtract( mFriend.dtLastLogin );
		
		StringBuilder sb = new StringBuilder();
		
		// Friendship points come first, then the same elapsed-time wording as the waiting list.
		sb.AppendFormat( MessageManager.GetMessage( MessageID.eFriend_FriendShipPoint ), mFriend.iFriendly );
		sb.Append( " : " );
		
		if( diff.Days > 0 )
		{
			sb.AppendFormat( MessageManager.GetMessage( MessageID.eFriend_LastLogin_Day ), diff.Days );
		}
		else if( diff.Hours > 0 )
		{
			if( diff.Minutes > 0 )
			{
				sb.AppendFormat( MessageManager.GetMessage( MessageID.eFriend_LastLogin_Hour_Min ), new object[]{ diff.Hours, diff.Minutes } );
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
		
		lbDesc.text = sb.ToString();
	}
	
	public void Set_DeleteMode( bool isDelete )
	{
		NGUITools.SetActive( goDelete, isDelete );
		NGUITools.SetActive( goVisit, !isDelete );
	}
	
	public void Click_SendFP()
	{
		// If the gain would push FP past MAX_FP, the player confirms first, and the dialog's
		// answer goes straight into SendFP.
		if( (MonoSingleton<UserInfo>.Instance.FP + GameInfoTable.SEND_FP_GET_POINT) > GameInfoTable.MAX_FP )
		{
			MonoSingleton<UIManager>.Instance.ShowDialog( MessageID.eMailBox_Warning_FP_MAX, SendFP, true );
		}
		else
		{
			SendFP( true );
		}
	}

	private void SendFP( bool isOK )
	{
		if( isOK == false )
		{
			return;
		}
		
		LikeFriendPacket likePacket = new LikeFriendPacket( mFriend.iUserIndex, mFriend.iGameDB );
		MonoSingleton<NetworkManager>.Instance.Send( likePacket
			, ( Packet packet )=>
			{
				LikeFriendPacket recvPacket = new LikeFriendPacket( packet, mFriend );
				if( recvPacket.ErrorCode == 0 )
				{
					// Status 0 starts the countdown on this row and refreshes its text. Status 1
					// means the user no longer exists, so the owner removes the row.
					switch( recvPacket.Status )
					{
					case 0:
						MonoSingleton<TimeManager>.Instance.SetUpdateCallback( TimerType.FRIEND_LIKE_POINT, mFriend.iUserIndex, Callback_Update );
						Update_LastLogin();
						break;
					case 1:
						MonoSingleton<UIManager>.Instance.ShowNotice( MessageManager.GetMessage( MessageID.eNot_Exist_User ), 2f );
						if( mDeleteCallback != null )
						{
							mDeleteCallback( transform );
						}
						break;
					}
				}

				// Runs for every reply, including errors, and only while the friend screen exists,
				// keeping the send-all mark in step.
				FriendUI ui = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.FriendUI, false ) as FriendUI;
				if( ui != null )
				{
					ui.GetGameFriend.UpdateNewMark();
				}
			} );
	}
	
	public void Click_Visit()
	{
		MonoSingleton<OtherUserInfo>.Instance.Visit_OtherUser( mFriend.iUserIndex, mFriend.iGameDB, mFriend.nickName, mFriend.iLevel );
	}
	
	public void Click_Delete()
	{
		// Kicks only after confirmation. A valid reply shows a notice and lets the owner remove
		// this row.
		MonoSingleton<UIManager>.Instance.ShowDialog( string.Format( MessageManager.GetMessage( MessageID.eAskFriendDelete ), mFriend.nickName ), ( ok ) =>
		{
			if( ok == false )
				return;
			
			KickFriendPacket kickPacket = new KickFriendPacket( mFriend.iUserIndex, mFriend.iGameDB );
			MonoSingleton<NetworkManager>.Instance.Send( kickPacket
				, ( Packet packet )=>
				{
					KickFriendPacket recvPacket = new KickFriendPacket( packet, mFriend.iUserIndex );
					if( recvPacket.Valid == true )
					{
						MonoSingleton<UIManager>.Instance.ShowNotice( MessageManager.GetMessage( MessageID.eDeleteFriend, mFriend.nickName ), 2f );

						if( mDeleteCallback != null )
						{
							mDeleteCallback( transform );
						}
					}
				} );
		}, true );
	}
}
