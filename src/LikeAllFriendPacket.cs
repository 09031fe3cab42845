/*
 * Sends a like to a batch of friends and applies the reply to the same list. The request carries
 * two parallel arrays, frui and frgno, in list order. The reply sets FP and the top bar and drops
 * failed friends from the list. It then adds gap to each remaining friend's friendliness, restarts
 * their like timers and credits achievements by the number left.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LikeAllFriendPacket : Packet
{	
	public LikeAllFriendPacket(List<S_FriendInfo> list)
	{
		JSONArray ui = new JSONArray();
		JSONArray gno = new JSONArray();
		
		for(int i = 0; i < list.Count; ++ i)
		{
			S_FriendInfo info = list[i];
			ui.Add(info.iUserIndex);
			gno.Add(info.iGameDB);
		}
		
		AddArray("frui", ui);
		AddArray("frgno", gno);
		
		PacketID = PacketType.Req_Like_All_Alliance;
		ResID = PacketType.Res_Like_All_Alliance;
	}
	
	/// <summary>
	/// list is mutated: entries named in err_list are removed from the caller's list.
	/// </summary>
	public LikeAllFriendPacket(Packet packet, List<S_FriendInfo> list) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			int tlp = GetValueToInt("tlp", true);
			MonoSingleton<UserInfo>.Instance.FP = tlp;
			
			int global_fp = GetValueToInt("glp", true);
			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
			if(topUI != null) topUI.ValueChange(ItemIndexType.FP, global_fp);

			JSONArray list_err = GetJSONArray("err_list");
			if(list_err != null)
			{
				for(int i = 0; i < list_err.Length; ++ i)
				{
					JSONObject obj = list_err[i].Obj;
					long user_index = obj.GetLong("ui", true);
					int err = obj.GetInt("err", true);
					
					if(err == 1) //친구가 아님
					{
						// err 1 also removes the friend from UserInfo; every listed error drops
						// the entry from list whatever its err value.
						MonoSingleton<UserInfo>.Instance.RemoveFriend(user_index);
					}
					
					list.RemoveAll(x=> x.iUserIndex == user_index);
				}
			}
			
			int alp = GetValueToInt("gap", true);
			
			// count is taken after the removals, so 5 friends with 2 errors credit 3.
			int count = list.Count;
			for(int i = 0; i < count; ++ i)
			{
				S_FriendInfo info = list[i];
				// gap is added here, whereas the single like replaces iFriendly.
				info.iFriendly += alp;
				// The timer starts at 79200 minus PauseTime, for example 79000 for a PauseTime of
				// 200.
				double lap_second = 79200L - packet.PauseTime;
				MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.FRIEND_LIKE_POINT, info.iUserIndex, lap_second);
			}

			//일일 미션
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eDAILY_SEND_FP, count);
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eNORMAL_GET_FRIEND5, count);
			
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 1, AchievementEventType.eHC_1D_SEND_FP, count);
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 2, AchievementEventType.eHC_2D_SEND_FP, count);
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 3, AchievementEventType.eHC_3D_SEND_FP, count);
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 4, AchievementEventType.eHC_4D_SEND_FP, count);
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 5, AchievementEventType.eHC_5D_SEND_FP, count);
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 6, AchievementEventType.eHC_6D_SEND_FP, count);
			MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 7, AchievementEventType.eHC_7D_SEND_FP, count);
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
