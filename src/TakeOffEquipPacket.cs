/*
 * Removes a worn piece of equipment. The request sends its uid, its index and the "fef" flag. On
 * success, the reply's total gold replaces UserInfo.Gold and the gold spent is shown on the top
 * bar as a negative change.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class TakeOffEquipPacket : Packet 
{
	
	public int Status;
	
	//
	// 전송
	//
	public TakeOffEquipPacket(long euid, int ei, bool fef)
	{
		AddValue("euid", euid);
		AddValue("ei", ei);
		AddValue("fef", fef);

		PacketID = PacketType.Req_TakeOff_Equipment;
		ResID = PacketType.Res_TakeOff_Equipment;
	}
	
	//
	// 수신
	//
	public TakeOffEquipPacket(Packet packet)
		: base(packet.DataByte, packet.PacketID, false)
	{
		 // 에러 체크
		ErrorCode = GetValueToInt("error", true);
		if (ErrorCode == 0)
		{
			Status = GetValueToInt("status", true);	 // 상태 코드
			if (Status == 0)
			{
				int use_gold = GetValueToInt("use_gold", true);	 // 감소된 골드
				int total_gold = GetValueToInt("total_gold", true);	 // 총 골드
				
				MonoSingleton<UserInfo>.Instance.Gold = total_gold;
				TopUI topUI = (MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true)) as TopUI;
				// The amount spent is negated so the top bar shows a decrease.
				topUI.ValueChange(ItemIndexType.GOLD, -use_gold);
			}
		}
		else
		{
			ShowErrorMessage(null);
		}
	}
}
