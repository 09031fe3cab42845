/// <summary>
/// Sends the step reached in a special campaign run. A successful reply stores giq as the adventure
/// manager's item count, which Add_BossReward later copies into the boss event's count; errors
/// return the player to the main scene.
/// </summary>
public class UpdateSpecialCampaignProgressPacket : Packet
{
    public UpdateSpecialCampaignProgressPacket(int step)
    {
        AddValue("s", step);
        PacketID = PacketType.Req_Update_Special_Campaign_Progress;
        ResID = PacketType.Res_Update_Special_Campaign_Progress;
    }

    public UpdateSpecialCampaignProgressPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
            MonoSingleton<AdventureManager>.Instance.GetItemCount = GetValueToInt("giq", false);
        else
            ShowErrorMessage(delegate
            {
                AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
            });
    }
}
