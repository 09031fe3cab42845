/*
 * Reports a finished hero tower battle with the progress UID, the win flag as 1 or 0, the time and
 * both sides' HP arrays. On an error reply, the error handler's callback returns the player to the
 * main scene opened at the hero tower; success changes nothing here.
 */
using Boomlagoon.JSON;

public class EndHeroTowerBattlePacket : Packet
{	
	public EndHeroTowerBattlePacket(bool result, double[] my_rh, double[] ou_rh, int time)
	{
		AddValue("puid", MonoSingleton<UserInfo>.Instance.ProgressUID);
		AddValue("result", (result)? 1 : 0);
		AddValue("time", time);
		JSONArray my_array = new JSONArray();
		// Only indices 0 to 4 are sent, so each HP array needs at least five entries; extras are
		// ignored.
		for(int i = 0; i < 5; ++ i)
		{
			my_array.Add(my_rh[i]);
		}
		AddArray("my_rh", my_array);
			
		JSONArray ou_array = new JSONArray();
		for(int i = 0; i < 5; ++ i)
		{
			ou_array.Add(ou_rh[i]);
		}
		AddArray("ou_rh", ou_array);
		
		PacketID = PacketType.Req_End_Hero_Tower_Battle;
		ResID = PacketType.Res_End_Hero_Tower_Battle;
	}
	
	public EndHeroTowerBattlePacket(Packet packet) : base(packet.DataByte, packet.PacketID)
	{
		ErrorCode = GetValueToInt("error", true);
		if(ErrorCode != 0)
		{
			ShowErrorMessage((ok)=>
			{
				TempValue.FirstOpenType = TempValue.OpenUIType.HERO_TOWER;
		        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.HERO_TOWER);
			});
		}
	}
}
