/*
 * Sells a batch of hero equipment and applies the gold returned by the server. The request sends
 * three parallel arrays of uid, equipment index and upgrade level, built in the order of the
 * selection list. On success, the reply's total gold replaces UserInfo.Gold and the gained amount
 * is passed to the top bar if it is open.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class SellEquipsPacket : Packet 
{
	
	public int Status;
	
	//
	// 전송
	//
	public SellEquipsPacket( List<Hero_Item_Inven> selectSellList )
	{
		JSONArray arr_euid = new JSONArray();
		JSONArray arr_ei = new JSONArray();
		JSONArray arr_ul = new JSONArray(); // 업그레이드 단계, MAX 10
		
		// The three arrays are filled in one loop so that their positions stay aligned for each
		// item.
		for(int i=0; i<selectSellList.Count; i++)
		{ 
			arr_euid.Add(selectSellList[i].GetCurrEquip.uid);
			arr_ei.Add(selectSellList[i].GetCurrEquip.EquipIndex);
			arr_ul.Add(selectSellList[i].GetCurrEquip.upgrade_count);
		}		
		
		AddValue("euid",	arr_euid);
		AddValue("ei",		arr_ei);
		AddValue("ul",		arr_ul);		

		PacketID = PacketType.Req_Sell_Equipments;
		ResID = PacketType.Res_Sell_Equipments;
	}
	
	//
	// 수신
	//
	public SellEquipsPacket( Packet packet )
		: base( packet.DataByte, packet.PacketID, false )
	{
		 // 에러 체크
		ErrorCode	= GetValueToInt("error", true);
		if (ErrorCode == 0)
		{
			Status				= GetValueToInt("status", true);	 // 상태 코드
			if (Status == 0)
			{
				int get_gold	= GetValueToInt("get_gold",		true);	 // 증가된 골드
				int total_gold	= GetValueToInt("total_gold",	true);	 // 총 골드				
				// The total from the server is stored directly, and get_gold is used only as the
				// delta shown by the top bar.
				MonoSingleton<UserInfo>.Instance.Gold = total_gold;
				
				// The lookup passes false and is null-checked, so the gold update still happens
				// when the top bar is not open.
				TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
				if(topUI != null)
				{
					topUI.ValueChange(ItemIndexType.GOLD, get_gold);
				}				
			}
		}
		else 
		{
			ShowErrorMessage(null);
		}
	}
}
