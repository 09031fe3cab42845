/*
 * Starts a special campaign run and loads its contents from the reply. The request sends ci, di
 * and a 0/1 path-change flag. On success the response stores the progress id later sent with the
 * reward request, the gd flag in TempValue.IsGold_x2, the spent cost, the event types and the
 * items per event. Parsing_Events must run before Parsing_Getitems because each item takes its
 * event type from EventList at the same position.
 */
using Boomlagoon.JSON;

public class StartSpecialCampaignPacket : Packet
{
    /// <summary>
    /// Null until a reply with an events array has been parsed.
    /// </summary>
    public int[] EventList { get; private set; }

    public StartSpecialCampaignPacket(int ci, int di, bool isChangePath)
    {
        AddValue("ci", ci);
        AddValue("di", di);
        AddValue("cp", (isChangePath ? 1 : 0));
        PacketID = PacketType.Req_Start_Special_Campaign;
        ResID = PacketType.Res_Start_Special_Campaign;
    }

    public StartSpecialCampaignPacket(Packet packet, bool isChangePath) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error");
        if (ErrorCode == 0)
        {
            // The entry analytics event is skipped when only the path changes.
            if (!isChangePath)
                GameAnalytics.traceEvent("입장", "스페셜모험", string.Empty, string.Empty, 1);
            MonoSingleton<UserInfo>.Instance.ProgressUID = GetValueToLong("puid");
            TempValue.IsGold_x2 = GetValueToBool("gd", false);
            Parsing_Goods(packet.PauseTime);
            Parsing_Events();
            Parsing_Getitems();
        }
        else
        {
            // Errors on the main scene or during a path change only show the message; anywhere
            // else the message returns the player to the main scene.
            if (MonoSingleton<SceneManager>.Instance.GetCurrScene == SceneManager.SceneType.MainScene || isChangePath)
                ShowErrorMessage(null);
            else
                ShowErrorMessage(delegate
                {
                    AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
                    MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
                });
        }
    }

    private void Parsing_Goods(long pauseTime)
    {
        var itemType = GetValueToInt("uii");
        var itemCost = GetValueToInt("uiq");
        var totalCost = GetValueToInt("tiq");
        MonoSingleton<UserInfo>.Instance.SetItemCount(true, itemType, totalCost);
        // Stamina-type items also restart their stamina timer from eta_i minus the pause time.
        if (MonoSingleton<UserInfo>.Instance.IsStamina(itemType))
        {
            var staminaTime = GetValueToInt("eta_i", false);
            MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, itemType, (long)staminaTime- pauseTime, null);
        }
        var TopUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
        if (TopUI != null)
            TopUI.ValueChange((ItemIndexType)itemType, -itemCost);
    }

    private void Parsing_Events()
    {
        var eventArray = GetJSONArray("events");
        if (eventArray != null)
        {
            EventList = new int[eventArray.Length];
            for (int i = 0; i < eventArray.Length; i++)
            {
                var jSONObject = eventArray[i].Obj;
                EventList[i] = (int)jSONObject.GetInt("type");
            }
        }
    }

    private void Parsing_Getitems()
    {
        // Cleared even when gi is missing, so events from an earlier run never carry over.
        MonoSingleton<AdventureManager>.Instance.GetEventList.Clear();
        var getItemArray = GetJSONArray("gi");
        if (getItemArray != null)
        {
            for (int i = 0; i < getItemArray.Length; i++)
            {
                var jSONObject = getItemArray[i].Obj;
                EventData eventData = new EventData();
                // Item i takes its type from event i, so gi entries must line up one to one with
                // events.
                eventData.eventType = (Adventure_EventType)EventList[i];
                eventData.eventValue = (int)jSONObject.GetInt("ii");
                eventData.getCount = (int)jSONObject.GetInt("iq");
                MonoSingleton<AdventureManager>.Instance.GetEventList.Add(eventData);
            }
        }
    }
}
