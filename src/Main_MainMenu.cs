/*
 * Drives the main screen's menu buttons. Update_UI refreshes each new-content badge from user
 * data, achievements, timers and saved values. Most Click_ handlers open their screen with MainUI
 * as the return target and then close MainUI, and several first advance a matching tutorial step.
 * Adventure, Dungeon and Battle share Check_GameLock, which blocks entry while hero slots
 * overflow.
 */
using UnityEngine;

public class Main_MainMenu : MonoBehaviour 
{
	#region SerializeField

	[SerializeField] GameObject goBlackMarket;	
	[SerializeField] GameObject goFriendNew;
	[SerializeField] GameObject goAchievementNew;
	[SerializeField] GameObject goShopNew;
	[SerializeField] GameObject goGuideNew;
	[SerializeField] GameObject goAdventureNew;
	[SerializeField] GameObject goDungeonNew;
	[SerializeField] GameObject goBattleNew;
	[SerializeField] Transform trHeroManageBtn;
	
	#endregion

	public Transform GetHeroManageBtnTransform { get { return trHeroManageBtn; } }

	public void Update_UI()
	{
		Update_FriendNew();
		Update_ShopNew();
		Update_Achievement();
		Update_BalckMarket();
		Update_AdventureEvent();
		Update_Dungeon();
		Update_Battle();
	}

	public void Update_FriendNew()
	{
		// The badge shows when the friend-new flag is set or friend points can be sent.
		NGUITools.SetActive(goFriendNew, 
			MonoSingleton<UserInfo>.Instance.NewInfo.IsFriend || 
			MonoSingleton<UserInfo>.Instance.IsSendableFP);
	}

	public void Update_ShopNew()
	{
		//상점에서 사용가능한 정예영입권 수량이 있는지 카운트한다
		int normalCount = MonoSingleton<UserInfo>.Instance.GetItemCount(ItemType.eEmployScroll, 2);
		NGUITools.SetActive(goShopNew, normalCount > 0);
	}

	public void Update_AdventureEvent()
	{
		// Lit for a regular adventure event or for any entry in the special adventure list.
		bool isEvent = MonoSingleton<UserInfo>.Instance.IsHaveAdventureEvent || 
			           MonoSingleton<UserInfo>.Instance.SpecialAdventureList.Count > 0;
		NGUITools.SetActive(goAdventureNew, isEvent);
	}

	public void Update_Achievement()
	{
		int completableCount = MonoSingleton<AchManager>.Instance.GetCompletableCount();
		NGUITools.SetActive(goAchievementNew, completableCount > 0);
	}

	/// <summary>
	/// Checks run in priority order, and the first match lights the badge and returns. The badge is
	/// cleared only when none matches.
	/// </summary>
	public void Update_Dungeon()
	{
		//황제 토벌
		if (MonoSingleton<UserInfo>.Instance.Level >= GameInfoTable.EMPIRE_CONQUEST_LIMIT && 
			MonoSingleton<UserInfo>.Instance.NewInfo.IsEmpireConquest)
		{
			NGUITools.SetActive(goDungeonNew, true);
			return;
		}
        
		//시련의 탑
		if (MonoSingleton<UserInfo>.Instance.Level >= GameInfoTable.ABYSS_TOWER_LIMIT)
		{
			// With the default 0, a value never saved lets any positive server time light the
			// badge. Otherwise the badge lights once server time passes the saved value.
			long enterTime = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.ABYSS_TOWER_ENTER, 0);
			if (MonoSingleton<TimeManager>.Instance.ServerTime > enterTime)
			{
				NGUITools.SetActive(goDungeonNew, true);
				return;
			}
		}

		//무기,방어구 제작 던전
		if (MonoSingleton<UserInfo>.Instance.Level >= GameInfoTable.HERO_TOWER_LIMIT && OptionConfig.IsContentsOn(ContentsType.EQUIP_DUGNEON))
		{
			long enterTime = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.HERO_TOWER_ENTER, 0);
			if (MonoSingleton<TimeManager>.Instance.ServerTime > enterTime)
			{
				NGUITools.SetActive(goDungeonNew, true);
				return;
			}
		}

		NGUITools.SetActive(goDungeonNew, false);
	}

	private void Update_Battle()
	{
		NGUITools.SetActive(goBattleNew, MonoSingleton<UserInfo>.Instance.NewInfo.IsColosseum);
	}

	public void Update_BalckMarket()
	{
		NGUITools.SetActive(goBlackMarket, MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.HIDDEN_SHOP, 0));
	}	

	public void Click_HeroManagement()
	{
		// The tutorial step advances before the hero screen opens. The screen opens with MainUI as
		// its return target, and MainUI closes afterwards.
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero, TutorialType.MountingEquip, 
			TutorialType.UpgradeEquip_Main, TutorialType.HeroDetail))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}

		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroUI, UI_ID.MainUI);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
	}

	public void Click_DeckSetting()
	{
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.SetDeck, TutorialType.EmployHero_SetDeck))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}
		
		DeckSettingUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DeckSettingUI, UI_ID.MainUI) as DeckSettingUI;
		ui.Set_OpenType(RegionType.NONE);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
	}

	public void Click_Quest()
	{
		// The quest screen opens over the main menu: None is passed and MainUI stays open.
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AchievementUI, UI_ID.None);
	}

	public void Click_Friend()
	{
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.FriendUI, UI_ID.MainUI);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
	}

	public void Click_Guide()
	{
		GetCardCollectionPacket packet = new GetCardCollectionPacket();
		// The book opens only after the server reply arrives with ErrorCode 0. The reply packet
		// goes to HeroBookUI.SetUI. On an error nothing opens and MainUI stays.
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) =>
		{
			var rp = new GetCardCollectionPacket(result);
			if(rp.ErrorCode == 0)
			{
				var ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroBookUI, UI_ID.MainUI) as HeroBookUI;
				ui.SetUI(rp);
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
			}
		});
	}

	public void Click_Shop()
	{		
		ShopUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, UI_ID.MainUI) as ShopUI;
		// During the hire tutorials the shop opens on the hero tab and the tutorial advances.
		// Otherwise it opens on the package tab.
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.EmployHero, TutorialType.EmployHero_Luxury_Main))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
			ui.SetTab(ShopType.eHero, PackageType.eNone);
		}
		else
		{
			ui.SetTab(ShopType.ePackage, PackageType.eNone);
		}
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
	}

	public void Click_Adventure()
	{
		// Any running tutorial advances here, not just specific steps. This happens before the
		// lock check, so a blocked entry still advances it.
		if(MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying)
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}		

		if(Check_GameLock())
			return;

		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CampaignUI, UI_ID.MainUI);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
	}

	public void Click_Dungeon()
	{
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.EquipDungeon, TutorialType.DailyDungeon, 
			TutorialType.EmpireConquest, TutorialType.HeroTower))
		{
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
		}

		if(Check_GameLock())
			return;

		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonSelectUI, UI_ID.MainUI);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
	}
	
	public void Click_Battle()
	{
		// Everything runs in the callback given to AutoUpdate on the world conquest status, so the
		// screen opens only when that callback fires. During the world conquest tutorial the slot
		// lock check is skipped.
		MonoSingleton<UserInfo>.Instance.WCInfo.Status.AutoUpdate(delegate() {
			if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.WorldConquest))
			{
				MonoSingleton<TutorialManager>.Instance.NextTutorial();
			}
			else if(Check_GameLock())
			{
				return;
			}
			
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleSelectUI, UI_ID.MainUI);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
		});
	}
	
	/// <summary>
	/// 각 컨텐츠 입장시 잠금 조건에 걸렸는지 체크한다
	/// </summary>
	/// <returns><c>true</c> 보유 영웅 초과 <c>false</c> 조건 없음.</returns>
	private bool Check_GameLock()
	{
		// On overflow, a dialog explains the lock, and its callback jumps to the hero screen.
		// Callers must return on true, since their target screen is not opened here.
		if(MonoSingleton<UserInfo>.Instance.IsSlotOverflow)
		{
			var obj = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.OptionalDialogUI, UI_ID.None) as OptionalDialogUI;
			obj.SetUI(MessageID.eGameLock_SlotOverflow, MessageID.eMain_GoTo_HeroUI, MessageID.eConfirm);
			obj.SetCallback(delegate() 
			{
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroUI, UI_ID.MainUI);
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
			}, null, null);
			return true;
		}
		
		return false;		
	}
	
	public void Click_BlackMarket()
	{
		// An empty cached list triggers a fetch, and the market opens only when both ErrorCode and
		// Status are 0. A non-empty list opens at once without refreshing.
		if(MonoSingleton<UserInfo>.Instance.HiddenShopItemList.Count == 0)
		{
			GetHiddenShopItemsPacket packet = new GetHiddenShopItemsPacket();
			MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) => {
				var rp = new GetHiddenShopItemsPacket(result);				
				if(rp.ErrorCode == 0 && rp.Status == 0)
				{
					OpenBlackMarket();
				}
			});
		}
		else
		{
			OpenBlackMarket();
		}
	}

	private void OpenBlackMarket()
	{
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.HiddenShop))
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
			
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BlackMarketUI, UI_ID.MainUI);
	}


}
