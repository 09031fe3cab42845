/*
 * Describes bingo rewards as a type code, a table index and an amount, and turns them into display
 * text or a tooltip by looking the index up in the item, hero card, random box, buff or item set
 * table that the type selects. BingoRewardPageTable parses rows into a static dictionary of these
 * rewards keyed by page, so GetPageReward returns data only after the table has been parsed and
 * null for an unknown page.
 */
using UnityEngine;
using System.Collections.Generic;


public class BingoRewardinfo
{	
	public int			gift_type	= 0;
	public int			gift_index	= 0;
	public int			gift_value	= 0;
	
	public BingoRewardinfo() 
	{ 	
	}

	/// <summary>
	/// Builds the label from the name in the table that gift_type selects; PACKAGE and BUFF, an
	/// unknown type, or an index absent from its table all leave the name empty, so with isAmount
	/// the result is a leading space followed by the amount text.
	/// </summary>
	public string GetName(bool isAmount = true)
	{
		var name = string.Empty;
		MessageID msgID = MessageID.eNormal_EA;

		switch ( (BoardRewardType)gift_type )
		{
		case BoardRewardType.ITEM:
		{
            var item_info = ItemTable.GetItemInfo(gift_index);
            if (item_info == null)
                break;

			name = ItemTable.GetItemInfo( gift_index ).GetItemName;
			// Items of type 4, or the item with index 1012, format their amount through eVip_Page
			// instead of eNormal_EA.
			if ( item_info.item_type == 4 || item_info.index == 1012)
			{
				msgID = MessageID.eVip_Page;
			}
		}
		break;
		case BoardRewardType.PACKAGE: /*not support*/ break;
		case BoardRewardType.BUFF: /*not support*/ break;
		case BoardRewardType.HERO:
		{
			var card = CardTable.GetCardInfo( gift_index );
			if( card == null ) break;
			name = card.GetName;
        }
        break;
		case BoardRewardType.RANDOM_BOX:
		{
            var rb_info = RandomBoxTable.GetRandomBoxInfo(gift_index);
            if (rb_info == null)
                break;

			name = rb_info.GetName;
		}
		break;
		case BoardRewardType.ITEM_SET:
		{
			var item_set_info = ItemSetTable.GetItemSetInfo( gift_index );
			if( item_set_info == null ) break;
			name = item_set_info.GetName;
		}
		break;
		}

		if (isAmount)
			return string.Format("{0} {1}", name, MessageManager.GetMessage(msgID, Utility.Short_Num(gift_value)));
		else
			return name;
	}

	/// <summary>
	/// Only HERO opens a window: it hides any open tooltip and shows the card detail UI anchored at
	/// tf. The other types show a text tooltip, and PACKAGE or an index absent from its table shows
	/// nothing.
	/// </summary>
	public void Show_Tooltip( Transform tf )
	{
		switch( (BoardRewardType)gift_type )
		{
	    case BoardRewardType.ITEM:
		{
			var item_info = ItemTable.GetItemInfo( gift_index );
			if( item_info == null ) break;

			UITooltip.ShowItemText( item_info.GetItemName, item_info.GetTooltip, tf );
		}
		break;
	    case BoardRewardType.PACKAGE: /*not support*/ break;
	    case BoardRewardType.BUFF:
		{
			var buff_info = CampaignBuffTable.GetCampaignBuffInfo(gift_index);
			if( buff_info == null ) break;
			UITooltip.ShowItemText( buff_info.GetName, buff_info.GetTip, tf );
		}
		break;
	    case BoardRewardType.HERO:
		{
			UITooltip.Hide();
			var card_info = CardTable.GetCardInfo( gift_index );
			if( card_info == null ) break;
			CardDetailUI cardInfoUI = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.CardDetailUI, UI_ID.None ) as CardDetailUI;
			cardInfoUI.SetHero( true, card_info, 1, tf, true );
		}
		break;
	    case BoardRewardType.RANDOM_BOX:
		{
			var box_info = RandomBoxTable.GetRandomBoxInfo( gift_index );
			if( box_info == null ) break;
			UITooltip.ShowItemText( box_info.GetName, box_info.GetTooltip, tf );
		}
		break;
	    case BoardRewardType.ITEM_SET:
		{
			var item_set_info = ItemSetTable.GetItemSetInfo( gift_index );
			if( item_set_info == null ) break;
			UITooltip.ShowItemText( item_set_info.GetName, item_set_info.GetTooltip, tf );
		}
		break;
		}
	}
}

public class BingoRewardPageInfo : BingoRewardinfo
{
	public int		index		= 0;
	
	public BingoRewardPageInfo() 
	{ 	
	}	
}

public class BingoRewardPageTable : TableBase
{
	public BingoRewardPageTable()
	{
	}

	private static Dictionary<int, BingoRewardPageInfo>		mList	= new Dictionary<int, BingoRewardPageInfo>();

	public static BingoRewardPageInfo GetPageReward(int page)
	{
		BingoRewardPageInfo data;
		if(mList.TryGetValue(page, out data))
			return data;
		return null;
	}	

	public override void Clear()
	{
		mList.Clear();
	}

	/// <summary>
	/// Row columns are page index, gift type, gift index and amount; Dictionary.Add throws
	/// ArgumentException on a repeated page index instead of skipping the row as the other tables
	/// do.
	/// </summary>
	protected override void Parsing( string line, char separator )
	{
		BingoRewardPageInfo newInfo = new BingoRewardPageInfo();

		string[] strZero = line.Split(separator);
		int count = 0;
		newInfo.index							= int.Parse(strZero[count++]);
		newInfo.gift_type						= int.Parse(strZero[count++]);
		newInfo.gift_index						= int.Parse(strZero[count++]);
		newInfo.gift_value						= int.Parse(strZero[count++]);
		
		mList.Add( newInfo.index, newInfo );
	}	
}
