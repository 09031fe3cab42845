/*
 * Plain data record for an empire conquest card with its owner, card stats and remaining time.
 */
using UnityEngine;

public class S_ECFriendCard
{
	public long owner_uid;
	public int owner_gno;

	public long card_uid;
	public int card_index;
	public int card_level;
	public int break_limit;

	public int remain_time;

	//suggest
	public bool	isSuggest;

	//friend
	public UserCardInfo friendCardInfo;
}
