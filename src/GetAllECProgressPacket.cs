/*
 * Requests empire conquest rooms, either those in progress for one stage or finished ones, and
 * turns the reply into S_EmpireConquestInfo records. The reply constructor's inProgress flag
 * decides which fields are read and how remain_expire is computed, so it should match the flag
 * used in the request. Each room still alive gets an EMPIRECONQUEST timer keyed by its duid.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class S_EmpireConquestInfo
{
	public long				duid;
	public int				stage;

	public bool				isPlaying;
	public bool				isClear;

	public long				owner_uid;			//방 주인 정보
	public int				owner_gno;
	public string			owner_nick;

	public int				total_hp;
	public int				remain_expire;
}

public class GetAllECProgressPacket : Packet
{
	public GetAllECProgressPacket(bool inProgress, int stage) 
	{
		// status is 0 for in-progress rooms and 1 otherwise; stage is sent only in the in-progress
		// case.
		AddValue("status",		(JSONValue)(inProgress ? 0 : 1) );

		if (inProgress)
			AddValue("stage",	(JSONValue)stage );

		PacketID = PacketType.Req_Get_All_EC_Battle_Progress;
		ResID = PacketType.Res_Get_All_EC_Battle_Progress;
	}

	public GetAllECProgressPacket( Packet packet, bool inProgress ) : base( packet.DataByte, packet.PacketID )
	{
		ErrorCode = GetValueToInt("error");
		if (ErrorCode == 0)
		{
			// Existing conquest timers are removed first, so rooms missing from the reply or
			// already expired lose their timers.
			MonoSingleton<TimeManager>.Instance.RemoveTimer( TimerType.EMPIRECONQUEST );

			var list = GetJSONArray("d");
			if (list != null)
			{
				// ECList stays null when the reply has no "d" array.
				ECList = new List<S_EmpireConquestInfo>();

				for (int i = 0; i < list.Length; ++i)
				{
					var obj = list[i].Obj;

					var info = new S_EmpireConquestInfo();
					info.duid 		= obj.GetLong("duid");
					info.stage 		= obj.GetInt("stage");

					info.owner_uid	= obj.GetLong("oui");
					info.owner_gno	= obj.GetInt("ogno");
					info.owner_nick	= obj.GetString("onick");

					// Time spent paused is subtracted, e.g. eta_expire 3600 with PauseTime 100
					// gives 3500; rooms at 0 or below are skipped entirely.
					int remainTime = obj.GetInt("eta_expire") - (int)packet.PauseTime;
					if (remainTime > 0)
					{
						if (inProgress)
						{
							info.isPlaying		= obj.GetBoolean("pf", false);
							info.total_hp 		= obj.GetInt("rh_total");
							info.remain_expire	= remainTime;

							// The player's own room goes to MyEC instead of ECList; MyEC stays
							// null if none is found.
							if (info.owner_uid == MonoSingleton<UserInfo>.Instance.UserIndex)
								MyEC = info;
							else
								ECList.Add( info );
						}
						else
						{
							info.isClear = obj.GetBoolean("clear", false);

							// For finished rooms the value is counted from 172800 downward, e.g.
							// remainTime 3500 gives 169300.
							info.remain_expire = 172800 - remainTime;	
							ECList.Add( info );
	
							if (info.isClear && info.owner_uid == MonoSingleton<UserInfo>.Instance.UserIndex)
								MonoSingleton<UserInfo>.Instance.ECInfo.SetClear( info.stage );
						}

						MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.EMPIRECONQUEST, info.duid, info.remain_expire);
					}
				}
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}

	public List<S_EmpireConquestInfo> ECList;
	public S_EmpireConquestInfo MyEC;
}
