/*
 * Registers a store purchase with the server: the request carries the running market type and the
 * item index. A successful reply exposes TUID and DP, the values VerifyTransactionPacket later
 * takes as tuid and dp.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class RegisterTransactionPacket : Packet
{
	public long TUID							{ get; private set; }
	public string DP							{ get; private set; }

	public RegisterTransactionPacket(int sii)
	{
		AddValue("store", (int)MonoSingleton<GameSetting>.Instance.MarketType);				// 현재 구동 중인 마켓 타입
		AddValue("sii", sii);																// 거래소에서의 아이템 인덱스

		this.PacketID	= PacketType.Req_Register_Transaction;
		this.ResID		= PacketType.Res_Register_Transaction;
	}

	public RegisterTransactionPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt("error");
		if(this.ErrorCode == 0)
		{
			this.TUID = GetValueToLong("tuid");
			this.DP = GetValueToString("dp");
		}
		else
			ShowErrorMessage();
	}
}
