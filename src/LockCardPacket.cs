/*
 * Sends a card's unique index and the wanted lock flag. On success it copies the lock state
 * returned by the server onto the given card, rather than the requested one.
 */
using UnityEngine;

public class LockCardPacket : Packet
{
	public LockCardPacket(long cu, bool isLock)
	{
		this.AddValue("cu", cu);
		this.AddValue("lock", (!isLock) ? 0L : 1L);
		this.PacketID = PacketType.Req_Lock_Card;
		this.ResID = PacketType.Res_Lock_Card;
	}

	public LockCardPacket(Packet packet, UserCardInfo info) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode == 0)
		{
			bool isLocked = base.GetValueToBool("lock", true);
			info.IsLock = isLocked;
		}
		else
		{
			base.ShowErrorMessage(null);
		}
	}
}
