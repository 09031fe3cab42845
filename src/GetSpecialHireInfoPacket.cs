/*
 * Holds and refreshes the special-hire schedule kept in UserInfo.SEInfo. The response constructor
 * resets the current hero list and the detail list, then stores rus as Status. For status 0 or 1
 * it starts the next-refresh timer and rebuilds DetailList from schedules, with one timer per
 * schedule index. Other statuses leave HeroList null and DetailList empty.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class S_SpecialEmploymentInfo
{
    /// <summary>
    /// Hero indices for one schedule; HeroList stays null when the schedule carries no cards array.
    /// </summary>
    public class DetailInfo
    {
        public List<int> HeroList;
    }

	/*
	 * 0 : 확인 중 - 고용하기
	 * 1 : 준비 중 - 준비 중
	 * 2 : 대기 상태 - 모집중
	 */
	public int Status;

    /* Common */
    public int EmploymentCount;
    public DetailInfo CurrEventInfo = new DetailInfo();
    public List<DetailInfo> DetailList = new List<DetailInfo>();
    
    /* Heroic */
    public int HeroIndex;
    public int HeroCount;
}

public class GetSpecialHireInfoPacket : Packet
{
	/* REQ */
	public GetSpecialHireInfoPacket()
	{
		/* 패킷 종류 */
		PacketID = PacketType.Req_Get_Special_Hire_Info;
		ResID = PacketType.Res_Get_Special_Hire_Info;
	}

	/* RES */
	public GetSpecialHireInfoPacket(Packet packet)
		: base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error");

		if (ErrorCode == 0)
		{
			S_SpecialEmploymentInfo sInfo = MonoSingleton<UserInfo>.Instance.SEInfo;
            sInfo.CurrEventInfo.HeroList = null;
            sInfo.DetailList.Clear();

			sInfo.Status = GetValueToInt("rus");
			switch (sInfo.Status)
			{
			case 0: // 확인 중
			case 1: // 준비 중
                // Only status 0 reads the current hero list from rul; status 1 shares the rest of
                // the case but keeps HeroList null.
                if (sInfo.Status != 1)
                {
                    /* Current */
                    sInfo.CurrEventInfo.HeroList = GetValueToIntArray("rul");
                }

                int eta = GetValueToInt("rue"); // 다음 갱신 시간
                // The overall refresh timer is started with id -1, while each schedule's timer
                // uses its own index from 0 upward.
                MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SE_SCHEDULE, -1, eta - packet.PauseTime);
				
				JSONArray jsAry = GetJSONArray("schedules"); // Detail
                for (int i = 0; i < jsAry.Length; ++i)
                {
                    JSONObject jsObj = jsAry[i].Obj;
                    S_SpecialEmploymentInfo.DetailInfo sDetail = new S_SpecialEmploymentInfo.DetailInfo();
                    
                    JSONArray jsHeroAry = jsObj.GetArray("cards");
                    if (jsHeroAry != null)
                    {
                        sDetail.HeroList = new List<int>(); // [49, 91, 46, 96, 108, 157]
                        for (int j = 0; j < jsHeroAry.Length; ++j)
                        {
                            sDetail.HeroList.Add(jsHeroAry[j].Int);
                        }
                    }

                    eta = jsObj.GetInt("eta");
                    MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SE_SCHEDULE, i, eta - packet.PauseTime);
                    // DetailList follows the order of schedules, so DetailList[i] pairs with the
                    // SE_SCHEDULE timer started with id i.
                    sInfo.DetailList.Add(sDetail);
                }
				break;
			default:
				break;
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
