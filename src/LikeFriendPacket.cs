/*
 * Sends a like to one friend. On status 0 it updates FP, the top bar, the friend's friendliness
 * and its like timer, then credits one to the daily and hero challenge achievements. Status 1
 * removes the friend locally.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class LikeFriendPacket : Packet
{
	public int Status;

	public LikeFriendPacket(long frnd_index, int frnd_gno)
	{
		AddValue("frnd_index", frnd_index);
		AddValue("frnd_gno", frnd_gno);

		PacketID = PacketType.Req_Like_Alliance;
		ResID = PacketType.Res_Like_Alliance;
	}
	
	public LikeFriendPacket(Packet packet, S_FriendInfo sFriend) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			Status = GetValueToInt("status", true);
			switch(Status)
			{
				case 0:
					// glp only goes to the top bar display while tlp becomes UserInfo.FP, and tap
					// replaces sFriend.iFriendly outright.
					int global_fp = GetValueToInt("glp", true);
					int unlokc_point = GetValueToInt("tap", true);
					int tlp = GetValueToInt("tlp", true);
					
					MonoSingleton<UserInfo>.Instance.FP = tlp;
					
					TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
					if(topUI != null) topUI.ValueChange(ItemIndexType.FP, global_fp);
					
					sFriend.iFriendly = unlokc_point;

					// With a PauseTime of 200 the timer starts at 79000 seconds; a larger
					// PauseTime shortens it.
					double lap_second = 79200L - packet.PauseTime;
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.FRIEND_LIKE_POINT, sFriend.iUserIndex, lap_second);
					//일일 미션
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_SEND_FP, 1);
					MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_GET_FRIEND5, 1);

					// Credits one to each hero challenge slot 1 through 7 with its matching event
					// type.
					MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 1, AchievementEventType.eHC_1D_SEND_FP, 1);
					MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 2, AchievementEventType.eHC_2D_SEND_FP, 1);
					MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_SEND_FP, 1);
					MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 4, AchievementEventType.eHC_4D_SEND_FP, 1);
					MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 5, AchievementEventType.eHC_5D_SEND_FP, 1);
					MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_SEND_FP, 1);
					MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 7, AchievementEventType.eHC_7D_SEND_FP, 1);
					break;
				case 1: //유저가 없음.
					// RemoveFriend uses the passed sFriend's index, not a value from the reply;
					// other statuses change nothing.
					MonoSingleton<UserInfo>.Instance.RemoveFriend(sFriend.iUserIndex);
					break;
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
