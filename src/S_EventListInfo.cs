/*
 * Defines the event type codes that the event packets send and the keys used for
 * UserInfo.EventList. ABYSSTOWER_DISCOUNT and EMPIRECONQUEST_DISCOUNT are aliases that share the
 * values 5 and 6 with FREE_AT and FREE_EC.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class S_EventListInfo
{
	public enum EventType
	{
		NONE = 0,
		CHUSEOK,
		EQUIP_RELEASE,
		BINGO,
		LUCKY_BOX,
		FREE_AT,
		FREE_EC,
		GOLD_DOUBLE,
		CHRISTMAS,
		ABYSSTOWER_DISCOUNT = FREE_AT,
		EMPIRECONQUEST_DISCOUNT = FREE_EC,
	}
	
	public EventType type;
}
