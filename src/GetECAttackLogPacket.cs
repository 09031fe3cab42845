/*
 * Fetches one page of a participant's attack log in an empire conquest room. Reply entries are
 * appended to a list the caller owns and may reuse across pages, and IsEOF carries the reply's eof
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class S_ECAttackLog
{
	public int no;
	/// <summary>
	/// Slots with no matching ci entry stay 0.
	/// </summary>
	public int[] card_index = new int[5];
	public int damage;
}

public class GetECAttackLogPacket : Packet
{
	public GetECAttackLogPacket( long duid, S_ECDetailUserInfo info, int page ) 
	{
		AddValue("duid",	(JSONValue)duid );
		AddValue("pui",		(JSONValue)info.uid );
		AddValue("pgno",	(JSONValue)info.gno );
		AddValue("page",	(JSONValue)page );

		PacketID = PacketType.Req_Get_EC_Battle_Participant_Attack_Log;
		ResID = PacketType.Res_Get_EC_Battle_Participant_Attack_Log;
		mIsShowWait = true;
	}

	public GetECAttackLogPacket( Packet packet, List<S_ECAttackLog> list ) : base( packet.DataByte, packet.PacketID )
	{
		ErrorCode = GetValueToInt("error");
		// On error nothing is shown, nothing is added to the list, and IsEOF stays false.
		if (ErrorCode == 0)
		{
			var attackLog = GetJSONArray("log");
			if (attackLog != null)
			{
				for (int i = 0; i < attackLog.Length; ++i)
				{
					var data = new S_ECAttackLog();
					var obj = attackLog[i].Obj;

					data.no	= obj.GetInt("no");
					var cardIndex = obj.GetArray("ci");
					if (cardIndex != null)
					{
						for (int j = 0; j < cardIndex.Length; ++j)
						{
							data.card_index[j] = (int)cardIndex[j].Long;
						}
					}
					data.damage = obj.GetInt("dd");

					list.Add( data );
				}
			}

			IsEOF = GetValueToBool("eof");
		}
	}

	public bool IsEOF;
}
