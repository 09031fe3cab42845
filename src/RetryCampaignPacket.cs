/*
 * Pays for continuing a campaign attempt. On success the server reports one item index, the amount
 * used and its new total. The total replaces the local count, the top bar shows the negated usage
 * under that item's type, and item 1002 also logs the amount to analytics. On error, dismissing
 * the message returns to the main scene.
 */
using UnityEngine;

public class RetryCampaignPacket : Packet
{
	public RetryCampaignPacket()
	{
		this.PacketID = PacketType.Req_Retry_Campaign;
		this.ResID = PacketType.Res_Retry_Campaign;
	}

	public RetryCampaignPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode == 0)
		{
			int itemIndex = base.GetValueToInt("uii", true);
			int usedCount = base.GetValueToInt("uiq", true);
			int totalCount = base.GetValueToInt("tiq", true);
			MonoSingleton<UserInfo>.Instance.SetItemCount(true, itemIndex, totalCount);
			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
			if (topUI != null)
			{
				topUI.ValueChange((ItemIndexType)itemIndex, -usedCount);
			}
			if (itemIndex == 1002)
			{
				GameAnalytics.traceEvent("다이아몬드 사용", "이어하기", "모험", string.Empty, (double)usedCount);
			}
		}
		else
		{
			base.ShowErrorMessage(delegate(bool ok)
			{
				AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
			});
		}
	}
}
