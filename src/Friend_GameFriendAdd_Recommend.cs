/*
 * One recommended-user row: SetFriend binds a user and the removal callback, Click_Request sends a
 * friend request after local checks, and Click_Visit opens that user's profile.
 */
using UnityEngine;
using System;

public class Friend_GameFriendAdd_Recommend : MonoBehaviour 
{
	[SerializeField]
	private UITexture texImage	= null;
	
	[SerializeField]
	private UILabel lbLevel		= null;
	
	[SerializeField]
	private UILabel lbName		= null;
	
	private S_SearchFriendInfo mFriend	= null;
	
	private Action<long,Transform> mAskCallback = null;
	
	public void SetFriend( S_SearchFriendInfo info, Action<long,Transform> callback )
	{
		mFriend = info;
		mAskCallback = callback;
		ImageManager.LoadHeroMiniImage( texImage, mFriend.iLeader );
		
		lbLevel.text = string.Format( MessageManager.GetMessage( MessageID.eFriend_Lv ), mFriend.iLevel );
		lbName.text = mFriend.nickName;
	}
	
	public void Click_Request()
	{
		// Refused locally when the player's own list is at the cap or a request to this user is
		// already in RequestFriendList.
		if( MonoSingleton<UserInfo>.Instance.FriendList.Count >= GameInfoTable.MAX_FRIEND_NUM )
		{
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eError_FullFriend_My, 2f );
			return;
		}
		
		if( MonoSingleton<UserInfo>.Instance.RequestFriendList.Contains( mFriend.iUserIndex ) == true )
		{
			MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eAlready_Request_Friend, 2f );
			return;
		}

		AskFriendPacket askPacket = new AskFriendPacket( mFriend.iUserIndex, mFriend.iGameDB );
		MonoSingleton<NetworkManager>.Instance.Send( askPacket
			, ( Packet packet )=>
			{
				// mFriend is read when the reply arrives. On a valid reply the owner removes this
				// row.
				AskFriendPacket recvPacket = new AskFriendPacket( packet, mFriend.iUserIndex, mFriend.nickName );
				if( recvPacket.Valid == true && mAskCallback != null )
				{
						mAskCallback( mFriend.iUserIndex, transform );
				}
			}
		);
	}
	
	public void Click_Visit()
	{
		MonoSingleton<OtherUserInfo>.Instance.Visit_OtherUser( mFriend.iUserIndex, mFriend.iGameDB, mFriend.nickName, mFriend.iLevel );
	}
}
