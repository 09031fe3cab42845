/// <summary>
/// One thing found or won in an adventure run: its kind, the item/card/equip index and count.
/// </summary>
public class EventData
{
	public Adventure_EventType	eventType;
	public int					eventValue;
	public int					getCount;
	public S_EquipInfo			sEquip;
	public bool					isBoss;			// a boss reward
}
