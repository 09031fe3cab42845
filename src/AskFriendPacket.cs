/*
 * Sends a friend request and applies its reply. The first constructor packs the target's index and
 * gno into a request. The second wraps the received packet's bytes and reads error and status. On
 * status 0 it sets Valid, shows a notice with the nickname, records fuid in the pending request
 * list and credits achievements. Valid stays false on every other outcome, so callers can test it
 * after construction.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AskFriendPacket : Packet
{
	public bool Valid;

	public AskFriendPacket(long frnd_index, int frnd_gno)
	{
		AddValue("frnd_index", frnd_index);
		AddValue("frnd_gno", frnd_gno);

		PacketID = PacketType.Req_Ask_Alliance;
		ResID = PacketType.Res_Ask_Alliance;
	}
	
	/// <summary>
	/// fuid and nick come from the caller, not from the reply, so they must describe the same user
	/// the request was sent for.
	/// </summary>
	public AskFriendPacket(Packet packet, long fuid, string nick) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			int status = GetValueToInt("status", true);
			if(status == 0)
			{
				Valid = true;
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eRequest_Friend, nick), 2.0f);
				MonoSingleton<UserInfo>.Instance.RequestFriendList.Add(fuid);

				// Credits one request to each hero challenge slot, 1 through 7, each with its
				// matching event type.
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 1, AchievementEventType.eHC_1D_REQUEST_FRIEND, 1);
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 2, AchievementEventType.eHC_2D_REQUEST_FRIEND, 1);
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_REQUEST_FRIEND, 1);
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 4, AchievementEventType.eHC_4D_REQUEST_FRIEND, 1);
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 5, AchievementEventType.eHC_5D_REQUEST_FRIEND, 1);
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_REQUEST_FRIEND, 1);
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 7, AchievementEventType.eHC_7D_REQUEST_FRIEND, 1);
			}
			else if(status == 1)
			{
				// Statuses 1 to 6 each only show a two-second notice; any other status shows
				// nothing and leaves Valid false.
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_FullFriend_Other, 2.0f);
			}
			else if(status == 2)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eAlready_Request_Friend, 2.0f);
			}
			else if(status == 3)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eFriendRequestDelay, 2.0f);
			}
			else if(status == 4)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eFriendRequestFull, 2.0f);
			}
			else if(status == 5)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_FullFriend_My, 2.0f);
			}
			else if(status == 6)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eAlready_Friend, 2.0f);
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
