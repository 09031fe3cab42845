/*
 * Describes each hero tower floor by stair number, entry key, map, sound and two rewards, parsed
 * from rows into a static dictionary keyed by stair. A floor reward shows a tooltip by resolving
 * its index in the item, random box or item set table.
 */
using UnityEngine;
using System.Collections.Generic;

public class HerotowerRewardInfo
{
	public int type;
	public int index;
	public int value;

	/// <summary>
	/// Only ITEM, RANDOM_BOX and ITEM_SET show a tooltip; any other type, or an index absent from
	/// its table, does nothing.
	/// </summary>
	public void Show_Tooltip( Transform tf )
	{
		switch( (RewardType)type )
		{
			case RewardType.ITEM:
			{
				ItemInfo itemInfo = ItemTable.GetItemInfo( index );
				if( itemInfo == null ) break;
				UITooltip.ShowItemText( itemInfo.GetItemName, itemInfo.GetTooltip, tf );
				break;
			}
			
			case RewardType.RANDOM_BOX:
			{
				RandomBoxInfo boxInfo = RandomBoxTable.GetRandomBoxInfo( index );
				if( boxInfo == null ) break;
				UITooltip.ShowItemText( boxInfo.GetName, boxInfo.GetTooltip, tf );
				break;
			}
			
			case RewardType.ITEM_SET:
			{
				ItemSetInfo itemSetInfo = ItemSetTable.GetItemSetInfo( index );
				if( itemSetInfo == null ) break;
				UITooltip.ShowItemText( itemSetInfo.GetName, itemSetInfo.GetTooltip, tf );
				break;
			}
		}
	}
}

public class HeroTowerInfo
{
	public int stair;
	public int enter_key;
	public string map_name;
	public int sound_id;
	
	public HerotowerRewardInfo[] reward = new HerotowerRewardInfo[2];
}

public class HeroTowerTable : TableBase
{
	static Dictionary<int, HeroTowerInfo> dic = new Dictionary<int, HeroTowerInfo>();

	/// <summary>
	/// Counts stored stairs, not the highest stair number, so gaps or duplicate stair rows make it
	/// smaller than the top floor.
	/// </summary>
	public static int TotalFloor{ get{ return dic.Count; } }

	public override void Clear()
	{
		dic.Clear();
	}

	public static HeroTowerInfo GetHeroTowerInfo( int stair )
	{
		HeroTowerInfo info = null;

		if( dic.TryGetValue( stair, out info ) )
			return info;

		return null;
	}

	protected override void Parsing( string line, char separator )
	{
		HeroTowerInfo newInfo = new HeroTowerInfo();
		
		string[] field = line.Split (separator);
		
		int count = 0;
		newInfo.stair 						= int.Parse ( field[count++] );
		newInfo.enter_key					= int.Parse ( field[count++] );
		newInfo.map_name					= field[count++];
		newInfo.sound_id					= int.Parse ( field[count++] );
		
		// Each of the two slots always reads type, index and value, even for type 0, so a row
		// needs ten fields: stair, key, map and sound, then 2×3 reward fields.
		for( int i = 0 ; i < newInfo.reward.Length ; ++i )
		{
			newInfo.reward[i] = new HerotowerRewardInfo();
			newInfo.reward[i].type		= int.Parse ( field[count++] );
			newInfo.reward[i].index		= int.Parse ( field[count++] );
			newInfo.reward[i].value		= int.Parse ( field[count++] );
		}
		
		InsertData( newInfo );
	}

	/// <summary>
	/// A repeated stair logs a warning and keeps the first row.
	/// </summary>
	void InsertData( HeroTowerInfo newInfo )
	{
		if( dic.ContainsKey ( newInfo.stair ) )
		{
			LogManager.Log( LogType.Warning, "[HeroTowerTable] already exist stair : {0}", newInfo.stair );
		}
		else
		{
			dic.Add ( newInfo.stair, newInfo );
		}
	}
}
