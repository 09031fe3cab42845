/*
 * Requests one page of a user's cards. On reply it turns each entry into a UserCardInfo and adds
 * it to the local user's active or archived list, or to another user's list, as chosen by GetType.
 * IsEOF holds the server's end-of-list flag, and once it is set for the local user's own cards,
 * the hero-ownership achievement check runs.
 */
using Boomlagoon.JSON;

public class GetCardListPacket : Packet
{
	public enum GetType
	{
		MY,
		ARCHIVED,
		OTHER
	}

	public bool IsEOF
	{
		get;
		private set;
	}

	public GetCardListPacket(long user_index, int gno, bool isArchived, int page)
	{
		this.AddValue("user_index", user_index);
		this.AddValue("gno", (long)gno);
		// Archived cards are requested with "a" = 1 and active ones with 0.
		this.AddValue("a", (!isArchived) ? 0L : 1L);
		this.AddValue("page", (long)page);
		this.PacketID = PacketType.Req_Get_User_Cards;
		this.ResID = PacketType.Res_Get_User_Cards;
	}

	public GetCardListPacket(Packet packet, GetCardListPacket.GetType type, bool isLoading = false) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = base.GetValueToInt("error", true);
		if (this.ErrorCode == 0)
		{
			JSONArray cardArray = base.GetJSONArray("cards", true);
			if (cardArray != null)
			{
				for (int i = 0; i < cardArray.Length; i++)
				{
					JSONObject obj = cardArray[i].Obj;
					int cardIndex = obj.GetInt("ci", true);
					// Entries whose card index has no CardTable entry are skipped silently.
					CardInfo cardInfo = CardTable.GetCardInfo(cardIndex);
					if (cardInfo != null)
					{
						UserCardInfo userCardInfo = new UserCardInfo();
						userCardInfo.UniqueIndex = obj.GetLong("cu", true);
						userCardInfo.SetCardIndex = cardIndex;
						userCardInfo.InitLevel(obj.GetInt("cl", true));
						userCardInfo.AccumExp = obj.GetInt("ce", true);
						userCardInfo.BreakLimitCount = obj.GetInt("bll", false);
						// The three skill indices come from the static card table; only the skill
						// levels come from the reply.
						for (int j = 0; j < 3; j++)
						{
							userCardInfo.SkillIndex[j] = cardInfo.skill_data[j].skill_index;
						}
						userCardInfo.SkillLevel[0] = obj.GetInt("sl_1", true);
						userCardInfo.SkillLevel[1] = obj.GetInt("sl_2", true);
						userCardInfo.SkillLevel[2] = obj.GetInt("sl_3", true);
						userCardInfo.IsLock = obj.GetBoolean("l", false);
						if (type == GetCardListPacket.GetType.MY)
						{
							MonoSingleton<UserInfo>.Instance.AddCard(userCardInfo, false, false);
						}
						else if (type == GetCardListPacket.GetType.ARCHIVED)
						{
							MonoSingleton<UserInfo>.Instance.AddCard(userCardInfo, true, false);
						}
						else if (type == GetCardListPacket.GetType.OTHER)
						{
							MonoSingleton<OtherUserInfo>.Instance.AddCard(userCardInfo);
						}
					}
				}
			}
			this.IsEOF = base.GetValueToBool("eof", true);
			if (this.IsEOF && type != GetCardListPacket.GetType.OTHER)
			{
				MonoSingleton<AchManager>.Instance.Check_HaveHero(false);
			}
		}
		else if (isLoading)
		{
			base.ShowErrorMessage(new System.Action<bool>(MonoSingleton<GameManager>.Instance.ResetApp));
		}
		else
		{
			base.ShowErrorMessage(null);
		}
	}
}
