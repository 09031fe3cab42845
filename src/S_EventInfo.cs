/// <summary>
/// Holds the client-side models for each event type, all derived from the empty S_EventInfo base.
/// The Bingo model stores a 5x5 board as a 25-bit mask "map", with bit index row * 5 + column, and
/// a separate reward mask. Its helpers test single cells, rows, columns and full completion. In the
/// LuckyBox and Christmas models, each item holds its parent event, so its state is computed on
/// demand from the parent's total_point, its own price and its sold-out flag. TryUserEventPacket
/// changes these objects in place after they are first built.
/// </summary>
public class S_EventInfo
{

}

public class S_Event_ChuSeok : S_EventInfo
{
	public class S_ItemInfo
	{
		public int index;
		public int price;
		public int exchangeCount;
		public int exchangeMax;
		public bool soldOut;
	}

	public int item_index;
	public int total_point;
	public int daily_get_point;
	public int daily_limit_point;

	public System.Collections.Generic.List<S_ItemInfo> itemList = new System.Collections.Generic.List<S_ItemInfo>();
}

public class S_Event_Bingo : S_EventInfo
{
	public enum SendEventSubType
	{
		GET_CANDY = 1,
		LINE_REWARD, 
		ALL_REWARD,
	}

	public class MissionDetail
	{
		public enum MissionType
		{
			FLAG_HALLOWEEN = 30,
			EMPLOY,
			ENEGY,
			KEY,
			PVP,
		}

		public MissionType type;
		public int curr_count;
		public int need_count;
		public bool isMissionEnd;

		public string GetMissionMessage()
		{
			string res = string.Empty;

			switch(type)
			{
			case MissionType.EMPLOY:	
			case MissionType.ENEGY:
			case MissionType.KEY:		
			case MissionType.PVP:		
				// The message id is 124070 plus the enum value, so EMPLOY (31) maps to 124101.
				// FLAG_HALLOWEEN and any other type leave the text empty.
				MessageID msgID = (MessageID)(124070 + (int)type);
				res = MessageManager.GetMessage(msgID);
				res = string.Format("{0} {1}/{2}", res, curr_count, need_count);
				break;
			}

			string color_str = "FFFFFF";
			if(isMissionClear())
			{
				string str0 = MessageManager.GetMessage(MessageID.eAchievement_Completed);
				res = string.Format("{0} ({1})", res, str0);
				color_str = "FFFF00";
			}

			// A finished mission overrides the clear color and is wrapped in strike tags. The
			// color tag is applied last, so it wraps the whole text.
			if(isMissionEnd)
			{
				res = string.Format("[s]{0}[/s]", res);
				color_str = "999999";
			}

			res = string.Format("[{1}]{0}[-]", res, color_str);
			return res;
		}

		public bool isMissionClear()
		{
			return curr_count >= need_count;
		}
	}

	public System.Collections.Generic.List<MissionDetail> missions = new System.Collections.Generic.List<MissionDetail>();
	public int map;
	public int reward_map;
	public int candy_ready_count;
	public int page = 1;

	public bool isOnCandy(int index)
	{
		// Tests bit "index" of the board. For example, index 7 is row 1, column 2.
		return ((map >> index) & 0x00000001) == 1;
	}

	public bool isLineClear(int index)
	{
		// Indices 0 to 4 are rows and 5 to 9 are columns.
		bool is_row = index < 5;

		int loc_flag = 0;
		if(is_row)
		{
			// Row r needs five adjacent bits starting at r * 5. Row 1 gives 0x1f << 5, which is
			// bits 5 to 9.
			loc_flag = 0x0000001f << (index * 5);
		}
		else
		{
			index -= 5;
			for(int i=0; i<5; ++i)
			{
				// Column c takes bit c of each row, so index 7 (column 2) sets bits 2, 7, 12, 17
				// and 22.
				loc_flag += 1 << (index & 0x0000001f) << ((i * 5) & 0x0000001f);
			}
		}

		return (map & loc_flag) == loc_flag;
	}

	public bool isAllClear()
	{
		// All 25 board bits are set.
		int FLAG_ALL = 0x01ffffff;
		return map == FLAG_ALL;
	}

	public bool isAllRecv()
	{
		// The low ten bits of reward_map must all be set, one for each of the line indices 0 to 9
		// that isLineClear accepts.
		int FLAG_ALL = 0x000003ff;
		return reward_map == FLAG_ALL;
	}
}

public class S_Event_LuckyBox : S_EventInfo
{
	public enum SendEventSubType
	{
		BOX_OPEN = 1,
		TOTAL_BOX_REWARD,
	}

	public class S_ItemInfo
	{
		public enum ItemStateType
		{
			NONE = 0,
			SALE,
			SOLD_OUT,
		}

		private S_Event_LuckyBox ev;

		public int index;
		public int price;
		public bool soldOut;

		public S_ItemInfo(S_Event_LuckyBox ev)
		{
			this.ev = ev;
		}

		/// <summary>
		/// An item is NONE while the event total is below its price. Otherwise it is SOLD_OUT or
		/// SALE, depending on soldOut. For example, total 5 and price 10 give NONE.
		/// </summary>
		public ItemStateType state { get { return ev.total_point >= price ? (soldOut ? ItemStateType.SOLD_OUT : ItemStateType.SALE) : ItemStateType.NONE; } }
	}

	public int item_index;
	public int curr_point;
	public int total_point;

	public System.Collections.Generic.List<S_ItemInfo> itemList = new System.Collections.Generic.List<S_ItemInfo>();
}

public class S_Event_Christmas : S_EventInfo
{
	public enum SendEventSubType
	{
		BOX_OPEN = 1,
		TOTAL_TEXT_REWARD,
	}

	public class S_ItemInfo
	{
		public enum ItemStateType
		{
			NONE = 0,
			SALE,
			SOLD_OUT,
		}
		
		private S_Event_Christmas ev;
		
		public int price;
		public bool soldOut;
		
		public S_ItemInfo(S_Event_Christmas ev)
		{
			this.ev = ev;
		}

		public ItemStateType state { get { return ev.total_point >= price ? (soldOut ? ItemStateType.SOLD_OUT : ItemStateType.SALE) : ItemStateType.NONE; } }
	}

	public int total_point;
	
	public System.Collections.Generic.List<S_ItemInfo> itemList = new System.Collections.Generic.List<S_ItemInfo>();
}
