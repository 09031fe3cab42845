/*
 * Defines the campaign event record and the packet that loads the user's campaign events. A
 * successful reply replaces the stored list: it is cleared, then each ace entry becomes an
 * S_CampaignEvent whose remaining time is reduced by the pause time.
 */
using Boomlagoon.JSON;

public class S_CampaignEvent
{
    public long event_uid;
    public int event_type;
    public int event_index;
    public int buff_index;
    public int remain_time;
}

public class GetEventPacket : Packet
{
    public GetEventPacket()
    {
        PacketID = PacketType.Req_Get_Event;
        ResID = PacketType.Res_Get_Event;
    }

    public GetEventPacket(Packet packet, bool isLoading = false) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            MonoSingleton<UserInfo>.Instance.CampaignEventList.Clear();
            Parsing_CampaignEvent(packet.PauseTime);
        }
        else if (isLoading)
            ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
        else
            ShowErrorMessage(null);
    }

    private void Parsing_CampaignEvent(long pauseTime)
    {
        var campaignEventArray = GetJSONArray("ace", false);
        if (campaignEventArray != null)
        {
            for (var i = 0; i < campaignEventArray.Length; i++)
            {
                var jSONObject = campaignEventArray[i].Obj;
                var campaignEvent = new S_CampaignEvent();
                campaignEvent.event_uid = jSONObject.GetLong("eu");
                campaignEvent.event_type = jSONObject.GetInt("er");
                campaignEvent.event_index = jSONObject.GetInt("ei");
                campaignEvent.buff_index = jSONObject.GetInt("bi");
                // E.g. rs of 3600 with a pause of 10 stores 3590.
                campaignEvent.remain_time = jSONObject.GetInt("rs") - (int)pauseTime;
                MonoSingleton<UserInfo>.Instance.AddCampaignEvent(campaignEvent);
            }
        }
    }
}
