/*
 * Fetches one hero tower floor by day and floor and parses it into S_HeroTowerFloorInfo. Enemy HP
 * is recorded in HTInfo.EnemyHPList, keyed by card uid. S_HeroTowerInfo holds both HP maps, and
 * GetHP reads them with a default of 1 for any uid not stored.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class S_HeroTowerEnemyInfo
{
	public int card_index;
	public long uid;
	public int level;
	public int break_limit_level;
}

public class S_HeroTowerFloorInfo
{
	public string sr_nick;
	public int sr_rci;
	public int sr_time;

	public List<S_HeroTowerEnemyInfo> ou_cards = new List<S_HeroTowerEnemyInfo>();

	public string owner_nick;
	public int owner_hero;
}

public class GetHeroTowerFloorInfoPacket : Packet
{
	public int Status;
	public S_HeroTowerFloorInfo Info;
	
	public GetHeroTowerFloorInfoPacket(int day, int floor)
	{
		AddValue("day", day);
		AddValue("floor", floor);
		
		PacketID = PacketType.Req_Get_Hero_Tower_Floor_Info;
		ResID = PacketType.Res_Get_Hero_Tower_Floor_Info;
	}
	
	public GetHeroTowerFloorInfoPacket(Packet packet) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			// Info is only created for status 0; for statuses 1 and 2 it stays null.
			Status = GetValueToInt("status", true);
			if(Status == 0)
			{
				// Clearing first means the map holds only this floor's enemies.
				MonoSingleton<UserInfo>.Instance.HTInfo.EnemyHPList.Clear();

				Info = new S_HeroTowerFloorInfo();
				// The sr fields are only filled when sr_nick is present; otherwise they stay null
				// and 0.
				if(ContainsKey("sr_nick"))
				{
					Info.sr_nick = GetValueToString("sr_nick", true);
					Info.sr_rci = GetValueToInt("sr_rci", true);
					Info.sr_time = GetValueToInt("sr_time", true);
				}

				Info.owner_nick = GetValueToString("oun", true);
				Info.owner_hero = GetValueToInt("ourci", true);

				JSONArray list = GetJSONArray("ou_cards", true);
				if(list != null)
				{
					for(int i = 0; i < list.Length; ++i)
					{
						S_HeroTowerEnemyInfo eInfo = new S_HeroTowerEnemyInfo();
						JSONObject obj = list[i].Obj;
						eInfo.card_index = obj.GetInt("ci", true);
						eInfo.uid = obj.GetLong("cu", true);
						eInfo.level = obj.GetInt("cl", true);
						eInfo.break_limit_level = obj.GetInt("bll", true);

						if(obj.ContainsKey("hp"))
						{
							double hp = obj.GetDouble("hp");
							// Only cards carrying hp are added, and a repeated cu would make
							// Dictionary.Add throw.
							MonoSingleton<UserInfo>.Instance.HTInfo.EnemyHPList.Add(eInfo.uid, hp);
						}

						Info.ou_cards.Add(eInfo);
					}
				}
			}
			else if(Status == 1) //돌파한 층.
			{
				// Status 1 refreshes HeroTowerUI when GetUI returns it; status 2 does nothing.
				HeroTowerUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroTowerUI) as HeroTowerUI;
				if(ui != null) ui.Refresh();
			}
			else if(Status == 2) //묘비만 있는경우.
			{
			}
		}
		else
		{
			ShowErrorMessage();
		}
	}
}

public class S_HeroTowerInfo
{
	public int Day = 0;
	public int Floor = 0;
	public int InitDate = 0;
	public Dictionary<long, double> MyHPList = new Dictionary<long, double>();
	public Dictionary<long, double> EnemyHPList = new Dictionary<long, double>();
	
	public S_HeroTowerInfo()
	{
	}

	Dictionary<long, double> GetHPList(bool isEnemy)
	{
		return ((isEnemy)? EnemyHPList : MyHPList);
	}

	public double GetHP(bool isEnemy, long key)
	{
		Dictionary<long, double> hList = GetHPList(isEnemy);
		double value = 0;

		if(hList.TryGetValue(key, out value))
		{
			return value;
		}

		// A missing key yields 1, not 0. With EnemyHPList {42: 0.5}, GetHP(true, 42) is 0.5 and
		// GetHP(true, 7) is 1.
		return 1;
	}
}
