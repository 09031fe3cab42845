/*
 * Raises a card's break-limit by one, consuming material cards, and applies the server's reply.
 * The first constructor fills the request. The second parses the response and, on status 0, syncs
 * gold and one item's total, shows the gold spent on the top bar, then fires achievements for the
 * new level. Status 1 and 2 show the not-enough-gold and not-enough-materials notices.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

public class BreakLimitCardPacket : Packet
{
	public int Status
	{
		get;
		private set;
	}

	/// <summary>
	/// Each material card adds its card index to "mci" and its unique index to "mcu" at the same
	/// position, so the two arrays stay parallel.
	/// </summary>
	public BreakLimitCardPacket(UserCardInfo card, List<UserCardInfo> subList)
	{
		this.AddValue("bcu", card.UniqueIndex);
		this.AddValue("bci", (long)card.CardIndex);
		// Sends the target level, not the current one: a card at break-limit 2 requests 3.
		this.AddValue("bll", (long)(card.BreakLimitCount + 1));
		JSONArray materialIndexArray = new JSONArray();
		JSONArray materialUidArray = new JSONArray();
		for (int i = 0; i < subList.Count; i++)
		{
			materialIndexArray.Add((long)subList[i].CardIndex);
			materialUidArray.Add(subList[i].UniqueIndex);
		}
		this.AddValue("mci", materialIndexArray);
		this.AddValue("mcu", materialUidArray);
		this.PacketID = PacketType.Req_Break_Limit_Card;
		this.ResID = PacketType.Res_Break_Limit_Card;
	}

	/// <summary>
	/// Expects card to still hold its pre-break BreakLimitCount, since UpdateAchievement adds one
	/// to it again.
	/// </summary>
	public BreakLimitCardPacket(Packet packet, UserCardInfo card) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode == 0)
		{
			this.Status = base.GetValueToInt("status", true);
			if (this.Status == 0)
			{
				int totalGold = base.GetValueToInt("total_gold", true);
				// The spend is the local balance minus the server total, and it must be taken
				// before Gold is overwritten: 5000 held and total_gold 3200 give 1800, shown as
				// -1800.
				int usedGold = MonoSingleton<UserInfo>.Instance.Gold - totalGold;
				MonoSingleton<UserInfo>.Instance.Gold = totalGold;
				TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, true) as TopUI;
				topUI.ValueChange(ItemIndexType.GOLD, -usedGold);
				int itemIndex = base.GetValueToInt("uii", true);
				int totalCount = base.GetValueToInt("tiq", true);
				MonoSingleton<UserInfo>.Instance.SetItemCount(true, itemIndex, totalCount);
				this.UpdateAchievement(card);
			}
			else if (this.Status == 1)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Gold, 2f);
			}
			else if (this.Status == 2)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Stuff, 2f);
			}
		}
		else
		{
			base.ShowErrorMessage(null);
		}
	}

	/// <summary>
	/// New levels 1 to 5 fire level-specific achievements, and level 5 also checks birth grade 5 or
	/// 1. Other levels fire none, but both GPGSManager increments run on every call.
	/// </summary>
	private void UpdateAchievement(UserCardInfo card)
	{
		int breakLimitCount = card.BreakLimitCount + 1;
		switch (breakLimitCount)
		{
		case 1:
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_HAVE_BREAK_LIMIT_HERO1, 1);
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_HAVE_BREAK_LIMIT_10HERO, 1);
			break;
		case 2:
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_HAVE_BREAK_LIMIT_HERO2, 1);
			break;
		case 3:
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_HAVE_BREAK_LIMIT_HERO3, 1);
			break;
		case 4:
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_HAVE_BREAK_LIMIT_HERO4, 1);
			break;
		case 5:
			MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_HAVE_BREAK_LIMIT_HERO5, 1);
			if (card.GetCardInfo.birth_grade == 5)
			{
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_HAVE_BREAK_LIMIT_5ON5STAR, 1);
			}
			else if (card.GetCardInfo.birth_grade == 1)
			{
				MonoSingleton<AchManager>.Instance.Update_Achievement(true, AchievementEventType.eSPECIAL_DDT_BL_5ON1STAR, 1);
			}
			break;
		}
		MonoSingleton<GPGSManager>.Instance.Achievement_Increment("<GPGS_ACHIEVEMENT_ID_1>", 1);
		MonoSingleton<GPGSManager>.Instance.Achievement_Increment("<GPGS_ACHIEVEMENT_ID_2>", 1);
	}
}
