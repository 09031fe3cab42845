/*
 * Builds the request to accept or refuse a friend request and applies the server's reply. The
 * sending constructor posts the user's own index, the friend's index and game number, and the
 * decision. The receiving constructor reads the error and status codes. If the request was
 * accepted and succeeded, it adds the new friend to UserInfo, starts the friend like-point timer,
 * removes the pending request and shows a notice. Statuses 1 to 3 each show a notice.
 */
using Boomlagoon.JSON;

public class AcceptFriendPacket : Packet 
{
	public int Status;
	
	//
	// 전송
	//
	public AcceptFriendPacket(bool accept, long frnd_index, int frnd_gno)
	{
		AddValue("user_index", MonoSingleton<UserInfo>.Instance.UserIndex);
		// The decision is sent as a long, 1 for accept and 0 for refuse.
		AddValue("accept", (long)(accept ? 1 : 0));
		AddValue("frnd_index", frnd_index);
		AddValue("frnd_gno", frnd_gno);

		PacketID = PacketType.Req_Accept_Alliance;
		ResID = PacketType.Res_Accept_Alliance;
	}
	
	//
	// 수신
	//
	public AcceptFriendPacket(Packet packet, bool isAccept, string nickName)
		: base(packet.DataByte, packet.PacketID, false)
	{	
		// A non-zero error skips all parsing and falls through to ShowErrorMessage.
		ErrorCode = GetValueToInt("error", true);
		if (ErrorCode == 0 )
		{
			Status = GetValueToInt("status", true);	 // 상태 코드
			if (Status == 0)
			{
				// A successful refusal changes no local state and shows no notice.
				if(isAccept)
				{
					S_FriendInfo friendInfo = new S_FriendInfo();

					friendInfo.iUserIndex		= GetValueToInt("frnd_index", true);
					friendInfo.iGameDB			= GetValueToInt("frnd_gno", true);
					friendInfo.nickName			= GetValueToString("frnd_nick", true);
					friendInfo.iLevel			= GetValueToInt("frnd_level", true);
					friendInfo.iFriendly		= GetValueToInt("like_points", true);
					friendInfo.iLeaderCardIndex	= GetValueToInt("leader", true);

					// The last-activity age in seconds, counting the time the app was paused. For
					// example, 2 minutes with a PauseTime of 10 gives 130, so the login time is
					// set 130 seconds before now.
					int remainTime				= GetValueToInt("last_act_minute", true) * 60 + (int)packet.PauseTime;
					friendInfo.dtLastLogin = Utility.GetTime().AddSeconds(-remainTime);

					// Paused time is subtracted here because it has already run off the cooldown,
					// so the timer starts only if time is left.
					int remainLikeTime			= GetValueToInt("like_remain_minute", true) * 60 - (int)packet.PauseTime;
					if(remainLikeTime > 0)
					{
						MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.FRIEND_LIKE_POINT, (int)friendInfo.iUserIndex, remainLikeTime);
					}

					MonoSingleton<UserInfo>.Instance.AddFriend(friendInfo);  
					// The friend is removed from the pending request list only after AddFriend,
					// and both use the same user index.
					MonoSingleton<UserInfo>.Instance.RequestFriendList.Remove(friendInfo.iUserIndex);
					
					MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eAdd_Friend, new object[] { nickName }));
				}
			}
			else if(Status == 1)
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_FullFriend_Other);
			else if(Status == 2)
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_FullFriend_My);
			else if(Status == 3)
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eFriend_AskExpired);
		}
		else
		{
			ShowErrorMessage(null);
		}
	}
}
