/*
 * Starts a campaign run. The request sends the campaign, the deck, the path-change flag and the
 * auto-play flag. The reply spends energy, restarts the energy timer, stores ProgressUID for the
 * later reward claim and lists the run's event types in EventList. Errors are shown plainly from
 * the main scene or on a path change; anywhere else, dismissing them leaves auto-play and returns
 * to the main scene.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class StartCampaignPacket : Packet
{
	/// <summary>
	/// Stays null when the reply has no "cam_events" array; otherwise it holds one "type" per
	/// event, in reply order.
	/// </summary>
	public int[] EventList
	{
		get;
		private set;
	}

	public StartCampaignPacket(int campaign_index, int deck_num, bool change_path)
	{
		this.AddValue("campaign_index", (long)campaign_index);
		// phase is always sent as 1.
		this.AddValue("phase", 1L);
		this.AddValue("deck_num", (long)deck_num);
		this.AddValue("change_path", change_path ? 1L : 0L);
		this.AddValue("a", (!TempValue.IsAutoPlay) ? 0L : 1L);
		this.PacketID = PacketType.Req_Start_Campaign;
		this.ResID = PacketType.Res_Start_Campaign;
	}

	public StartCampaignPacket(Packet packet, int campaign_index, bool isChangePath) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode == 0)
		{
			if (!isChangePath)
			{
				// Entry analytics are logged only for a fresh start, not for a path change.
				GameAnalytics.traceEvent("입장", "모험", campaign_index.ToString(), string.Empty, 1.0);
			}
			int usedEnergy = base.GetValueToInt("used_cp", true);
			int totalEnergy = base.GetValueToInt("total_cp", true);
			MonoSingleton<UserInfo>.Instance.Energy = totalEnergy;
			TempValue.IsGold_x2 = base.GetValueToBool("gd", false);
			int energyEta = base.GetValueToInt("eta_cp", true);
			// Uses the same energy timer as the reward reply: key 1005, with the ETA minus the
			// packet's PauseTime.
			MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.STAMINA, 1005L, energyEta - packet.PauseTime, null);
			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
			if (topUI != null)
			{
				topUI.ValueChange(ItemIndexType.ENERGY, -usedEnergy);
			}
			MonoSingleton<UserInfo>.Instance.ProgressUID = base.GetValueToLong("puid", true);
			JSONArray eventArray = base.GetJSONArray("cam_events", true);
			if (eventArray != null)
			{
				this.EventList = new int[eventArray.Length];
				for (int i = 0; i < eventArray.Length; i++)
				{
					JSONObject obj = eventArray[i].Obj;
					this.EventList[i] = obj.GetInt("type", true);
				}
			}
		}
		else if (MonoSingleton<SceneManager>.Instance.GetCurrScene == SceneManager.SceneType.MainScene || isChangePath)
		{
			base.ShowErrorMessage(null);
		}
		else
		{
			base.ShowErrorMessage(delegate(bool ok)
			{
				if (TempValue.IsAutoPlay)
				{
					TempValue.IsAutoPlay = false;
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI, true);
				}
				// Persistence is set only when the current scene is not TempScene.
				if (MonoSingleton<SceneManager>.Instance.GetCurrScene != SceneManager.SceneType.TempScene)
				{
					AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
				}
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
			});
		}
	}
}
