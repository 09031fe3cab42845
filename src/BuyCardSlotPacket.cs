/*
 * Requests one more hero card slot, sending the current slot count and cash balance, then applies
 * the reply. On status 0 it stores the server's cash and slot-bonus totals, shows the cash spent
 * on the top bar, updates a hero challenge and logs analytics. Status 1 shows the max-slot notice.
 */
using UnityEngine;

public class BuyCardSlotPacket : Packet
{
	public int Status
	{
		get;
		private set;
	}

	public BuyCardSlotPacket()
	{
		this.AddValue("ccs", (long)MonoSingleton<UserInfo>.Instance.CardSlot);
		this.AddValue("cc", (long)MonoSingleton<UserInfo>.Instance.Cash);
		this.PacketID = PacketType.Req_Buy_Card_Slot;
		this.ResID = PacketType.Res_Buy_Card_Slot;
	}

	public BuyCardSlotPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode == 0)
		{
			this.Status = base.GetValueToInt("status", true);
			if (this.Status == 0)
			{
				// use_cash is only the amount spent, shown negated on the top bar; total_cash
				// replaces the local balance outright.
				int useCash = base.GetValueToInt("use_cash", true);
				MonoSingleton<UserInfo>.Instance.Cash = base.GetValueToInt("total_cash", true);
				MonoSingleton<UserInfo>.Instance.CSB = base.GetValueToInt("total_card_slot_bonus", true);
				TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
				if (topUI != null)
				{
					topUI.ValueChange(ItemIndexType.DIAMOND, -useCash);
				}
				MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 4, AchievementEventType.eHC_4D_ADD_HERO_SLOT, 1);
				GameAnalytics.traceEvent("다이아몬드 사용", "영웅관리", "영웅 슬롯 확장", string.Empty, (double)useCash);
			}
			else if (this.Status == 1)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_Max_Hero_Slot, 2f);
			}
		}
		else
		{
			base.ShowErrorMessage(null);
		}
	}
}
