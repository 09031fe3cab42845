/// <summary>
/// Turns a server error reply into an error log entry and, in most cases, a dialog for the user.
/// Error first checks for two app-wide codes, which end or reset the application; for any other
/// code it asks GetMessage for a message tied to the response packet type. GetMessage maps known
/// pairs of packet type and code to text from MessageManager. When no pair matches, it falls back
/// to a numeric text that packs both values into one number. All members are static and keep no
/// state between calls.
/// </summary>
public class NetErrorMessage
{
	/// <summary>
	/// Callers pass the response packet type and the server's error code. The callback reaches the
	/// dialog only on the per-packet path, so the two app-wide branches ignore it and supply their
	/// own close action.
	/// </summary>
	public static void Error(PacketType pType, int iErrorCode, System.Action<bool> callback = null)
	{
		// Codes 60000 through 69999 inclusive are handled alike whatever pType is. For example,
		// 65012 lands here, while 70000 falls to the general path.
		if (iErrorCode >= 60000 && iErrorCode < 70000)
		{
			// The text is looked up once and reused for both the log entry and the dialog.
			string message = MessageManager.GetMessage(MessageID.eDuplicateAccess);
			LogManager.Log(UnityEngine.LogType.Error, message, new object[0]);
			// Closing this dialog calls EndApplication, so the session cannot continue after a
			// duplicate-access code.
			MonoSingleton<UIManager>.Instance.ShowDialog(message, MonoSingleton<GameManager>.Instance.EndApplication, false);
		}
		else if (iErrorCode == 80000)
		{
			// Only exactly 80000 takes this branch. Unlike the range above, closing its dialog
			// calls ResetApp instead of ending the application.
			string message = MessageManager.GetMessage(MessageID.eError_Sequance);
			LogManager.Log(UnityEngine.LogType.Error, MessageManager.GetMessage(MessageID.eError_Sequance), new object[0]);
			MonoSingleton<UIManager>.Instance.ShowDialog(message, MonoSingleton<GameManager>.Instance.ResetApp, false);
		}
		else
		{
			// Any other code, including 0 and negatives, goes through the per-packet lookup, which
			// supplies its own numeric fallback text.
			string message = NetErrorMessage.GetMessage(pType, iErrorCode);
			// Nothing is shown or logged when the lookup yields null or empty text.
			if (!string.IsNullOrEmpty(message))
			{
				// On this path the dialog is shown before logging, the reverse of the two branches
				// above.
				MonoSingleton<UIManager>.Instance.ShowDialog(message, callback, false);
				LogManager.Log(UnityEngine.LogType.Error, message, new object[0]);
			}
		}
	}

	/// <summary>
	/// A code means something only together with pType, since the same value selects different
	/// messages for different packets. For example, 0x15E (350) gives the maintenance message for
	/// Res_Login but the expired-sale message for Res_Register_Transaction.
	/// </summary>
	private static string GetMessage(PacketType pType, int iErrorCode)
	{
		// Starts empty, so an unmatched type, an unmatched code or an empty result from
		// MessageManager all reach the numeric fallback at the end.
		string text = string.Empty;
		switch (pType)
		{
		case PacketType.Res_Login:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eIDPasswordError);
			}
			else if (iErrorCode == 0x15E)
			{
				text = MessageManager.GetMessage(MessageID.eServer_Maintenance);
			}
			break;
		case PacketType.Res_Init_Data:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eCharacterCreateFailed);
			}
			break;
		// Decimal codes are used here; 350 is the same value that other cases write as 0x15E.
		case PacketType.Res_Complete_Campaign_Immediately:
			if (iErrorCode == 305)
			{
				text = MessageManager.GetMessage(MessageID.eRequireApplyHero);
			}
			else if (iErrorCode == 350)
			{
				text = MessageManager.GetMessage(MessageID.eNotClear_Chapter);
			}
			else if (iErrorCode == 351)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Complete_Immediately);
			}
			else if (iErrorCode == 352)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Energy);
			}
			break;
		case PacketType.Res_Upgrade_Skill_Level:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Gold);
			}
			break;
		case PacketType.Res_Get_User_Level:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eNot_Exist_User);
			}
			break;
		case PacketType.Res_Register_Transaction:
			if (iErrorCode == 0x15E)
			{
				text = MessageManager.GetMessage(MessageID.eExpire_Sale_Time);
			}
			break;
		case PacketType.Res_Sell_Equipments:
			// 0x12E is 302, so both 302 and 305 produce the same sell-count message.
			if (iErrorCode == 0x12E || iErrorCode == 305)
			{
				text = MessageManager.GetMessage(MessageID.eExceeding_Sell_Count);
			}
			break;
		case PacketType.Res_Upgrade_Card_Grade:
			if (iErrorCode == 352)
			{
				text = MessageManager.GetMessage(MessageID.eError_Material_Hero_Grade);
			}
			break;
		// The admin purchase shares the regular purchase's code table through case fall-through.
		case PacketType.Res_Purchase_Shop_Item:
		case PacketType.Res_Admin_Purchase_Shop_Item:
			// Only the five consecutive codes 301 to 305 have messages; any other code falls
			// through with empty text.
			switch (iErrorCode)
			{
			case 301:
				text = MessageManager.GetMessage(MessageID.eError_Not_Exist_Package);
				break;
			case 302:
				text = MessageManager.GetMessage(MessageID.eError_Invalid_Package);
				break;
			case 303:
				text = MessageManager.GetMessage(MessageID.eError_Not_Exist_ShopItem);
				break;
			case 304:
				text = MessageManager.GetMessage(MessageID.eError_Invalid_ShopItem);
				break;
			case 305:
				text = MessageManager.GetMessage(MessageID.eError_BuyProcess);
				break;
			}
			break;
		// 0x15E and 0x15F (350 and 351) both produce the validation-code message.
		case PacketType.Res_Main:
			if (iErrorCode == 0x15E || iErrorCode == 0x15F)
			{
				text = MessageManager.GetMessage(MessageID.eError_App_ValidationCode);
			}
			break;
		// The auto-play VIP message is code 304 here, while Res_Start_Campaign uses 0x137 (311)
		// for the same message.
		case PacketType.Res_Start_Dungeon:
			switch (iErrorCode)
			{
			case 1:
				text = MessageManager.GetMessage(MessageID.eCant_Enter_Level);
				break;
			case 4:
				text = MessageManager.GetMessage(MessageID.eError_End_Daily_Auto_Play);
				break;
			case 304:
				text = MessageManager.GetMessage(MessageID.eError_Not_Auto_Play_VIP_Level);
				break;
			case 0x15E:
				text = MessageManager.GetMessage(MessageID.eNotEnough_Key);
				break;
			}
			break;
		case PacketType.Res_End_Dungeon:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Dungeon);
				break;
			}
			break;
		case PacketType.Res_Request_Dungeon_Reward:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Dungeon);
				break;
			}
			break;
		case PacketType.Res_Retry_Dungeon:
			// Codes 1, 3 and 5 all map to the same shortage message. Res_Retry_Campaign uses the
			// same mapping with a campaign message for 300.
			if (iErrorCode == 1 || iErrorCode == 3 || iErrorCode == 5)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Continue_Goods);
			}
			else if (iErrorCode == 300)
			{
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Dungeon);
			}
			break;
		case PacketType.Res_Giveup_Dungeon:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Dungeon);
				break;
			}
			break;
		case PacketType.Res_Buy_Card_Slot:
			switch (iErrorCode)
			{
			case 0x15E:
				text = MessageManager.GetMessage(MessageID.eNotEnough_Cash);
				break;
			}
			break;
		case PacketType.Res_Buy_Hiddenshop_Item:
			if (iErrorCode == 2)
			{
				text = MessageManager.GetMessage(MessageID.eNot_Exist_Item);
			}
			else if (iErrorCode == 4 || iErrorCode == 6)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Goods);
			}
			break;
		case PacketType.Res_Start_Abyss_Tower:
			switch (iErrorCode)
			{
			case 0x15E:
				text = MessageManager.GetMessage(MessageID.eNotEnough_Key);
				break;
			case 0x15F:
				text = MessageManager.GetMessage(MessageID.eAbyssTower_Error_Level);
				break;
			case 0x160:
				text = MessageManager.GetMessage(MessageID.eAbyssTower_Error_Already_Clear);
				break;
			}
			break;
		case PacketType.Res_End_Abyss_Tower_Battle:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eAbyssTower_Error_ProgressInfo);
				break;
			}
			break;
		case PacketType.Res_Request_Abyss_Tower_Reward:
			switch (iErrorCode)
			{
			case 0x15E:
				text = MessageManager.GetMessage(MessageID.eAbyssTower_Error_ProgressInfo);
				break;
			case 0x15F:
				text = MessageManager.GetMessage(MessageID.eAbyssTower_Error_NotCompleted);
				break;
			case 0x160:
				text = MessageManager.GetMessage(MessageID.eAbyssTower_Error_Already_Giveup);
				break;
			case 0x161:
				text = MessageManager.GetMessage(MessageID.eAbyssTower_Error_Already_GetReward);
				break;
			}
			break;
		case PacketType.Res_Start_Hero_Tower:
			switch (iErrorCode)
			{
			case 0x15E:
				text = MessageManager.GetMessage(MessageID.eHeroTower_Error_Level);
				break;
			case 0x15F:
				text = MessageManager.GetMessage(MessageID.eHeroTower_Error_NotUse);
				break;
			case 0x160:
				text = MessageManager.GetMessage(MessageID.eHeroTower_Error_Already_Clear);
				break;
			case 0x161:
				text = MessageManager.GetMessage(MessageID.eHeroTower_Error_NotReady);
				break;
			}
			break;
		case PacketType.Res_Update_Campaign_Progress:
			if (iErrorCode == 300)
			{
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Campaign);
			}
			break;
		case PacketType.Res_End_Campaign_Battle:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Campaign);
				break;
			}
			break;
		case PacketType.Res_Request_Campaign_Reward:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Campaign);
				break;
			}
			break;

		// Mirrors the Google login case below: code 1 is a generic login failure, and 301 or 302
		// (0x12D, 0x12E) get the provider-specific message.
		case PacketType.Res_Login_Naver_User:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eLoginFailed);
			}
			else if (iErrorCode == 0x12D || iErrorCode == 0x12E)
			{
				text = MessageManager.GetMessage(MessageID.eError_Naver_Login);
			}
			break;
		case PacketType.Res_Request_Achievement_Reward:
			if (iErrorCode == 0x15E)
			{
				text = MessageManager.GetMessage(MessageID.eError_Not_Completed_Achievement);
			}
			else if (iErrorCode == 0x15F)
			{
				text = MessageManager.GetMessage(MessageID.eError_Already_AchievementReward);
			}
			break;
		case PacketType.Res_Login_Google_User:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eLoginFailed);
			}
			else if (iErrorCode == 0x12D || iErrorCode == 0x12E)
			{
				text = MessageManager.GetMessage(MessageID.eError_Google_Login);
			}
			break;
		// 0x12C is 300, 0x135 is 309, 0x137 is 311 and 0x2712 is 10002. Only these six codes have
		// messages for this packet.
		case PacketType.Res_Start_Campaign:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eNot_Clear_Prev_Chapter);
			}
			else if (iErrorCode == 4)
			{
				text = MessageManager.GetMessage(MessageID.eError_End_Daily_Auto_Play);
			}
			else if (iErrorCode == 0x12C)
			{
				text = MessageManager.GetMessage(MessageID.eAlreadyProgress);
			}
			else if (iErrorCode == 0x135)
			{
				text = MessageManager.GetMessage(MessageID.eRequireApplyHero);
			}
			else if (iErrorCode == 0x137)
			{
				text = MessageManager.GetMessage(MessageID.eError_Not_Auto_Play_VIP_Level);
			}
			else if (iErrorCode == 0x2712)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Energy);
			}
			break;
		case PacketType.Res_Giveup_Campaign:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Campaign);
				break;
			}
			break;
		case PacketType.Res_Retry_Campaign:
			if (iErrorCode == 1 || iErrorCode == 3 || iErrorCode == 5)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Continue_Goods);
			}
			else if (iErrorCode == 300)
			{
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_Campaign);
			}
			break;
		case PacketType.Res_Refresh_WorldConquest_Opponents:
			switch (iErrorCode)
			{
			case 0x15E:
				text = MessageManager.GetMessage(MessageID.eNotEnough_Cash);
				break;
			}
			break;
		case PacketType.Res_Start_WorldConquest_Battle:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eCant_Enter_Level);
			}
			else if (iErrorCode == 5)
			{
				text = MessageManager.GetMessage(MessageID.eAlready_Change_Region);
			}
			else if (iErrorCode == 0x12E)
			{
				text = MessageManager.GetMessage(MessageID.eAlready_Process_WC);
			}
			else if (iErrorCode == 0x15E)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Sword);
			}
			break;
		case PacketType.Res_End_WorldConquest_Battle:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eNotFound_Process_WC);
				break;
			}
			break;
		case PacketType.Res_Save_WorldConquest_Defend_Deck:
			switch (iErrorCode)
			{
			case 0x15F:
				text = MessageManager.GetMessage(MessageID.eError_Card_Continent);
				break;
			}
			break;
		case PacketType.Res_Upgrade_Equipment:
			if (iErrorCode == 1)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Gold);
			}
			break;
		// 0x7D5 is 2005, the only code with a message for this packet.
		case PacketType.Res_Start_EC_Battle:
			if (iErrorCode == 0x7D5)
			{
				text = MessageManager.GetMessage(MessageID.eError_Already_Help_Friend);
			}
			break;
		case PacketType.Res_Open_EC:
			if (iErrorCode == 0x15F)
			{
				text = MessageManager.GetMessage(MessageID.eAlready_EmpireConquest);
			}
			else if (iErrorCode == 0x161)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Goods);
			}
			break;
		case PacketType.Res_Start_Special_Campaign:
			if (iErrorCode == 0x15E)
			{
				text = MessageManager.GetMessage(MessageID.eNotEnough_Energy);
			}
			break;
		case PacketType.Res_End_Special_Campaign_Battle:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eError_NotFound_CampaignInfo);
				break;
			}
			break;
		case PacketType.Res_Giveup_Special_Campaign:
			switch (iErrorCode)
			{
			case 300:
				text = MessageManager.GetMessage(MessageID.eError_NotFound_CampaignInfo);
				break;
			}
			break;
		}
		// Reached after the switch whether or not a case matched.
		if (string.IsNullOrEmpty(text))
		{
			// Packs the type into the digits above the lowest five. For example, pType value 12
			// with code 7 gives 1200007. A code of 100000 or more carries into the type digits.
			// Because the multiplication is plain int arithmetic, a large enum value would wrap
			// around under C#'s default unchecked context.
			int code = (int)pType * 100000 + iErrorCode;
			// Produces text such as "ErrorCode : 1200007", so the user still sees both values when
			// no message is mapped.
			text = string.Format("ErrorCode : {0}", code);
		}
		// The result is never null or empty: it is either a mapped message or the numeric fallback
		// text.
		return text;
	}

	/// <summary>
	/// Nothing is set up here; every other member is static, so callers use NetErrorMessage.Error
	/// without an instance.
	/// </summary>
	public NetErrorMessage()
	{
	}
}
