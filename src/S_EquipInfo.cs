using Boomlagoon.JSON;

/// <summary>
/// A piece of equipment: its table row, upgrade count, the main option and three sub options
/// (SubSkillType and value), and the card wearing it (equipCard, 0 when in the bag).
/// </summary>
public class S_EquipInfo
{
	// Where the equipment was read from (the CreateEquip type)
	public enum EqiupType
	{
		MY = 0,
		REWARD = 1,
		GIFT = 2,
		HIDDEN_SHOP = 3,
		DETAIL = 4,
		OTHERUSER = 5,
	}

	public long		uid;
	public int		EquipIndex;
	public int		upgrade_count;
	public long		equipCard;
	public int		mainOptionIndex;
	public int		mainOptionValue;
	public int[]	subOptionIndex = new int[3];
	public int[]	subOptionValue = new int[3];

	public EquipInfo equipInfo	{ get { return EquipTable.GetEquipInfo(EquipIndex); } }

	public void CreateEquip(JSONObject jObj, int type = 0)
	{
		uid				= jObj.GetLong("euid", false);
		EquipIndex		= jObj.GetInt("ei");
		upgrade_count	= jObj.GetInt("ul", false);
		equipCard		= jObj.GetLong("cuid", false);
		mainOptionIndex	= jObj.GetInt("mot");
		mainOptionValue	= jObj.GetInt("mov");
		for (int i = 0; i < 3; ++i)
		{
			subOptionIndex[i] = jObj.GetInt(GetSubKey("sot", i), false);
			subOptionValue[i] = jObj.GetInt(GetSubKey("sov", i), false);
		}
	}

	// Equipment whose fields sit in the reply itself
	public void CreateEquip(Packet packet)
	{
		uid				= packet.GetValueToLong("euid");
		EquipIndex		= packet.GetValueToInt("ei");
		upgrade_count	= packet.GetValueToInt("ul", false);
		equipCard		= packet.GetValueToLong("cuid", false);
		mainOptionIndex	= packet.GetValueToInt("mot");
		mainOptionValue	= packet.GetValueToInt("mov");
		for (int i = 0; i < 3; ++i)
		{
			subOptionIndex[i] = packet.GetValueToInt(GetSubKey("sot", i), false);
			subOptionValue[i] = packet.GetValueToInt(GetSubKey("sov", i), false);
		}
	}

	// "sot", "sot2", "sot3"
	private static string GetSubKey(string key, int i)
	{
		return i == 0 ? key : key + (i + 1);
	}
}
