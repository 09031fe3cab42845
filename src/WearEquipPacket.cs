/*
 * Equips a card with a piece of equipment by sending the card uid, the new equipment uid and the
 * uid of the equipment being replaced. The reply only records Status. Any change to local state is
 * left to the caller.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class WearEquipPacket : Packet 
{
	
	public int Status;
	
	//
	// 전송
	//
	public WearEquipPacket(long card_uid, long equipment_uid, long existing_equipment_uid)
	{
		AddValue("card_uid", card_uid);
		AddValue("equipment_uid", equipment_uid);
		AddValue("existing_equipment_uid", existing_equipment_uid);

		PacketID = PacketType.Req_Wear_Equipment;
		ResID = PacketType.Res_Wear_Equipment;
	}
	
	//
	// 수신
	//
	public WearEquipPacket(Packet packet)
		: base(packet.DataByte, packet.PacketID, false)
	{
		 // 에러 체크
		ErrorCode = GetValueToInt("error", true);
		if (ErrorCode == 0)
		{
			Status = GetValueToInt("status", true);	 // 상태 코드
		}
		else 
		{
			ShowErrorMessage(null);
		}
	}
}
