/*
 * Builds the request that ends an empire conquest battle and reads the reply. A successful reply
 * exposes total_dd as TotalPoint and clears ProgressUID; an error sends the player back to the
 * main scene.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class EndECPacket : Packet
{
	public int TotalPoint { get; private set; }

	public EndECPacket( int dd, int[] rh_delta )
	{
		AddValue("puid",	(JSONValue)MonoSingleton<UserInfo>.Instance.ProgressUID);
		AddValue("dd", 		(JSONValue)dd);

		var rhArray = new JSONArray();
		// Only rh_delta[0] to rh_delta[4] are sent, packed into one JSON array.
		for (int i = 0; i < 5; ++i)
		{
			rhArray.Add( (JSONValue)rh_delta[i] );
		}
		AddValue("rh_delta",	(JSONValue)rhArray);

		PacketID = PacketType.Req_End_EC_Battle;
		ResID = PacketType.Res_End_EC_Battle;
	}

	public EndECPacket( Packet packet ) : base( packet.DataByte, packet.PacketID )
	{
		ErrorCode = GetValueToInt("error");
		if (ErrorCode == 0)
		{
			TotalPoint = GetValueToInt("total_dd");
			MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
		}
		else
		{
			ShowErrorMessage( (ok) => {
				TempValue.FirstOpenType = TempValue.OpenUIType.EMPIRE_CONQUEST;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.EMPIRE_CONQUEST);
			});
		}
	}
}
