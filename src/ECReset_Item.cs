/*
 * Shows one selectable friend card in a list, with its hero mini image, level and max mark, star
 * grade, friend nickname, limit-break count and remaining time. Selection toggles locally, and the
 * callback given to Set_Friend receives the friend entry and the new state. The detail button
 * fetches the card's full data once, caches it on the friend entry and opens the card detail view.
 */
using UnityEngine;

public class ECReset_Item : MonoBehaviour
{
	[SerializeField] private UITexture			texImage			= null;

	[SerializeField] private GameObject			goMax				= null;
	[SerializeField] private UILabel			lbLevel				= null;
	[SerializeField] private UISprite			spStar				= null;

	[SerializeField] private UILabel			lbFriendName		= null;
	[SerializeField] private UILabel			lbRemainTime		= null;

	[SerializeField] private UILabel			lbBreakLimitCount	= null;

	[SerializeField] private GameObject			goSelect			= null;


	S_ECFriendCard		mFriendInfo		= null;

	/// <summary>
	/// Receives the friend entry and whether it is now selected.
	/// </summary>
	System.Action<S_ECFriendCard, bool>	mSelectCallback	= null;


	bool				mIsSelected		= false;


	/// <summary>
	/// Setting the flag also shows or hides the selection marker, so the two stay in step.
	/// </summary>
	public bool IsSelected
	{
		get
		{ return mIsSelected; }

		set
		{
			mIsSelected = value;
			NGUITools.SetActive(goSelect, mIsSelected);
		}
	}

	/// <summary>
	/// Compares by owner user id and returns false while no friend is set.
	/// </summary>
	public bool IsEqual(long uid)
	{
		if (mFriendInfo == null)
			return false;

		return (mFriendInfo.owner_uid == uid);
	}

	public void Set_Friend(S_ECFriendCard info, System.Action<S_ECFriendCard, bool> callback)
	{
		mFriendInfo = info;
		mSelectCallback = callback;

		S_FriendInfo fInfo = MonoSingleton<UserInfo>.Instance.GetFriend(info.owner_uid);

		NGUITools.SetActive(texImage.gameObject, true);

		ImageManager.LoadHeroMiniImage(texImage, info.card_index);

		CardInfo cInfo = CardTable.GetCardInfo(info.card_index);
		lbLevel.text = info.card_level.ToString();
		// The max mark shows only when the card level equals the table's max level.
		NGUITools.SetActive(goMax, (cInfo.max_level == info.card_level));
		Utility.SetCardStar(spStar, cInfo, 0);

		lbFriendName.text = fInfo.nickName;

		if (lbBreakLimitCount != null)
		{
			// A limit-break count of 0 hides the label.
			bool showBreakLimit = (info.break_limit > 0);

			NGUITools.SetActive(lbBreakLimitCount.gameObject, showBreakLimit);

			if (showBreakLimit)
				lbBreakLimitCount.text = info.break_limit.ToString();
		}

		if (lbRemainTime != null)
		{
			bool showTime = (info.remain_time > 0);

			NGUITools.SetActive(lbRemainTime.gameObject, showTime);

			// remain_time is in seconds. At an hour or more only the hour part shows, e.g. 7260
			// shows 2; below an hour the minutes show.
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

	public void OnClick_Select()
	{
		// The flag flips before the callback, so the callback sees the new state.
		IsSelected = !IsSelected;

		if (mSelectCallback != null)
			mSelectCallback(mFriendInfo, IsSelected);
	}

	public void OnClick_ShowDetail()
	{
		// A cached detail record opens at once; otherwise a request comes first.
		if (mFriendInfo.friendCardInfo == null)
		{
			GetDetailInfo();
		}
		else
		{
			Show_Detail();
		}
	}

	private void GetDetailInfo()
	{
		GetUserDetailCardInfoPacket send_packet = new GetUserDetailCardInfoPacket(mFriendInfo.owner_uid, mFriendInfo.owner_gno, mFriendInfo.card_uid);

		MonoSingleton<NetworkManager>.Instance.Send(send_packet, (Packet packet) => {
			GetUserDetailCardInfoPacket recv_packet = new GetUserDetailCardInfoPacket(packet);
			if (recv_packet.ErrorCode == 0)
			{
				if (mFriendInfo.friendCardInfo == null)
					mFriendInfo.friendCardInfo = new UserCardInfo();

				// The response fills the cached record with equipment, level, limit-break level
				// and skill levels; skill indexes come from the card's own table data.
				mFriendInfo.friendCardInfo.UniqueIndex		= mFriendInfo.card_uid;
				mFriendInfo.friendCardInfo.SetCardIndex		= mFriendInfo.card_index;
				mFriendInfo.friendCardInfo.WearEquipList	= recv_packet.DetailInfo.equipList;
				mFriendInfo.friendCardInfo.InitLevel(recv_packet.DetailInfo.card_level);

				mFriendInfo.friendCardInfo.BreakLimitCount	= recv_packet.DetailInfo.break_limit_level;

				for (int i = 0; i < 3; ++i)
				{
					mFriendInfo.friendCardInfo.SkillIndex[i] = mFriendInfo.friendCardInfo.GetCardInfo.skill_data[i].skill_index;
					mFriendInfo.friendCardInfo.SkillLevel[i] = recv_packet.DetailInfo.skill_level[i];
				}

				// The detail view opens only after a response without error.
				Show_Detail();
			}
		});
	}

	private void Show_Detail()
	{
		CardDetailUI rootUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
		if (rootUI != null)
			rootUI.SetHero(true, mFriendInfo.friendCardInfo, transform, true);
	}
}
