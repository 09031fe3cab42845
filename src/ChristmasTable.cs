/*
 * Holds up to three rewards per key, parsed from table rows into a static dictionary of lists, and
 * shows a tooltip or hero card for one reward by resolving its index in the table chosen by its
 * type. GetChristmasRewardInfo hands back the stored list itself, or null for an unknown key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChristmasRewardInfo
{
	public int type; // RewardType
	public int index;
	public int value;
	
	public ChristmasRewardInfo ()
	{
	}
	
	/// <summary>
	/// Types without a case, PACKAGE included, and indexes absent from their table show nothing;
	/// HERO hides the tooltip before opening the card detail window at tf.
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
			case RewardType.BUFF:
			{
				CampaignBuffInfo buffInfo = CampaignBuffTable.GetCampaignBuffInfo( index );
				if( buffInfo == null ) break;
				UITooltip.ShowItemText( buffInfo.GetName, buffInfo.GetTip, tf );
				break;
			}
			
			case RewardType.HERO:
			{
				UITooltip.Hide();
				CardInfo card_info = CardTable.GetCardInfo( index );
				if( card_info == null ) break;
				CardDetailUI cardInfoUI = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.CardDetailUI, UI_ID.None ) as CardDetailUI;
				cardInfoUI.SetHero( true, card_info, 1, tf, true );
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

public class ChristmasTable : TableBase
{
	// Reward types of ChristmasRewardInfo.type
	public const int CHRISTMAS_ITEM_TYPE = (int)RewardType.ITEM;
	public const int CHRISTMAS_BUFF_TYPE = (int)RewardType.BUFF;
	public const int CHRISTMAS_CARD_TYPE = (int)RewardType.HERO;
	public const int CHRISTMAS_RBOX_TYPE = (int)RewardType.RANDOM_BOX;
	public const int CHRISTMAS_SET_TYPE = (int)RewardType.ITEM_SET;

	static Dictionary<int, List<ChristmasRewardInfo>> dic = new Dictionary<int, List<ChristmasRewardInfo>>();

	public override void Clear()
	{
		dic.Clear();
	}
	
	public static List<ChristmasRewardInfo> GetChristmasRewardInfo( int index )
	{
		List<ChristmasRewardInfo> info = null;
		
		if( dic.TryGetValue( index, out info ) )
			return info;

		return null;
	}
	
	protected override void Parsing( string line, char separator )
	{
		List<ChristmasRewardInfo> newList = new List<ChristmasRewardInfo>();
		string[] field = line.Split (separator);
		
		int count = 0;
		int key = int.Parse ( field[count++] );
		
		// A slot with type 0 consumes only its type field, so later slots shift left: row
		// 5,1,100,2,0,3,7,1 gives key 5 with two rewards, type 1 index 100 value 2 and type 3
		// index 7 value 1.
		for( int i = 0 ; i < 3 ; ++i )
		{
			ChristmasRewardInfo newInfo = new ChristmasRewardInfo();
			newInfo.type = int.Parse( field[count++] );
			
			if( newInfo.type == 0 )
				continue;
			
			newInfo.index = int.Parse( field[count++] );
			newInfo.value = int.Parse( field[count++] );
			
			newList.Add( newInfo );
		}
		
		InsertData( key, newList );
	}
	
	/// <summary>
	/// A repeated key is logged as a warning and the first list is kept, so later rows with the
	/// same key are dropped.
	/// </summary>
	void InsertData( int key, List<ChristmasRewardInfo> newList )
	{
		if( dic.ContainsKey( key ) )
		{
			LogManager.Log( LogType.Warning, "[ChristmasTable] already exist key : {0}", key );
		}
		else
		{
			dic.Add( key, newList );
		}
	}
}
