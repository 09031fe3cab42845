/// <summary>
/// Gift event types the mail box treats apart; a gift card sent by a friend is S_GiftInfo.SendType.Gift_Card.
/// </summary>
public enum ReceiveEventType
{
	ADD_GIFT_CARD = 17,
}
