/*
 * Upgrades one piece of equipment and applies the result. The receiving constructor runs three
 * steps in order. First it updates gold, then it copies the new level and options into the
 * S_EquipInfo passed in if the attempt succeeded, and then it reports achievements. Achievements
 * must come last because the level-10 checks read the upgrade_count that was just written.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class UpgradeEquipPacket : Packet 
{
	public bool IsSuccess { get; private set; }
	
	//
	// 전송
	//
	public UpgradeEquipPacket( S_EquipInfo equip )
	{
		AddValue("euid", equip.uid);
		AddValue("ul", equip.upgrade_count );
		
		PacketID = PacketType.Req_Upgrade_Equipment;
		ResID = PacketType.Res_Upgrade_Equipment;
	}
	
	//
	// 수신
	//
	public UpgradeEquipPacket(Packet packet, S_EquipInfo sEquip)
		: base(packet.DataByte, packet.PacketID, false)
	{
		 // 에러 체크
		ErrorCode = GetValueToInt("error", true);
		if (ErrorCode == 0)
		{			
			// This order matters, because Update_Ach reads sEquip.upgrade_count after
			// Parsing_Equip has changed it.
			Parsing_Goods();			
			Parsing_Equip(sEquip);
			Update_Ach( sEquip );
		}
		else
		{
			ShowErrorMessage(null);
		}
	}
	
	void Parsing_Goods()
	{
		int use_gold = GetValueToInt("use_gold", true);	 // 감소된 골드
		int total_gold = GetValueToInt("total_gold", true);	 // 총 골드
		
		MonoSingleton<UserInfo>.Instance.Gold = total_gold;
		
		TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
		if(topUI != null)
		{			
			topUI.ValueChange(ItemIndexType.GOLD, -use_gold);
		}	
	}
	
	void Parsing_Equip( S_EquipInfo sEquip )
	{
		// On failure, the level and options of sEquip are left unchanged.
		IsSuccess = GetValueToBool("s", true);	 // 성공 여부 (true 성공, false 실패)
		
		if(IsSuccess)
		{
			// 유저 장착장비 객체의 강화 숫자를 변경하여 UI를 바로 갱신한다.           		 
			sEquip.upgrade_count = GetValueToInt("ul", true);	 // 업그레이드 단계, MAX 10
			                
			// 메인 옵션이 바뀔수 있음.
			sEquip.mainOptionIndex = GetValueToInt("mot", true);	 // 메인 옵션 인덱스
			sEquip.mainOptionValue = GetValueToInt("mov", true);	 // 메인 옵션 값
				
			// 서브 옵션 세팅.
			string key1, key2;
			// The sub-option keys are "sot"/"sov" for the first slot and "sot2"/"sov2" and
			// "sot3"/"sov3" for the next two.
			for(int i=0; i<3; ++i)
			{
				key1 = "sot";
				key2 = "sov";

				if(i > 0)
				{
					key1 += (i + 1);
					key2 += (i + 1);
				}

				sEquip.subOptionIndex[i] = GetValueToInt(key1, true);
				sEquip.subOptionValue[i] = GetValueToInt(key2, true);
			}			
			
			// 착용 중인 카드가 있다면 카드 정보의 토탈 스탯을 다시 계산해줘야 한다.
			if( sEquip.equipCard > 0 )
			{
				UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard( sEquip.equipCard );
				if( card != null )
				{
					// Totals are rebuilt only for a card found by the positive equipCard id. A
					// missing card is skipped.
					card.SetTotalStatus();
				}
			}
		}
	}	
	
	void Update_Ach( S_EquipInfo sEquip )
	{
		// Update_Achievement_Daily
		MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eDAILY_ENCHANT_EQUIP, 1 );

		// 특별업적 DDT11 장착(강화) 레벨10 달성 30개
		if(sEquip.upgrade_count == 10)
			MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eSPECIAL_DDT_EQ10_30, 1 );

		// HC_1_UPGRADE_EQUIP
		MonoSingleton<AchManager>.Instance.Update_HeroChallenge( true, 1, AchievementEventType.eHC_1D_UPGRADE_EQUIP, 1 );

		// NORMAL_CHECK_HAVE_EQUIP 	
		MonoSingleton<AchManager>.Instance.Check_HaveEquip( false );
		
		// NORMAL_ENCHANT_EQUIP1, 2, 3, 4, 5
		bool isUpdate = false;

		// The tiers are tried from 5 down to 1, and each call runs only while every higher tier
		// has returned false.
		if( MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eNORMAL_ENCHANT_EQUIP5, 1 ) ) 	
			isUpdate = true;
	
		if( !isUpdate && MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eNORMAL_ENCHANT_EQUIP4, 1 ) )
			isUpdate = true;
	
		if( !isUpdate && MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eNORMAL_ENCHANT_EQUIP3, 1 ) )
			isUpdate = true;
	
		if( !isUpdate && MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eNORMAL_ENCHANT_EQUIP2, 1 ) )
			isUpdate = true;
		
	
		if( !isUpdate && MonoSingleton<AchManager>.Instance.Update_Achievement( true, AchievementEventType.eNORMAL_ENCHANT_EQUIP1, 1 ) )					
			isUpdate = true;
	
		// 구글 플레이 업적
		IsSuccess = GetValueToBool("s", true);	 // 성공 여부 (true 성공, false 실패)
		// The success flag is read again from the reply, so this step does not depend on
		// Parsing_Equip having set it.
		if(IsSuccess)
		{   
			MonoSingleton<GPGSManager>.Instance.Achievement_Increment("GPGS_ACHIEVEMENT_ID_1", 1);
			MonoSingleton<GPGSManager>.Instance.Achievement_Increment("GPGS_ACHIEVEMENT_ID_2", 1);
			MonoSingleton<GPGSManager>.Instance.Achievement_Increment("GPGS_ACHIEVEMENT_ID_3", 1);
		}		
			
		// This is checked whether or not the attempt succeeded, using the level already stored on
		// sEquip.
		if(sEquip.upgrade_count == 10)
			MonoSingleton<GPGSManager>.Instance.Achievement_Increment("GPGS_ACHIEVEMENT_ID_4", 1);
	}		
}
