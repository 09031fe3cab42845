/*
 * Shows one friend card slot on the battle preparation screen and fetches that card's full details
 * when they are needed. Set_Friend stores the friend entry and hides the slot when the owner is
 * not in the user's friend list. A click or long press first checks whether details are already
 * cached on the entry. If they are not, GetDetailInfo requests them, fills a card record on the
 * entry and then continues to selection or to the detail view, so later presses skip the request.
 * Clear_UI empties the slot and restores the default label.
 */
using UnityEngine;

public class ECReady_Friend : MonoBehaviour
{
	[SerializeField] private Card_Slot_Item		scCard			= null;

	[SerializeField] private UILabel			lbFriendName	= null;
	[SerializeField] private UILabel			lbRemainTime	= null;


	S_ECFriendCard	mFriendInfo	= null;


	/// <summary>
	/// Write-only; it passes the in-use flag to the card slot.
	/// </summary>
	public bool SetUse
	{
		set
		{ scCard.IsUse = value; }
	}

	public bool IsRecommend
	{
		get
		{ return scCard.IsRecommend; }

		set
		{ scCard.IsRecommend = value; }
	}

	/// <summary>
	/// A cleared slot returns false, so it never matches a user id.
	/// </summary>
	public bool IsEqual(long uid)
	{
		if (mFriendInfo == null)
			return false;

		return (mFriendInfo.owner_uid == uid);
	}

	public void Set_Friend(S_ECFriendCard info)
	{
		mFriendInfo = info;

		S_FriendInfo fInfo = MonoSingleton<UserInfo>.Instance.GetFriend(info.owner_uid);
		if (fInfo == null)
		{
			NGUITools.SetActive(this.gameObject, false);
			return;
		}

		scCard.Set_Hero(info.card_index, info.card_level, info.break_limit);

		lbFriendName.text = fInfo.nickName;
		if (lbRemainTime != null)
		{
			// remain_time is in seconds. At an hour or more only the hour part shows, e.g. 5400
			// shows 1; below an hour the minutes show, e.g. 1500 shows 25.
			bool showTime = (info.remain_time > 0);

			NGUITools.SetActive(lbRemainTime.gameObject, showTime);

			if (showTime)
			{
				System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(info.remain_time);
				if (timeSpan.Hours >= 1)
					lbRemainTime.text = string.Format(MessageManager.GetMessage(MessageID.eFriend_Hour), timeSpan.Hours);
				else
					lbRemainTime.text = string.Format(MessageManager.GetMessage(MessageID.eFriend_Min), timeSpan.Minutes);
			}
		}
	}

	public void Clear_UI()
	{
		mFriendInfo = null;
		scCard.Clear_UI();

		lbFriendName.text = MessageManager.GetMessage(MessageID.eEC_Friends);

		if (lbRemainTime != null)
			NGUITools.SetActive(lbRemainTime.gameObject, false);
	}

	public void Click_Apply()
	{
		if (mFriendInfo == null)
			return;

		if (mFriendInfo.friendCardInfo == null)
		{
			// Type 1 continues to selection after the fetch, and type 2 to the detail view.
			GetDetailInfo(1);
		}
		else
		{
			Select_Friend();
		}
	}

	public void LongClick_ShowDetail()
	{
		if (mFriendInfo == null)
			return;

		if (mFriendInfo.friendCardInfo == null)
		{
			GetDetailInfo(2);
		}
		else
		{
			Show_Detail();
		}
	}

	private void GetDetailInfo(int type)
	{
		GetUserDetailCardInfoPacket send_packet = new GetUserDetailCardInfoPacket(mFriendInfo.owner_uid, mFriendInfo.owner_gno, mFriendInfo.card_uid);

		MonoSingleton<NetworkManager>.Instance.Send(send_packet, (Packet packet) => {
			GetUserDetailCardInfoPacket recv_packet = new GetUserDetailCardInfoPacket(packet);
			if (recv_packet.ErrorCode == 0)
			{
				// The response is written onto the friend entry itself, so the cached record is
				// there for later presses.
				if (mFriendInfo.friendCardInfo == null)
					mFriendInfo.friendCardInfo = new UserCardInfo();

				mFriendInfo.friendCardInfo.UniqueIndex		= mFriendInfo.card_uid;
				mFriendInfo.friendCardInfo.SetCardIndex		= mFriendInfo.card_index;
				mFriendInfo.friendCardInfo.WearEquipList	= recv_packet.DetailInfo.equipList;
				mFriendInfo.friendCardInfo.InitLevel(recv_packet.DetailInfo.card_level);

				mFriendInfo.friendCardInfo.BreakLimitCount	= recv_packet.DetailInfo.break_limit_level;

				for (int i = 0; i < 3; ++i)
				{
					// Skill indexes come from the card's table data, while skill levels come from
					// the response.
					mFriendInfo.friendCardInfo.SkillIndex[i] = mFriendInfo.friendCardInfo.GetCardInfo.skill_data[i].skill_index;
					mFriendInfo.friendCardInfo.SkillLevel[i] = recv_packet.DetailInfo.skill_level[i];
				}

				if (type == 1)
				{	// 친구 선택 후 적용
					Select_Friend();
				}
				else if (type == 2)
				{	// Long Click > Detail
					Show_Detail();
				}
			}
		});
	}

	private void Select_Friend()
	{
		// Nothing happens if the preparation screen is not returned by the manager.
		EmpireConquestReadyUI rootUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestReadyUI, false) as EmpireConquestReadyUI;
		if (rootUI != null)
			rootUI.Select_Friend(mFriendInfo, this);
	}

	private void Show_Detail()
	{
		if (mFriendInfo == null)
			return;

		CardDetailUI rootUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
		if (rootUI != null)
			rootUI.SetHero(true, mFriendInfo.friendCardInfo, transform, true);
	}
}
