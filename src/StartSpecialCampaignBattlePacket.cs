/// <summary>
/// Sends the request to start a special campaign battle; the reply carries no data to read, and any
/// error returns the player to the main scene after the message.
/// </summary>
public class StartSpecialCampaignBattlePacket : Packet
{
    public StartSpecialCampaignBattlePacket()
    {
        PacketID = PacketType.Req_Special_Start_Campaign_Battle;
        ResID = PacketType.Res_Special_Start_Campaign_Battle;
    }

    public StartSpecialCampaignBattlePacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
            return;
        ShowErrorMessage(delegate
        {
            AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
            MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
        });
    }
}
