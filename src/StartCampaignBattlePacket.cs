/*
 * Requests the start of a campaign battle with no payload. On success nothing in the reply is
 * read. On error, dismissing the message turns off auto-play if it is active, closes its UI and
 * returns to the main scene.
 */
using UnityEngine;

public class StartCampaignBattlePacket : Packet
{
	public StartCampaignBattlePacket()
	{
		this.PacketID = PacketType.Req_Start_Campaign_Battle;
		this.ResID = PacketType.Res_Start_Campaign_Battle;
	}

	public StartCampaignBattlePacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode != 0)
		{
			base.ShowErrorMessage(delegate(bool ok)
			{
				if (TempValue.IsAutoPlay)
				{
					TempValue.IsAutoPlay = false;
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI, true);
				}
				AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
			});
		}
	}
}
