/*
 * Keeps a bar of resource counters at the top of the screen and decides which of them each screen
 * shows. On its first call, SetTopUI builds a lookup from item type to counter out of the
 * serialized array and records the calling screen. It then hides every counter and shows and
 * places only the ones listed for that screen. Later calls refresh counters, forward gains and
 * losses to the matching counter, or close the calling screen and open ShopUI. SetTopUI must run
 * before LevelUp, Reset_TimerCallback or any click handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopUI : UIBase 
{
	[SerializeField] GameObject goBlock;

	[SerializeField] Top_Item[] scGoods;

	/// <summary>
	/// Filled once from scGoods on the first SetTopUI, so any indexer lookup before that throws
	/// KeyNotFoundException. Two items with the same Type make Add throw ArgumentException.
	/// </summary>
	Dictionary<ItemIndexType, Top_Item> _goods_data = new Dictionary<ItemIndexType, Top_Item>();
	/// <summary>
	/// Screen that last called SetTopUI. The click handlers close it and pass it to OpenUI along
	/// with the shop.
	/// </summary>
	UI_ID _call_ui;

	public void SetTopUI(UI_ID id)
	{
		if(_goods_data.Count == 0)
		{
			for(int i=0; i<scGoods.Length; i++)
			{
				Top_Item item = scGoods[i];

				_goods_data.Add(item.Type, item);
			}
		}

		// goBlock starts hidden for every screen, and only the AdventureUI and ShopUI cases turn
		// it back on.
		NGUITools.SetActive(goBlock, false);
		_call_ui = id;

		SetPosNVisible(id);
	}

	void SetPosNVisible(UI_ID id)
	{
		for(int i=0; i<scGoods.Length; i++)
		{
			scGoods[i].Init();
		}

		// Init above hid every item, so only the items named in the matched case appear, and an id
		// with no case leaves the bar empty. Offsets are X positions that Top_Item mirrors under
		// inversion, so -705 becomes +705.
		switch(id)
		{
		case UI_ID.MainUI:
			_goods_data[ItemIndexType.ENERGY].SetPosNVisible(-705f);
			_goods_data[ItemIndexType.KEY].SetPosNVisible(-536f);
			_goods_data[ItemIndexType.SWORD].SetPosNVisible(-381f);
			_goods_data[ItemIndexType.GOLD].SetPosNVisible(-222f);
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			break;

		case UI_ID.AdventureUI:
			NGUITools.SetActive(goBlock, true);

			_goods_data[ItemIndexType.ENERGY].SetPosNVisible(-395f);
			_goods_data[ItemIndexType.GOLD].SetPosNVisible(-222f);
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			break;

		case UI_ID.FriendUI:
			_goods_data[ItemIndexType.FP].SetPosNVisible(-80f);			//(-20)+(-60) = -80
			break;

		case UI_ID.CampaignUI:
			_goods_data[ItemIndexType.ENERGY].SetPosNVisible(-395f);
			_goods_data[ItemIndexType.GOLD].SetPosNVisible(-222f);
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			break;
			
		case UI_ID.DungeonSelectUI:
		case UI_ID.DungeonUI:
			_goods_data[ItemIndexType.KEY].SetPosNVisible(-386f);
			_goods_data[ItemIndexType.GOLD].SetPosNVisible(-222f);
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			break;
		case UI_ID.EmpireConquestUI:
		case UI_ID.EmpireConquestInfoUI:
			_goods_data[ItemIndexType.KEY].SetPosNVisible(-386f);
			_goods_data[ItemIndexType.GOLD].SetPosNVisible(-222f);
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			_goods_data[ItemIndexType.EC_TICKET].SetPosNVisible(-520f);
			break;

		case UI_ID.EmpireConquestFriendResetUI:
			_goods_data[ItemIndexType.FP].SetPosNVisible(-214f);		//(-20)+(-60)+(-134)
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			break;

		case UI_ID.ShopUI:
			NGUITools.SetActive(goBlock, true);
			_goods_data[ItemIndexType.GOLD].SetPosNVisible(-222f);
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			break;

		case UI_ID.HeroUI:
		case UI_ID.DeckSettingUI:
		case UI_ID.BlackMarketUI:
			_goods_data[ItemIndexType.GOLD].SetPosNVisible(-222f);
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			break;

		case UI_ID.WorldUI:
		case UI_ID.WorldBattleUI:
		case UI_ID.BattleSelectUI:
			_goods_data[ItemIndexType.SWORD].SetPosNVisible(-381f);
			_goods_data[ItemIndexType.GOLD].SetPosNVisible(-222f);
			_goods_data[ItemIndexType.DIAMOND].SetPosNVisible(-70f);
			break;

		case UI_ID.AbyssTowerUI:
		case UI_ID.HeroTowerUI:
			_goods_data[ItemIndexType.KEY].SetPosNVisible(-79f);		//(-20)+(-59)
			break;
		}
	}

	public void Reset_TimerCallback(int itemIndex)
	{
		// The int is cast straight to ItemIndexType, and a type with no item in the map throws at
		// the indexer.
		ItemIndexType type = (ItemIndexType)itemIndex;

		_goods_data[type].Update_TimerValue();
	}

	public void LevelUp()
	{
		// Refreshes the ENERGY, KEY and SWORD labels and their timer hooks, so all three must
		// exist in scGoods.
		_goods_data[ItemIndexType.ENERGY].Update_TimerValue();
		_goods_data[ItemIndexType.KEY].Update_TimerValue();
		_goods_data[ItemIndexType.SWORD].Update_TimerValue();
	}
	
	public void Click_CP()
	{
		// Each Click_ handler closes the calling screen before opening ShopUI. Every handler
		// except Click_Cash selects the eCashShop tab, and Click_Cash selects eCharge.
		MonoSingleton<UIManager>.Instance.CloseUI(_call_ui, false);
		
		ShopUI shopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, _call_ui) as ShopUI;
		shopUI.SetTab(ShopType.eCashShop, PackageType.eNone);
	}

	public void Click_BP()
	{
		MonoSingleton<UIManager>.Instance.CloseUI(_call_ui, false);
		
		ShopUI shopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, _call_ui) as ShopUI;
		shopUI.SetTab(ShopType.eCashShop, PackageType.eNone);
	}

	public void Click_Sword()
	{
		MonoSingleton<UIManager>.Instance.CloseUI(_call_ui, false);
		
		ShopUI shopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, _call_ui) as ShopUI;
		shopUI.SetTab(ShopType.eCashShop, PackageType.eNone);
	}

	public void Click_Gold()
	{
		MonoSingleton<UIManager>.Instance.CloseUI(_call_ui, false);
		
		ShopUI shopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, _call_ui) as ShopUI;
		shopUI.SetTab(ShopType.eCashShop, PackageType.eNone);
	}

	public void Click_Cash()
	{
		MonoSingleton<UIManager>.Instance.CloseUI(_call_ui, false);
		
		ShopUI shopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, _call_ui) as ShopUI;
		shopUI.SetTab(ShopType.eCharge, PackageType.eNone);
	}


	public void Click_EmpireConquestTicket()
	{
		MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEmpireConquest_Notify, 2.0f);
	}
	

	public void ValueChange(ItemIndexType type, int value)
	{
		// A zero change is dropped so no animation plays. A type with no item is skipped quietly
		// through TryGetValue rather than throwing.
		if(value == 0)	return;

		Top_Item top_item;
		if(_goods_data.TryGetValue(type, out top_item))
		{
			top_item.ValueChange(value);
		}
	}

	
	[SerializeField]
	private Transform tfGoldIcon;
	public Vector3 GetGoldPosition()
	{
		// Returns the world-space position, not the local one.
		return tfGoldIcon.position;
	}
}
