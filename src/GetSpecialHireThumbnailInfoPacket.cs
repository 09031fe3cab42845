using UnityEngine;

/// <summary>
/// Fetches thumbnail data for one hiring mode; the response must be given the same type as the
/// request.
/// </summary>
public class GetSpecialHireThumbnailInfoPacket : Packet
{
	/* REQ */
	public GetSpecialHireThumbnailInfoPacket(short type)
	{
		/* Parameter */
		AddValue("type", (long)type); /* 0 : 영웅 모집, 1 : 영웅 지명 */
		
		/* 패킷 종류 */
		PacketID = PacketType.Req_Get_Special_Hire_Thumbnail_Info;
		ResID = PacketType.Res_Get_Special_Hire_Thumbnail_Info;
	}
	
	/* RES */
	public GetSpecialHireThumbnailInfoPacket(Packet packet, short type)
		: base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error");
		
		if (ErrorCode == 0)
		{
			if (type == (short)SEType.MEMBER)
			{
				/* 무료 모집 최대 횟수 */
				MonoSingleton<UserInfo>.Instance.SEInfo.EmploymentCount = GetValueToInt("gpc");
				
				// A missing "rue" means nothing is running, so the timer is removed to clear old
				// thumbnail data.
				if (ContainsKey("rue"))
				{
					int eta = GetValueToInt("rue"); // 다음 갱신 시간
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SE_THUMBNAIL, 0, eta - packet.PauseTime);

					// Passing false lets these reads go ahead when the key is absent.
					MonoSingleton<UserInfo>.Instance.SEInfo.HeroIndex = GetValueToInt("ruci", false);
					MonoSingleton<UserInfo>.Instance.SEInfo.HeroCount = GetValueToInt("rulc", false);
				}
				else
				{
					/* 서버에 없는 경우, 타이머 제거해서 잔류 데이터 제거 */
					MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.SE_THUMBNAIL);
				}
			}
			else if (type == (short)SEType.HEROIC)
			{
				if (ContainsKey("rue"))
				{
					int eta = GetValueToInt("rue"); // 다음 갱신 시간
					MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SE_HEROIC_THUMBNAIL, 0, eta - packet.PauseTime);
					
					MonoSingleton<UserInfo>.Instance.SE_HEROIC_Info.HeroIndex = GetValueToInt("ruci", false);
					MonoSingleton<UserInfo>.Instance.SE_HEROIC_Info.HeroCount = GetValueToInt("rulc", false);
				}
				else
				{
					/* 서버에 없는 경우, 타이머 제거해서 잔류 데이터 제거 */
					MonoSingleton<TimeManager>.Instance.RemoveTimer(TimerType.SE_HEROIC_THUMBNAIL);
				}
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
