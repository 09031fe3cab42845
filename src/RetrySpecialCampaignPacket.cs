/// <summary>
/// Asks the server to continue a special campaign run and applies the cost from its reply. On
/// success the item's new total is stored and the top UI shows the spent amount as a negative
/// change; on error the message returns the player to the main scene.
/// </summary>
public class RetrySpecialCampaignPacket : Packet
{
    public RetrySpecialCampaignPacket()
    {
        PacketID = PacketType.Req_Retry_Special_Campaign;
        ResID = PacketType.Res_Retry_Special_Campaign;
    }

    public RetrySpecialCampaignPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            var itemType = GetValueToInt("uii");
            var itemCost = GetValueToInt("uiq");
            var totalCost = GetValueToInt("tiq");
            MonoSingleton<UserInfo>.Instance.SetItemCount(true, itemType, totalCost);
            var TopUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
            if (TopUI != null)
                TopUI.ValueChange((ItemIndexType)itemType, -itemCost);
            // The analytics event is sent only for item type 1002.
            if (itemType == 1002)
                GameAnalytics.traceEvent("다이아몬드 사용", "이어하기", "스페셜모험", string.Empty, itemCost);
            return;
        }
        ShowErrorMessage(delegate
        {
            AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
            MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
        });
    }
}
