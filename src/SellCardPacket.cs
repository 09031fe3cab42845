/*
 * Sells several cards in one request, sending their unique and card indices as two parallel arrays
 * in enumeration order. On success the local gold is replaced with the server's total, and the top
 * bar shows get_gold as a gain.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

public class SellCardPacket : Packet
{
	public SellCardPacket(IEnumerable<UserCardInfo> ucis)
	{
		JSONArray uidArray = new JSONArray();
		JSONArray indexArray = new JSONArray();
		foreach (UserCardInfo current in ucis)
		{
			uidArray.Add(current.UniqueIndex);
			indexArray.Add((long)current.CardIndex);
		}
		this.AddValue("card_uid", uidArray);
		this.AddValue("card_index", indexArray);
		this.PacketID = PacketType.Req_Sell_Card;
		this.ResID = PacketType.Res_Sell_Card;
	}

	public SellCardPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode == 0)
		{
			int getGold = base.GetValueToInt("get_gold", true);
			int totalGold = base.GetValueToInt("total_gold", true);
			MonoSingleton<UserInfo>.Instance.Gold = totalGold;
			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
			topUI.ValueChange(ItemIndexType.GOLD, getGold);
		}
		else
		{
			base.ShowErrorMessage(null);
		}
	}
}
