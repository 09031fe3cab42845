/*
 * Requests abandoning the current campaign and handles the reply. Building the request marks
 * AdventureManager as given up. Handling the reply clears ProgressUID before the error check, so
 * it is cleared even on failure, and an error message leads back to the main scene.
 */
using UnityEngine;

public class GiveUpCampaignPacket : Packet
{
    public GiveUpCampaignPacket()
    {
        MonoSingleton<AdventureManager>.Instance.IsGiveUp = true;
        PacketID = PacketType.Req_Giveup_Campaign;
        ResID = PacketType.Res_Giveup_Campaign;
    }

    public GiveUpCampaignPacket(Packet packet)
        : base(packet.DataByte, packet.PacketID)
    {
        //켐패임을 포기한다!!
        MonoSingleton<UserInfo>.Instance.ProgressUID = 0;

        ErrorCode = GetValueToInt("error");
        if (ErrorCode != 0)
        {
            ShowErrorMessage(delegate
            {
                AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
            });
        }
    }
}
