/*
 * Sends the step, the win or loss, and the remaining HP of five slots when a special adventure
 * battle ends, then applies the server reply to shared singletons. On success, the reply
 * constructor records gold, exp and item rewards in AdventureManager. It also refreshes the level
 * and three counters in UserInfo, restarts their recharge timers, and updates the experience and
 * level of each returned card. On an error it shows the message and, once that is dismissed,
 * returns to the main scene with campaign loading.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

// 특별 모험 종료 요청
public class EndSpecialCampaignBattlePacket : Packet
{
	/// <summary>
	/// Set by the reply when the server level is higher than the level held before this reply was
	/// applied.
	/// </summary>
	public bool IsLevelUp					{ get; private set; }
	/// <summary>
	/// One flag per entry of the reply's cards array, in that array's order; an entry is true where
	/// RefreshLevel reported a level change.
	/// </summary>
	public bool[] IsCardLevelUp				{ get; private set; }
	
	// 요청
	public EndSpecialCampaignBattlePacket(int step, bool result, int[] hp)
	{
		AddValue("step", step);
		AddValue("result", result ? 1 : 0);
		
		// The server expects keys remain_hp_1 to remain_hp_5, so hp must hold at least five
		// entries.
		for(int i = 0; i < 5; i++)
		{
			string key = string.Format("remain_hp_{0}", i+1);
			AddValue(key, hp[i]);
		}
		
		this.PacketID	= PacketType.Req_End_Special_Campaign_Battle;
		this.ResID		= PacketType.Res_End_Special_Campaign_Battle;		
	}
	
	static System.Action<bool> ack;
	
	// 응답
	public EndSpecialCampaignBattlePacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = GetValueToInt("error");
		if(this.ErrorCode == 0)
		{
			Parsing_Get();
			Parsing_Stamina(packet.PauseTime);
			Parsing_Card();
		}
		else
			ShowErrorMessage((bool ok) =>
			                 {
				AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
			}
			);

	}
	
	void Parsing_Get()
	{
		MonoSingleton<AdventureManager>.Instance.GetGold = GetValueToInt("get_gold");
		MonoSingleton<AdventureManager>.Instance.GetExp = GetValueToInt("get_exp");
		
		MonoSingleton<AdventureManager>.Instance.GetItemType = GetValueToInt("get_item_type");
		MonoSingleton<AdventureManager>.Instance.GetItemIndex = GetValueToInt("get_item_index");
		MonoSingleton<AdventureManager>.Instance.GetItemCount = GetValueToInt("get_item_quantity");
		
		// The per-battle gains just read are added to the adventure's running totals and to the
		// user's total experience, so applying one reply twice would count them twice.
		MonoSingleton<AdventureManager>.Instance.TotalExp += MonoSingleton<AdventureManager>.Instance.GetExp;
		MonoSingleton<AdventureManager>.Instance.TotalGold += MonoSingleton<AdventureManager>.Instance.GetGold;
		MonoSingleton<UserInfo>.Instance.TotalExp += MonoSingleton<AdventureManager>.Instance.GetExp;
	}
	
	void Parsing_Stamina(long pauseTime)
	{
		int level = GetValueToInt("level");
		// This comparison runs before the assignment below overwrites the level; for example, a
		// stored 9 and a reply of 10 gives true.
		IsLevelUp = (MonoSingleton<UserInfo>.Instance.Level < level);  						// 레벨 오름
		MonoSingleton<UserInfo>.Instance.Level = level;										// 레벨 갱신		
		MonoSingleton<UserInfo>.Instance.Energy = GetValueToInt("total_cp");				// 체력		
		MonoSingleton<UserInfo>.Instance.Key = GetValueToInt("total_bp");					// 소탕권
		MonoSingleton<UserInfo>.Instance.Sword = GetValueToInt("total_kp");					// 영웅 소집권
		
		int eta_cp = GetValueToInt("eta_cp");
		int eta_bp = GetValueToInt("eta_bp");
		int eta_kp = GetValueToInt("eta_kp");
		
		// Each timer runs for the server eta minus PauseTime; for example, eta_cp 600 with
		// PauseTime 45 starts the timer at 555.
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005L, eta_cp - pauseTime);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1006L, eta_bp - pauseTime);
		MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1007L, eta_kp - pauseTime);
		
		if(IsLevelUp)
		{
			TopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI) as TopUI;
			if(ui != null && ui.IsOpen)
				ui.LevelUp();
		}
	}
	
	void Parsing_Card()
	{
		bool isLevelUp = false;
		
		IsCardLevelUp = new bool[5];
		
		JSONArray array_cards = GetJSONArray("cards", true);
		if(array_cards != null)
		{
			for(int i = 0; i < array_cards.Length; i++)
			{
				IsCardLevelUp[i] = false;
				
				JSONObject jObj = array_cards[i].Obj;
				
				long uid		= jObj.GetLong("cu", true);							// 유니크 인덱스
				int cardLevel	= jObj.GetInt("cl", true);	   						// 카드 레벨
				int cardExpr	= jObj.GetInt("ce", true);    						// 카드 경험치
				
				UserCardInfo cardInfo = MonoSingleton<UserInfo>.Instance.GetCard(uid);
				if(cardInfo != null)
				{
					cardInfo.AccumExp = cardExpr;
					// RefreshLevel returning true marks the card as levelled; the held-hero
					// achievement check runs once after the loop if any card levelled.
					if(cardInfo.RefreshLevel(cardLevel))
					{
						isLevelUp = true;
						IsCardLevelUp[i] = true;
					}				
				}
			}
			
			if(isLevelUp)
				MonoSingleton<AchManager>.Instance.Check_HaveHero();						// 업적 : 보유 상태 체크 - 보유한 영웅이 경험치를 얻어서 레벨업 한 경우에만 체크	현재 이 조건으로만 보유 체크 함 
		}
	}
}
