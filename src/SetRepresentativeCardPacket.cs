/*
 * Sets the user's representative card by its unique index. The reply is only checked for a nonzero
 * error code, which shows the standard error message.
 */
using UnityEngine;

public class SetRepresentativeCardPacket : Packet
{
	public SetRepresentativeCardPacket(long card_uid)
	{
		this.AddValue("card_uid", card_uid);
		this.PacketID = PacketType.Req_Set_Representative_Card;
		this.ResID = PacketType.Res_Set_Representative_Card;
	}

	public SetRepresentativeCardPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode != 0)
		{
			base.ShowErrorMessage(null);
		}
	}
}
