/// <summary>
/// Sends a transaction uid and dp string to cancel a transaction; the response only checks error
/// and shows the error message when it is nonzero.
/// </summary>
public class CancelTransactionPacket : Packet
{
	public CancelTransactionPacket(long tuid, string dp)
	{
		/* Parameter */
		AddValue("tuid", tuid);
		AddValue("dp", dp);
		
		/* 패킷 종류 */
		PacketID = PacketType.Req_Cancel_Transaction;
		ResID = PacketType.Res_Cancel_Transaction;
	}
	
	public CancelTransactionPacket(Packet packet)
		: base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error");
		
		if (ErrorCode != 0)
		{
			ShowErrorMessage();
		}
	}
}
