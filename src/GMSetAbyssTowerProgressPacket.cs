/*
 * Sets abyss tower progress for one difficulty and, on success, writes the table index for that
 * difficulty and level into ClearIndex.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GMSetAbyssTowerProgressPacket : Packet
{
	public GMSetAbyssTowerProgressPacket(int diff, int level)
	{
		AddValue("diff", diff);
		AddValue("level", level);

		PacketID = PacketType.Req_Admin_Set_Abyss_Tower_Progress;
		ResID = PacketType.Res_Admin_Set_Abyss_Tower_Progress;
	}

	public GMSetAbyssTowerProgressPacket(Packet packet, int diff, int level) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode == 0)
		{
			AbyssTowerInfo info = AbyssTowerTable.GetAbyssTowerInfo((DifficultyType)diff, level);
			// diff is 1-based here: diff 1 writes ClearIndex[0], so it must lie between 1 and the
			// array length.
			MonoSingleton<UserInfo>.Instance.ATInfo.ClearIndex[diff - 1] = info.index;
		}
		else
		{
			ShowErrorMessage();
		}
	}
}
