/*
 * Loads static lookup tables for equipment, items, item sets, random boxes, packages, shop entries
 * and refresh costs from delimited text rows; each Parsing reads columns in a fixed order and
 * stores the result in a static dictionary, list or array that static getters read. Several tables
 * skip rows whose use flag is not 1, and the dictionary tables log a warning and keep the first
 * entry when a key repeats, per type in PackageTable. Price tables are jagged arrays indexed by
 * 1-based grade, and EquipSellPriceTable scales its base price by a level factor from
 * EquipSellPriceCorrectTable, so both must be parsed before sell prices are read. Frame colours
 * and slot names come from a ScriptableObject asset loaded on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class EquipFrameInfo
{
	public Color32	Col;
	public string	Slot;

	/// <summary>
	/// Formats the RGB channels as six uppercase hex digits and ignores alpha; Col (255,128,0)
	/// gives "FF8000".
	/// </summary>
	public string		HexColor { get { return string.Format( "{0:X2}{1:X2}{2:X2}", Col.r, Col.g, Col.b ); }	}
}
public class EquipFrameTable : ScriptableObject
{
	const int RARITY_LENGTH = 5;
	
	static EquipFrameTable mInstance;
	
	[SerializeField]
	public List<EquipFrameInfo> Info = new List<EquipFrameInfo>( RARITY_LENGTH );
	
	public static EquipFrameTable	Instance
	{
		get
		{
			// Loads the asset from a Resources path equal to the class name on first access and
			// caches it; if the load returns null, every later access tries again.
			if( mInstance == null )
			{
				mInstance = Resources.Load<EquipFrameTable>( typeof(EquipFrameTable).Name );
			}
			
			return mInstance;
		}
	}
	
	/// <summary>
	/// Rarity is 1-based: rarity 1 reads Info[0], and rarity 0 or beyond the list count throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public EquipFrameInfo GetEquipFrameInfo( int rarity )
	{
		return Info[rarity - 1];
	}
}

public class EquipReleasePriceTable : TableBase
{
	/// <summary>
	/// Five grade rows, each allocated on first parse as four rarity columns and read as
	/// price[grade-1][rarity-1].
	/// </summary>
	static int[][] price = new int[5][];
	
	/// <summary>
	/// Leaves the arrays as they are, so a reparse overwrites rows in place and keeps values from
	/// rows not read again.
	/// </summary>
	public override void Clear()
	{
	}
	
	public static int GetEquipReleasePrice( int grade, int rarity )
	{
		return price[grade-1][rarity-1];
	}
	
	/// <summary>
	/// A row is a grade followed by four prices for rarities 1 to 4; the grade must be 1 to 5 and
	/// the row needs at least five fields, or the parse throws.
	/// </summary>
	protected override void Parsing( string line, char separator )
	{
		string[] field = line.Split (separator);
		int count = 0;
		int gr = int.Parse ( field[count++] );
		if(price[gr-1] == null) price[gr-1] = new int[4];
		for(int i=0; i<4; ++i)
			price[gr-1][i] = int.Parse( field[count++] );
	}
}

public class EquipSellPriceCorrectTable : TableBase
{
	/// <summary>
	/// Percent bonus per equipment level 0 to 10, indexed directly by level.
	/// </summary>
	static int[] value = new int[11];
	
	public override void Clear()
	{
	}
	
	/// <summary>
	/// Turns the stored percent into a multiplier: a value of 50 gives 1 + 50*0.01 = 1.5, and a
	/// level with no parsed row gives 1.0.
	/// </summary>
	public static double GetEquipSellPriceCorrect( int level )
	{
		return 1 + value[level]*0.01;
	}
	
	protected override void Parsing( string line, char separator )
	{
		string[] field = line.Split (separator);
		int count = 0;
		int lv = int.Parse ( field[count++] );
		value[lv] = int.Parse( field[count++] );
	}
}

public class EquipSellPriceTable : TableBase
{
	static int[][] price = new int[5][];
	
	public override void Clear()
	{
	}
	
	/// <summary>
	/// Scales the grade and rarity base price, then truncates toward zero: base 1000 at a level
	/// whose bonus is 50 gives (int)(1000*1.5) = 1500.
	/// </summary>
	public static int GetEquipSellPrice( int grade, int rarity, int level )
	{
		int org_value = price[grade-1][rarity-1];
		double level_correct = EquipSellPriceCorrectTable.GetEquipSellPriceCorrect(level);
		
		return (int)(org_value*level_correct);
	}
	
	protected override void Parsing( string line, char separator )
	{
		string[] field = line.Split (separator);
		int count = 0;
		int gr = int.Parse ( field[count++] );
		if(price[gr-1] == null) price[gr-1] = new int[4];
		for(int i=0; i<4; ++i)
			price[gr-1][i] = int.Parse( field[count++] );
	}
}
public class EquipSetOptionInfo
{
	public int 						index; 
	
	public int	set_opt_type;
	public int	set_opt_value;
}
public class EquipSetOptionTable : TableBase
{
	static Dictionary<int, EquipSetOptionInfo>		_dic	= new Dictionary<int, EquipSetOptionInfo>();
	
	public override void Clear()
	{
		_dic.Clear ();
	}
	
	public static EquipSetOptionInfo GetEquipSetOptionInfo( int index )
	{
		EquipSetOptionInfo output;
		
		if( _dic.TryGetValue ( index, out output ) )
			return output;

		return null;
	}
	
	/// <summary>
	/// Reads nine columns; option, group, grade, rarity, series and the use flag are parsed, so a
	/// non-numeric value there still throws, but they are neither stored nor used to filter the
	/// row.
	/// </summary>
	protected override void Parsing( string line, char separator )
	{
		EquipSetOptionInfo newInfo	= new EquipSetOptionInfo();
		
		string[] strZero = line.Split(separator);
		int count = 0;
		
		newInfo.index							= int.Parse(strZero[count++]);
		
		int option	= int.Parse ( strZero[count++] );
		int group	= int.Parse ( strZero[count++] );
		int grade	= int.Parse ( strZero[count++] );
		int rarity	= int.Parse ( strZero[count++] );
		int series	= int.Parse ( strZero[count++] );
		int use_flag	= int.Parse ( strZero[count++] );
		
		newInfo.set_opt_type					= int.Parse(strZero[count++]);
		newInfo.set_opt_value					= int.Parse(strZero[count++]);
		
		InsertData( newInfo );
	}
	
	void InsertData( EquipSetOptionInfo newInfo )
	{
		if( _dic.ContainsKey( newInfo.index ) )
		{
			LogManager.Log( LogType.Warning, "[EquipSetOptionTable] already exist index : {0}", newInfo.index );
		}
		else
		{
			_dic.Add( newInfo.index, newInfo );
		}
	}
	
	/// <summary>
	/// Inserts three fixed entries, indexes 100 to 102, through the same duplicate check, so
	/// calling it after a parse that loaded those indexes only logs warnings.
	/// </summary>
	public void TestCreateTable()
	{
		EquipSetOptionInfo test_0 = new EquipSetOptionInfo();
		test_0.index				= 100;
		test_0.set_opt_type			= 5;
		test_0.set_opt_value		= 3;
		
		InsertData( test_0 );
		
		EquipSetOptionInfo test_1 = new EquipSetOptionInfo();
		test_1.index				= 101;
		test_1.set_opt_type			= 1;
		test_1.set_opt_value		= 10;
		
		InsertData( test_1 );
		
		EquipSetOptionInfo test_2 = new EquipSetOptionInfo();
		test_2.index				= 102;
		test_2.set_opt_type			= 3;
		test_2.set_opt_value		= 30;
		
		InsertData( test_2 );
	}
}
public class EquipInfo
{
	public int				index; 			// 인덱스
	public int				name_id;			// 이름 ID
	public int				equip_type;		// 타입
	public int				property;		// 속성
	public int				grade;			// 등급
	public int				rarity;			// 희귀도
	public string			icon_name;		// name of icon assetbundle
	public int				series_id;		// 시리즈 ID
	
	/// <summary>
	/// Appends a rarity label in parentheses, taken from consecutive message IDs starting at
	/// 110006: rarity 1 uses 110006 and rarity 3 uses 110008.
	/// </summary>
	public string			GetEquipName	{ get { return string.Format( "{0}({1})", MessageManager.GetMessage( name_id ), MessageManager.GetMessage( (MessageID)( 110006 + rarity - 1) ) ); } }
	
	/// <summary>
	/// Goes through EquipFrameTable.Instance, so it needs the frame asset and a rarity within its
	/// list.
	/// </summary>
	public string			GetEquipFrame	{ get { return EquipFrameTable.Instance.GetEquipFrameInfo( rarity ).Slot; } }
}
public class EquipTable : TableBase
{
	static Dictionary<int, EquipInfo>		_dic	= new Dictionary<int, EquipInfo>();
	
	public override void Clear()
	{
		_dic.Clear ();
	}
	
	public static EquipInfo GetEquipInfo( int index )
	{
		EquipInfo output;
		
		if( _dic.TryGetValue ( index, out output ) )
			return output;

		return null;
	}
	
	/// <summary>
	/// Nine columns with the use flag before series_id; only rows whose flag is exactly 1 are
	/// stored, and rows with any other number are parsed and dropped.
	/// </summary>
	protected override void Parsing( string line, char separator )
	{
		EquipInfo newInfo			= new EquipInfo();
		
		string[] strZero = line.Split(separator);
		int count = 0;
		
		newInfo.index				= int.Parse(strZero[count++]);
		newInfo.name_id				= int.Parse(strZero[count++]);
		newInfo.equip_type			= int.Parse(strZero[count++]);
		newInfo.property			= int.Parse(strZero[count++]);
		newInfo.grade				= int.Parse(strZero[count++]);
		newInfo.rarity				= int.Parse(strZero[count++]);
		newInfo.icon_name			= strZero[count++];
		
		bool use_flag						= int.Parse(strZero[count++]) == 1;
		newInfo.series_id					= int.Parse(strZero[count++]);
		
		if( use_flag )
			InsertData( newInfo );
	}
	
	void InsertData( EquipInfo newInfo )
	{
		if( _dic.ContainsKey( newInfo.index ) )
		{
			LogManager.Log( LogType.Warning, "[EquipTable] already exist index : {0}", newInfo.index );
		}
		else
		{
			_dic.Add( newInfo.index, newInfo );
		}
	}
}
public class EquipUpgradePriceTable : TableBase
{
	static int[][] price = new int[5][];
	
	public override void Clear()
	{
	}
	
	/// <summary>
	/// Level is 0-based here, 0 to 9, while grade is 1-based.
	/// </summary>
	public static int GetEquipUpgradePrice( int grade, int level )
	{
		return price[grade-1][level];
	}
	
	protected override void Parsing( string line, char separator )
	{
		string[] field = line.Split (separator);
		int count = 0;
		int gr = int.Parse ( field[count++] );
		// Each grade row holds ten prices, one per level.
		if(price[gr-1] == null) price[gr-1] = new int[10];
		for(int i=0; i<10; ++i)
			price[gr-1][i] = int.Parse( field[count++] );
	}
}
public class ItemSetInfo
{
	public int 				index; 			// 인덱스
	public int				name_id;		// 이름 ID
	public int				tip_id;			// Tip ID
	public string			icon_name;		// icon 이름
	
	public string			GetName		{ get { return MessageManager.GetMessage( name_id ); } }
	public string			GetTooltip	{ get { return MessageManager.GetMessage( tip_id ); } }
}
public class ItemSetTable : TableBase
{
	static Dictionary<int, ItemSetInfo> mList = new Dictionary<int, ItemSetInfo>();

	public override void Clear()
	{
		mList.Clear();
	}

	public static ItemSetInfo GetItemSetInfo(int index)
	{
		ItemSetInfo data;
		if(mList.TryGetValue(index, out data))
			return data;
		return null;
	}

	protected override void Parsing( string line, char separator )
	{
		string[] strZero = line.Split(separator);
		int count = 0;

		ItemSetInfo newInfo		= new ItemSetInfo();

		newInfo.index		= int.Parse( strZero[count++] );
		newInfo.name_id		= int.Parse( strZero[count++] );
		newInfo.tip_id		= int.Parse( strZero[count++] );
		newInfo.icon_name	= strZero[count++];
		
		InsertData( newInfo );
	}
	
	void InsertData( ItemSetInfo newInfo )
	{
		if( mList.ContainsKey( newInfo.index ) )
		{
			LogManager.Log( LogType.Warning, "[ItemSetTable] already exist index : {0}", newInfo.index );
		}
		else
		{
			mList.Add( newInfo.index, newInfo );
		}
	}
}
public class ItemInfo
{
	public int				index; 			// 인덱스
	public int				name_id;		// 이름 ID
	public int				tooltip_id;		// Tooltip ID
	public int				item_type;		// 타입
	public int				grade;			// 등급
	public string			icon_name;		// icon 이름
	
	public string			GetItemName		{ get { return MessageManager.GetMessage( name_id ); } }
	public string			GetTooltip		{ get { return MessageManager.GetMessage( tooltip_id ); } }
}
public class ItemTable : TableBase
{
	static Dictionary<int, ItemInfo>		_dic	= new Dictionary<int, ItemInfo>();

	/// <summary>
	/// Filled in InsertData next to the dictionary, in parse order, and emptied by Clear; an item
	/// type outside these three goes only into the dictionary.
	/// </summary>
	static public List<ItemInfo>			SoulStoneList	= new List<ItemInfo>();
	static public List<ItemInfo>			RelicsList		= new List<ItemInfo>();
	static public List<ItemInfo>			AcientSoulList	= new List<ItemInfo>();

    public override void Clear()
	{
		_dic.Clear ();
		SoulStoneList.Clear();
		RelicsList.Clear();
		AcientSoulList.Clear();
	}
	
	public static ItemInfo GetItemInfo( int index )
	{
		ItemInfo output;
		
		if( _dic.TryGetValue ( index, out output ) )
			return output;
		
		return null;
	}
	
	protected override void Parsing( string line, char separator )
	{
		ItemInfo newInfo			= new ItemInfo();
		
		string[] strZero = line.Split(separator);
		int count = 0;
		
		newInfo.index				= int.Parse(strZero[count++]);
		newInfo.name_id				= int.Parse(strZero[count++]);
		newInfo.tooltip_id			= int.Parse(strZero[count++]);
		newInfo.item_type			= int.Parse(strZero[count++]);
		newInfo.grade				= int.Parse(strZero[count++]);
		newInfo.icon_name			= strZero[count++];
		
		bool use_flag						= int.Parse(strZero[count++]) == 1;
		
		if( use_flag )
			InsertData( newInfo );
	}
	
	/// <summary>
	/// The category lists get an item only when its index is new, so a duplicate row reaches
	/// neither the dictionary nor any list.
	/// </summary>
	void InsertData( ItemInfo newInfo )
	{
		if( _dic.ContainsKey( newInfo.index ) )
		{
			LogManager.Log( LogType.Warning, "[ItemTable] already exist index : {0}", newInfo.index );
		}
		else
		{
			_dic.Add( newInfo.index, newInfo );

            if (newInfo.item_type == (int)ItemType.SULADA_SPIRIT)
				SoulStoneList.Add( newInfo );
            else if (newInfo.item_type == (int)ItemType.MATERIAL_ITEM)
				RelicsList.Add( newInfo );
            else if (newInfo.item_type == (int)ItemType.ANCIENT_SPIRIT)
				AcientSoulList.Add( newInfo );
        }
	}
}

public class RandomBoxInfo
{
	public int index;
	public int name_id;
	public int tip_id;
	public string icon_name;
	public BoxType box_type;
	public EquipType equip_type;
	public int min_grade;
	public int max_grade;
	
	public string GetName	{ get { return MessageManager.GetMessage( name_id ); } }
	public string GetTooltip	{ get { return MessageManager.GetMessage( tip_id ); } }
	
	/// <summary>
	/// Picks an icon name by equip_type; a value outside the four enum members, possible because
	/// Parsing casts the raw int, gives an empty string.
	/// </summary>
	public string GetEquipTypeName
	{
		get
		{
			switch( equip_type )
			{
			case EquipType.WEAPON:		return "icon_equipbox_w";
			case EquipType.SHIELD:		return "icon_equipbox_s";
			case EquipType.ARMOR:		return "icon_equipbox_a";
			case EquipType.ALL:			return "icon_equipbox_all";
			}
			
			return string.Empty;
		}
	}

	public enum BoxType
	{
		NONE = 0,
		ITEM = 1,
		EQUIP = 2,
		HERO = 3,
		BUFF = 4,
		ITEM_SET = 5,
	}

	public enum EquipType
	{
		ALL = 0,
		WEAPON,
		SHIELD,
		ARMOR,
	}
}

public class RandomBoxTable : TableBase
{
	static Dictionary<int, RandomBoxInfo> mList = new Dictionary<int, RandomBoxInfo>();

	public override void Clear()
	{
		mList.Clear();
	}

	public static RandomBoxInfo GetRandomBoxInfo(int index)
	{
		RandomBoxInfo data;
		if(mList.TryGetValue(index, out data))
			return data;
		return null;
	}

	protected override void Parsing( string line, char separator )
	{
		string[] strZero = line.Split(separator);
		int count = 0;

		RandomBoxInfo newInfo		= new RandomBoxInfo();

		newInfo.index				= int.Parse( strZero[count++] );
		newInfo.name_id				= int.Parse( strZero[count++] );
		newInfo.tip_id				= int.Parse( strZero[count++] );
		newInfo.icon_name			= strZero[count++];
		// Both enum fields are cast from raw ints without a range check.
		newInfo.box_type			= (RandomBoxInfo.BoxType)int.Parse( strZero[count++] );
		newInfo.equip_type			= (RandomBoxInfo.EquipType)int.Parse( strZero[count++] );
		newInfo.min_grade			= int.Parse( strZero[count++] );
		newInfo.max_grade			= int.Parse( strZero[count++] );

		InsertData( newInfo );
	}
	
	void InsertData( RandomBoxInfo newInfo )
	{
		if( mList.ContainsKey( newInfo.index ) )
		{
			LogManager.Log( LogType.Warning, "[RandomBoxTable] already exist index : {0}", newInfo.index );
		}
		else
		{
			mList.Add( newInfo.index, newInfo );
		}
	}
}

public class HSRefreshTable : TableBase
{
	const int MAX_REFRESH_COUNT = 30;
	static int mMaxRefreshCost = 300;
	static int[] mRefreshCost = new int[MAX_REFRESH_COUNT];

	/// <summary>
	/// Leaves the cost array and the capped cost as they are, so a reparse only overwrites the
	/// slots its rows name.
	/// </summary>
	public override void Clear()
	{
	}
	
	/// <summary>
	/// Count is 0-based: GetRefreshCost(0) returns the cost from the row with refresh count 1.
	/// Counts of 30 or more return mMaxRefreshCost, which stays 300 unless a row sets it, and a
	/// negative count throws IndexOutOfRangeException.
	/// </summary>
	public static int GetRefreshCost( int count )
	{
		if( count >= MAX_REFRESH_COUNT ) return mMaxRefreshCost;
		
		return mRefreshCost[count];
	}
	
	/// <summary>
	/// Rows with refresh count 1 to 30 fill slots 0 to 29, a count above 30 sets the capped cost,
	/// and a count of 0 or below throws.
	/// </summary>
	protected override void Parsing( string line, char separator )
	{
		string[] field = line.Split (separator);
		int count = 0;
		int refresh_count = int.Parse ( field[count++] );
		int cost = int.Parse ( field[count++] );
		if( refresh_count > MAX_REFRESH_COUNT )
		{
			mMaxRefreshCost = cost;
		}
		else
		{
			mRefreshCost[refresh_count-1] = cost;
		}
	}
}

public class PackagePageTable : ScTableBase<PackagePageTable>
{
	public GameObject[] prefPackages;
}

public class PackageInfo
{
	public int index;
	public PackageType type;
	public int name_id;
	public int purchase_limit_value;
	public float price_value;
	public float price_original_value;
	public string pid;
	
	public string GetName { get { return MessageManager.GetMessage( name_id ); } }
}

public class PackageTable : TableBase
{
	static Dictionary<PackageType, List<PackageInfo>> mDic = new Dictionary<PackageType, List<PackageInfo>>();

	public override void Clear()
	{
		mDic.Clear();
	}

	/// <summary>
	/// Scans every type list in dictionary enumeration order and returns the first match;
	/// duplicates are checked only within a type, so one index under two types is stored twice.
	/// </summary>
	public static PackageInfo GetPackageInfo( int index )
	{
		foreach( var list in mDic.Values )
		{
			var item = list.Find( x=> x.index == index );
			if( item != null )
				return item;
		}
		
		return null;
	}
	
	public static List<PackageInfo> GetPackageList( PackageType type )
	{
		List<PackageInfo> list;
		if( mDic.TryGetValue( type, out list ) )
			return list;
		
		return null;
	}

	/// <summary>
	/// Eight columns with both prices read as floats and the use flag last; only rows flagged 1 are
	/// stored.
	/// </summary>
	protected override void Parsing( string line, char separator )
	{
		var newInfo = new PackageInfo();
		
		var strZero = line.Split( separator );
		var count = 0;
		
		newInfo.index						= int.Parse( strZero[count++] );
		newInfo.type						= (PackageType)int.Parse( strZero[count++] );
		newInfo.name_id						= int.Parse( strZero[count++] );
		newInfo.purchase_limit_value		= int.Parse( strZero[count++] );
		newInfo.price_value					= float.Parse( strZero[count++] );
		newInfo.price_original_value		= float.Parse( strZero[count++] );
		newInfo.pid							= strZero[count++];

		var use_flag						= int.Parse( strZero[count++] ) == 1;

		if( use_flag )
			InsertData( newInfo );
	}
	
	/// <summary>
	/// Creates a type's list on the first row of that type, then rejects an index already in that
	/// list with a warning.
	/// </summary>
	void InsertData( PackageInfo newInfo )
	{
		List<PackageInfo> list;
		if( !mDic.TryGetValue( newInfo.type, out list ) )
		{
			list = new List<PackageInfo>();
			mDic.Add( newInfo.type, list );
		}
		
		if( list.Exists( x=> x.index == newInfo.index ) )
		{
			LogManager.Log( LogType.Warning, "[PackageTable] already exist index : {0}", newInfo.index );
		}
		else
		{
			list.Add( newInfo );
		}
	}
}

public class ShopInfo
{
	public enum SalesType
	{
		NONE = 0,
		MONTH = 1,
		WEEK = 2,
		DAY = 3,
		MILEAGE_CLOSE = 4,
		WEEK_x2 = 5
	}

	const int PRICE_CASH = 999;

	public int index;
	public ShopType category;
	public int no;
	public int name_id;
	public ProductType product_type;
	public int product_index;
	public int product_value;
	public int product_bonus_value;
	public string product_icon;
	public int icon_width;
	public int icon_height;
	public int vip_point;
	public int limit_vip;
	public SalesType purchase_limit_type;
	public int purchase_limit_value;
	public int	price_type;
	public float price_value;
	public int price_type2;
	public int price_value2;
	public string pid;
	public int tooltip;

	public string GetName { get { return MessageManager.GetMessage( name_id ); } }

	/// <summary>
	/// Length in seconds of the purchase-limit period: a 30-day month gives 30*24*3600 = 2,592,000,
	/// WEEK 604,800, DAY 86,400 and WEEK_x2 1,209,600. MILEAGE_CLOSE comes from UserInfo, and NONE
	/// or an unlisted value gives int.MaxValue.
	/// </summary>
	public int MaxRemainTime
	{
		get
		{
			switch( purchase_limit_type )
			{
			case SalesType.MONTH:
			{
				var today = Utility.GetTime();
				int date = System.DateTime.DaysInMonth( today.Year, today.Month ); // 이달의 총 날짜수
				return date*24*3600;
			}
			case SalesType.WEEK: return 7*24*3600;
			case SalesType.DAY: return 24*3600;
			case SalesType.MILEAGE_CLOSE: return MonoSingleton<UserInfo>.Instance.MileageShopTime;
            case SalesType.WEEK_x2: return 2*7*24*3600;
			}
			
			return int.MaxValue;
		}
	}
	
	/// <summary>
	/// Cash pricing is marked only by price_type 999; price_type2 is not checked.
	/// </summary>
	public bool IsCash { get { return price_type == PRICE_CASH; } }
}

public class ShopTable : TableBase
{
	public const int SPECIAL_HIRE_INDEX = 304;
	public const int SPECIAL_EQUIP_GACHA = 801;
	public const int HEROIC_CHANCEUP_START_INDEX = 63001;
	public const int HEROIC_CHANCEUP_END_INDEX = 64000;
	
	static Dictionary<int, ShopInfo> mList = new Dictionary<int, ShopInfo>();
	
	/// <summary>
	/// Hands out the live dictionary's enumerator, so a Clear or parse during enumeration makes the
	/// next MoveNext throw InvalidOperationException.
	/// </summary>
	public static Dictionary<int, ShopInfo>.Enumerator GetEnumerator
	{
		get { return mList.GetEnumerator();	}
	}
	
	public override void Clear()
	{
		mList.Clear();
	}

	public static ShopInfo GetShopInfo(int index)
	{
		ShopInfo data;
		if(mList.TryGetValue(index, out data))
			return data;
		return null;
	}
	
	/// <summary>
	/// Twenty-two columns in fixed order ending with the use flag; only rows whose flag is 1 are
	/// stored.
	/// </summary>
	protected override void Parsing( string line, char separator )

	{
		var newInfo = new ShopInfo();

		var strZero = line.Split( separator );
		var count = 0;

		newInfo.index						= int.Parse( strZero[count++] );
		newInfo.category					= (ShopType)int.Parse( strZero[count++] );
		newInfo.no							= int.Parse( strZero[count++] );
		newInfo.name_id						= int.Parse( strZero[count++] );
		newInfo.product_type				= (ProductType)int.Parse( strZero[count++] );
		newInfo.product_index				= int.Parse( strZero[count++] );
		newInfo.product_value				= int.Parse( strZero[count++] );
		newInfo.product_bonus_value			= int.Parse( strZero[count++] );
		newInfo.product_icon				= strZero[count++];
		newInfo.icon_width					= int.Parse( strZero[count++] );
		newInfo.icon_height					= int.Parse( strZero[count++] );
		newInfo.vip_point					= int.Parse( strZero[count++] );
		newInfo.limit_vip					= int.Parse( strZero[count++] );
		newInfo.purchase_limit_type			= (ShopInfo.SalesType)int.Parse( strZero[count++] );
		newInfo.purchase_limit_value		= int.Parse( strZero[count++] );
		newInfo.price_type					= int.Parse( strZero[count++] );
		newInfo.price_value					= float.Parse( strZero[count++] );
		newInfo.price_type2					= int.Parse( strZero[count++] );
		newInfo.price_value2				= int.Parse( strZero[count++] );
		newInfo.pid							= strZero[count++];
		newInfo.tooltip						= int.Parse( strZero[count++] );

		var use_flag						= int.Parse( strZero[count++] ) == 1;

		if( use_flag )
			InsertData( newInfo );
	}
	
	void InsertData( ShopInfo newInfo )
	{
		if( mList.ContainsKey( newInfo.index ) )
		{
			LogManager.Log( LogType.Warning, "[ShopTable] already exist index : {0}", newInfo.index );
		}
		else
		{
			mList.Add( newInfo.index, newInfo );
		}
	}
}

public class SpecialGiftInfo
{
	public int purchase_value;
	public SpecialGiftTable.GiftType gift_type;
	public int gift_index;
	public int gift_value;


}
