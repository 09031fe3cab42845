/*
 * Drives the main lobby screen: when it opens it refreshes the leader portrait, the child menus,
 * the package shortcut icons and the event icons, then runs a chain of pop-ups that may open on
 * their own. Update_Package rebuilds two lists of package types that are still worth showing.
 * Update_ShowPackage then picks one normal and one special type from those lists for the icons.
 * The same lists decide which packages Check_Package and CR_ForceOpenPackage may pop up.
 * Check_ForceOpen walks its checks in a fixed order and stops at the first one that opens
 * something. Callers resume it later through a ForceOpen step, and Check_Tutorial can be re-run by
 * network or auto-update callbacks.
 */
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;
using System;

public class MainUI : UIBase
{
	#region Private Members
	[SerializeField]
	private UITexture				texLeader			= null;

	[SerializeField]	
	private UIGrid					gridPackageIcon		= null;

	[SerializeField]	
	private UISprite				spPackageIcon		= null;

	[SerializeField]
	private UILabel					lbPackageName		= null;

	[SerializeField]
	private UISprite				spSpecialPackageIcon= null;

	[SerializeField]
	private UILabel					lbSpecialPackageName= null;

	[SerializeField]
	private UILabel					lbRemainTime		= null;
	
	[SerializeField]	
	private UIGrid					gridEvent			= null;
	
	[SerializeField]
	private GameObject				goChuseokEvent		= null;
	
	[SerializeField]
	private GameObject				goMileageShop		= null;

	[SerializeField]
	private GameObject				goHeroChallenge		= null;

	[SerializeField]
	private GameObject				goHeroChallenge_new	= null;

	[SerializeField]
	private GameObject				goBingoEvent		= null;

	[SerializeField]
	private GameObject				goLuckyBoxEvent		= null;

	[SerializeField]
	private GameObject				goChristmasEvent	= null;

	[SerializeField]
	private GameObject				goFreeEC			= null;

	[SerializeField]
	private UILabel					lbFreeEC_RemainTime	= null;

	[SerializeField]
	private GameObject				goFreeAT			= null;
	
	[SerializeField]
	private UILabel					lbFreeAT_RemainTime	= null;

	[SerializeField]
	private GameObject				goGold_x2			= null;
	
	[SerializeField]
	private UILabel					lbGold_x2_RemainTime= null;

	[SerializeField]
	private GameObject				goNaveCafe			= null;

	[SerializeField]
	private GameObject				goSocial			= null;

	[SerializeField]
	private GameObject				goSocialExtend		= null;

	[SerializeField]
	private Main_UserInfo			scUserInfo			= null;
	
	[SerializeField]
	private Main_MainMenu			scMenu				= null;
	
	[SerializeField]
	private Main_SideMenu			scSideMenu			= null;

	[SerializeField]
	private Main_BuffList			scBuffList			= null;

	/// <summary>
	/// Package type behind the normal icon, or eNone when no icon is shown; Click_PackageIcon uses
	/// it to pick the shop tab.
	/// </summary>
	private PackageType				mShowPackageType		= PackageType.eNone;
	/// <summary>
	/// Package type behind the special icon, or eNone; Click_SpecialPacageIcon uses it to pick the
	/// shop tab.
	/// </summary>
	private PackageType				mShowSpecialPackageType	= PackageType.eNone;
	/// <summary>
	/// Normal package types that still have something to buy, in the order Check_PackageState added
	/// them; index 0 is the one shown on the icon.
	/// </summary>
	private List<PackageType>	    mIsShowNormalPackageList	= new List<PackageType>();
	/// <summary>
	/// Special package types that still have something to buy, in enum order; the last recognised
	/// entry is the one shown on the icon.
	/// </summary>
	private List<PackageType>	    mIsShowSpecialPackageList	= new List<PackageType>();

	/// <summary>
	/// True while the social sub-panel is expanded; Click_Social flips it and Open resets it to
	/// collapsed.
	/// </summary>
	private bool					mIsSocialExtend			= false;
	#endregion

	#region Public Method
	// Main R
	public Main_UserInfo GetUserInfoUI	{ get { return scUserInfo;	} }
	public Main_MainMenu GetMenuUI		{ get { return scMenu;		} }
	public Main_SideMenu GetSideUI		{ get { return scSideMenu;	} }
	public Main_BuffList GetBuffUI	    { get { return scBuffList;  } }
	#endregion

	#region Inherited Method
	/// <summary>
	/// Runs once before any Open: sets up the buff list UI and hides the cafe icon, which nothing
	/// in this class turns back on.
	/// </summary>
	public override void Create()			// Init
	{
		base.Create();

		scBuffList.Init_UI();

		NGUITools.SetActive(goNaveCafe, false);
	}

	public override void Open()
	{
		base.Open();
		(MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI) as Component).SendMessage("SetTopUI", UI_ID.MainUI, SendMessageOptions.DontRequireReceiver);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.QuickMenuUI, false);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);

		// A missing representative card clears the portrait texture, so a leader from an earlier
		// Open cannot linger. The same value, null or not, goes to scUserInfo.UpdateUI.
		UserCardInfo leader = MonoSingleton<UserInfo>.Instance.GetRepresentativeCard();
		if (leader != null)
		{
			ImageManager.LoadImage(texLeader, ImageManager.ImageType.Hero, leader.GetCardInfo.image_name);
		}
		else
		{
			texLeader.mainTexture = null;	
		}

		NGUITools.SetActive(spPackageIcon.gameObject		, false);
		NGUITools.SetActive(spSpecialPackageIcon.gameObject, false);

		scUserInfo.UpdateUI(leader);
		scMenu.Update_UI();
		scSideMenu.Update_UI();
		scBuffList.Update_UI();

		// Package and event icons must be rebuilt before Check_ForceOpen, because Check_Package
		// reads the lists that Update_Package fills.
		Update_Package();
		Update_Event();

		// Each Open restarts the pop-up chain from the first step. The first-login steps only run
		// while TempValue.IsFirstStart is still set.
		Check_ForceOpen(ForceOpen.eFirst);

		// The social button shows collapsed on every Open, whatever state it was left in.
		NGUITools.SetActive(goSocial, true);
		NGUITools.SetActive(goSocialExtend, false);

		mIsSocialExtend = false;
	}// Open()

	public override void Event_ESC()
	{
		// Back or escape on the main screen asks about exit, passing GameManager.EndApplication as
		// the dialog's callback.
		MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eExit, MonoSingleton<GameManager>.Instance.EndApplication);
	}
	#endregion

	#region Private Method
	/// <summary>
	/// Resets both selections, both lists and all icon labels, then rebuilds them. The lists stay
	/// empty and the icons stay hidden until IsCampaignClear(1, 1, 5) is true.
	/// </summary>
	public void Update_Package()
	{
		mShowPackageType = PackageType.eNone;
		mShowSpecialPackageType = PackageType.eNone;

		mIsShowNormalPackageList.Clear();
		mIsShowSpecialPackageList.Clear();

		NGUITools.SetActive(spPackageIcon.gameObject, false);
		NGUITools.SetActive(spSpecialPackageIcon.gameObject, false);

		lbRemainTime.text = string.Empty;
		lbPackageName.text = string.Empty;
		lbSpecialPackageName.text = string.Empty;

		// 스테이지 1-1-4 클리어 후 기본 패키지 나오도록
		if (MonoSingleton<UserInfo>.Instance.IsCampaignClear(1, 1, 5) == true)		
		{
			// 일반 패키지 리스트 체크
			for (PackageType type = PackageType.eStarter; type < PackageType.eBreakLimit; ++type)
			{
				// Walks every enum value from eStarter up to, not including, eBreakLimit as a
				// normal package, so the enum's declaration order decides the list order.
				Check_PackageState(false, type);
			}
			
			// 스페셜 패키지 리스트 체크
			for (PackageType type = PackageType.eBreakLimit; (int)type < 20; ++type)
			{
				// Walks every value from eBreakLimit up to, not including, the integer 20 as a
				// special package; types numbered 20 or higher are never checked.
				Check_PackageState(true, type);
			}

			// Runs only after both lists are complete, because it chooses its entries by position
			// in them.
			Update_ShowPackage();
		}

		// Re-lays the package grid whether or not any icon turned visible.
		gridPackageIcon.Reposition();
	}

	/// <summary>
	/// Adds type to the normal or special list unless its items are sold out for this user. A null
	/// package list, or any item that IsValidShopItem rejects, leaves the type out altogether.
	/// </summary>
	private void Check_PackageState(bool isSpecial, PackageType type)
	{
		List<PackageInfo> packageList = PackageTable.GetPackageList(type);
		if (packageList != null)
		{
			int boughtCount = 0; 
			// 패키지의 모든 아이템을 산 경우 아이콘 출력 X
			for (int i = 0; i < packageList.Count; ++i)
			{
				PackageInfo package = packageList[i];
				
				// 판매 중지 또는 시간제 구입 제한된 경우 리스트에서 제외한다.
				if (MonoSingleton<UserInfo>.Instance.IsValidShopItem(package.index) == false)	{ return; }
				// Items with no positive purchase limit are skipped. They never count as sold out,
				// so in the per-item branch their presence keeps boughtCount below
				// packageList.Count.
				if (package.purchase_limit_value <= 0)	{ continue; }
				
				int limit = 0;
				// TryGetValue leaves limit at 0 when the item has never been bought.
				MonoSingleton<UserInfo>.Instance.BoughtItemList.TryGetValue(package.index, out limit);

				// For these three types purchases are summed across all items. Example: two items
				// with limit 3, bought 1 and 2, gives a running sum of 1 and then 3. The sum
				// reaches 3 at the second item, so the type is dropped.
				if (type == PackageType.eMonthly || type == PackageType.eEast || type == PackageType.eWest)
				{
					boughtCount += limit;
					if (boughtCount >= package.purchase_limit_value)
					{
						return;
					}
				}
				else
				{
					// Other types count how many items have reached their own limit. The type is
					// dropped only once that count equals the number of items, meaning every item
					// is sold out.
					if (limit >= package.purchase_limit_value)
					{
						boughtCount += 1; 
					}
					
					if (boughtCount >= packageList.Count)
					{
						return;
					}
				}
			}			

			if (isSpecial == true)
			{
				mIsShowSpecialPackageList.Add(type);
			}
			else
			{
				// eMonthlyFee is placed just in front of eMonthly when eMonthly is already in the
				// list. This puts it ahead in both the icon choice and the list order.
				if (type == PackageType.eMonthlyFee)
				{
					int idx = mIsShowNormalPackageList.FindIndex(x => x == PackageType.eMonthly);
					if (idx >= 0)	
					{	
						mIsShowNormalPackageList.Insert(idx, type); 
					}
					else
					{
						mIsShowNormalPackageList.Add(type);
					}
				}
				else
				{
					mIsShowNormalPackageList.Add(type);
				}
			}
		}		
	}

	/// <summary>
	/// Fills in the special icon first, then the normal icon. It only reads the two lists and does
	/// not change them.
	/// </summary>
	private void Update_ShowPackage()
	{
		// 우선 순위에 따라 체크
		mShowSpecialPackageType = PackageType.eNone;
		// Scans from the end, so the highest enum value with a known case wins. Example: list
		// [eBreakLimit, eChristmas] shows eChristmas when eChristmas has a case here. A type with
		// no case is skipped by default, and an empty list leaves eNone.
		for (int i = mIsShowSpecialPackageList.Count - 1; i >= 0; --i)
		{
			PackageType type_ = mIsShowSpecialPackageList[i];

			switch(type_) 
			{
				case PackageType.eChristmas:
					spSpecialPackageIcon.spriteName = "icon_pack_christmas";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_Christmas_Package);
					break;
				case PackageType.eHeroTower:
					spSpecialPackageIcon.spriteName = "icon_pack_break_limit";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_HeroTower_Package);
					break;
				case PackageType.eBestAndAlmost:
					spSpecialPackageIcon.spriteName = "icon_pack_break_limit";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_BestAndAlmost_Package);
					break;
				case PackageType.eBreakLimit:
					spSpecialPackageIcon.spriteName = "icon_pack_break_limit";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_BreakLimit_Package);
					break;
				case PackageType.eChuSeok:
					spSpecialPackageIcon.spriteName = "icon_pack_chuseok";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_ChuSeok_Package);
					break;
				case PackageType.eMontnlyLimit:
					spSpecialPackageIcon.spriteName = "icon_pack_break_limit";
					// eMontnlyLimit gets an icon but an empty name label.
					lbSpecialPackageName.text = string.Empty;
					break;
				case PackageType.eSpecialHire:
					spSpecialPackageIcon.spriteName = "icon_pack_specialadv";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_SpecialHire_Package);
					break;
				case PackageType.eEast:
					spSpecialPackageIcon.spriteName = "icon_pack_eastwest";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_East_Package);
					break;
				case PackageType.eWest:
					spSpecialPackageIcon.spriteName = "icon_pack_eastwest";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_West_Package);
					break;
				case PackageType.eAlibaba:
					spSpecialPackageIcon.spriteName = "icon_pack_alibaba";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_Alibaba_Package);
					break;
				case PackageType.eHeroicPremium:
					spSpecialPackageIcon.spriteName = "icon_pack_premiumpack";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_HeroicPremium_Package);
					break;
				case PackageType.eChanceupRoland:
					spSpecialPackageIcon.spriteName = "icon_pack_chanceup_roland";
					lbSpecialPackageName.text = MessageManager.GetMessage(MessageID.eMain_ChanceupRoland_Package);
					break;
				default : 
					continue;
			}

			mShowSpecialPackageType = type_;
			break;
		}

		// The special icon is hidden when no entry matched. Its sprite and label keep whatever
		// earlier values they had.
		bool isSpecialOpen = (mShowSpecialPackageType == PackageType.eNone) ? false : true;
		NGUITools.SetActive(spSpecialPackageIcon.gameObject, isSpecialOpen);

		// 일반 패키지
		if (mIsShowNormalPackageList.Count > 0)
		{
			// The normal icon is turned on for any non-empty list. A first entry with no case
			// below keeps the previous sprite and name.
			NGUITools.SetActive(spPackageIcon.gameObject, true);

			mShowPackageType = mIsShowNormalPackageList[0];
			switch (mShowPackageType)
			{
				case PackageType.eStarter:
				{
					spPackageIcon.spriteName = "icon_pack_beginner";
					lbPackageName.text = MessageManager.GetMessage(MessageID.eMain_Starter_Package);
				}
				break;
				case PackageType.eGrowth:
				{
					spPackageIcon.spriteName = "icon_pack_growth";
					lbPackageName.text = MessageManager.GetMessage(MessageID.eMain_Growth_Package);
				}
				break;
				case PackageType.eMonthly:
				{
					spPackageIcon.spriteName = "icon_pack_monthly";
					lbPackageName.text = MessageManager.GetMessage(MessageID.eMain_Monthly_Package);
				}
				break;
				case PackageType.eMonthlyFee:
				{
					spPackageIcon.spriteName = "icon_pack_ration";
					lbPackageName.text = MessageManager.GetMessage(MessageID.eMain_MonthlyFee_Package);
				}
				break;
			}

			// 스타터 패키지는 남은 시간 표시
			if(mShowPackageType == PackageType.eStarter)
			{
				// Only the first starter item drives the countdown. The callback is registered
				// with TimeManager under that item's index and rewrites lbRemainTime on each
				// update it receives.
				List<PackageInfo> packageList = PackageTable.GetPackageList(PackageType.eStarter);
				if (packageList != null)
				{
					PackageInfo package = packageList[0];
					MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_EXPIRE, package.index, (remain) =>
					{
					    var ts = TimeSpan.FromSeconds(remain);
					    // Hours are total hours and are not wrapped at 24. Example: 90061 seconds
					    // is 25 hours, 1 minute and 1 second, shown as 25:01:01.
					    lbRemainTime.text = string.Format("{0:#00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
					});
				}
			}
		}
	}
	#endregion

	#region Event Button
	/// <summary>
	/// Shows or hides each event button from user and achievement state, then re-lays the grid.
	/// GetEventDetailInfo calls it again after the server reports an event as ended.
	/// </summary>
	public void Update_Event()
	{
		bool isShowMileageShop = MonoSingleton<UserInfo>.Instance.ShopList.ContainsKey(ShopType.eMileage);
		NGUITools.SetActive(goMileageShop, isShowMileageShop);

		NGUITools.SetActive(goHeroChallenge, MonoSingleton<AchManager>.Instance.HC_IsOpen);

		// When the unlock day equals the clear day, IsNoMoreAch is asked with day 0; otherwise it
		// is asked with the unlock day. The new badge shows while more hero challenge achievements
		// remain.
		bool isClearDay = (MonoSingleton<AchManager>.Instance.HC_UnlockDay == MonoSingleton<AchManager>.Instance.HC_ClearDay);
		bool isNoMoreAch = MonoSingleton<AchManager>.Instance.IsNoMoreAch(AchManager.AchievementType.eHeroChallenge, isClearDay ? 0 : MonoSingleton<AchManager>.Instance.HC_UnlockDay);
		NGUITools.SetActive(goHeroChallenge_new, !isNoMoreAch);

		SetEventIcon_RemainTime(S_EventListInfo.EventType.CHUSEOK		, goChuseokEvent);
		SetEventIcon_RemainTime(S_EventListInfo.EventType.BINGO			, goBingoEvent);
		SetEventIcon_RemainTime(S_EventListInfo.EventType.LUCKY_BOX		, goLuckyBoxEvent);
		SetEventIcon_RemainTime(S_EventListInfo.EventType.CHRISTMAS		, goChristmasEvent);
		SetEventIcon_RemainTime(S_EventListInfo.EventType.FREE_EC		, goFreeEC	, lbFreeEC_RemainTime);
		SetEventIcon_RemainTime(S_EventListInfo.EventType.FREE_AT		, goFreeAT	, lbFreeAT_RemainTime);
		SetEventIcon_RemainTime(S_EventListInfo.EventType.GOLD_DOUBLE	, goGold_x2	, lbGold_x2_RemainTime);
		gridEvent.Reposition();
	}

	/// <summary>
	/// The icon is visible exactly when the event is in the user's event list. A countdown callback
	/// is registered under the event's numeric type only when a label is given and the icon is
	/// visible.
	/// </summary>
	private void SetEventIcon_RemainTime(S_EventListInfo.EventType type, GameObject icon, UILabel time = null)
	{
		bool isIconVisible = MonoSingleton<UserInfo>.Instance.EventList.ContainsKey(type);
		NGUITools.SetActive(icon, isIconVisible);

		if (isIconVisible && time != null)
		{
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.USER_EVENT, (int)type, (remain) => {
					var ts = TimeSpan.FromSeconds(remain);
		    		time.text = string.Format("{0:#00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
				});
		}
	}
	#endregion // Event Button

	#region Force Open
	/// <summary>
	/// Ordered steps of the first-login pop-up chain. Check_ForceOpen compares them with &lt; and
	/// &lt;=, so passing a later step resumes the chain after that point.
	/// </summary>
	public enum ForceOpen { eFirst = 0, eNotice, eEventView, ePackage, eVipDailyReward, eDailyReward, eColosseum }
	
	/// <summary>
	/// Priority order for package pop-ups: Check_Package scans it from the front, starting just
	/// after the package last shown.
	/// </summary>
	private static readonly List<PackageType> ForceOpenPackages = new List<PackageType>
	{
		PackageType.eChanceupRoland,	PackageType.eHeroicPremium,		PackageType.eAlibaba,		PackageType.eWest,		
		PackageType.eEast,				PackageType.eSpecialHire,		PackageType.eMontnlyLimit,	PackageType.eMonthlyFee,
		PackageType.eMonthly,			PackageType.eGrowth,			PackageType.eStarter,	 	// Daily

		PackageType.eBreakLimit,		PackageType.eChuSeok,			PackageType.eBestAndAlmost,	PackageType.eHeroTower,	

		PackageType.eChristmas
	};

	/// <summary>
	/// Each check either opens something and returns true, which ends this pass, or returns false
	/// and the next check runs. Worked by step value: eFirst runs every check; eNotice and
	/// eEventView start at the event view; ePackage starts at packages, after stepPackage;
	/// eVipDailyReward starts at the daily reward; eDailyReward starts at the colosseum; eColosseum
	/// skips all first-login checks.
	/// </summary>
	public void Check_ForceOpen(ForceOpen step, PackageType stepPackage = PackageType.eNone)
	{
		// Shared with the callbacks Check_Tutorial schedules. It turns true only when this pass
		// ends with nothing opened, and the callbacks re-run Check_Tutorial only while it is true.
		var isNoMoreForceOpen = new StructPointer<bool>(false);

		// 첫 로그인 시
		if (TempValue.IsFirstStart)
		{
			// 공지사항
			if (step < MainUI.ForceOpen.eNotice)
			{
				// Only a step of eFirst reaches the notice check, so resuming from any later step
				// never reopens the notice.
				if (Check_Notice() == true)
				{
					return;
				}
			}

			// 이벤트 페이지
			if (step <= MainUI.ForceOpen.eEventView)
			{
				if (Check_EventView() == true)
				{
					return;
				}
			}

			// 패키지 연동
			if (step <= MainUI.ForceOpen.ePackage)
			{
				if (Check_Package(step, stepPackage) == true)
				{
					return;
				}
			}

			// VIP 데일리 선물
			if (step < MainUI.ForceOpen.eVipDailyReward)
			{
				if (Check_VipDailyGift() == true)
				{
					return;
				}
			}

			// 출석보상
			if (step < MainUI.ForceOpen.eDailyReward)
			{
				if (Check_DailyReward() == true)
				{
					return;
				}
			}

			if (step < MainUI.ForceOpen.eColosseum)
			{
				if (Check_Colosseum() == true)
				{
					return;
				}
			}

			// The flag is cleared only after every first-login check returned false in one pass.
			// Any pop-up that opens leaves it set, so a later resume still sees first-login mode.
			TempValue.IsFirstStart = false;
		}

		// 스타터 팩 알림
		if (Check_StarterPackageAlram() == true)
		{
			// A pending starter alert ends the pass here, and isNoMoreForceOpen is then never set
			// to true in this call.
			return;
		}
		
		if (Check_Tutorial(isNoMoreForceOpen) == true)
		{
			return;
		}

		isNoMoreForceOpen.Value = true;
	}

	/// <summary>
	/// Defers Check_ForceOpen to the end of the current frame through a coroutine on this
	/// component.
	/// </summary>
	public void Delay_ForceOpen(ForceOpen step, PackageType stepPackage = PackageType.eNone)
	{
		StartCoroutine(Delay_ForceOpen_CR(step, stepPackage));
	}

	private IEnumerator Delay_ForceOpen_CR(ForceOpen step, PackageType stepPackage = PackageType.eNone)
	{
		// Takes a UI lock under the key DelayOpen for the one-frame wait and releases it with
		// UnLock before the checks run.
		MonoSingleton<UIManager>.Instance.Lock("DelayOpen", false, 1f); 

		yield return new WaitForEndOfFrame();

		MonoSingleton<UIManager>.Instance.UnLock("DelayOpen");

		Check_ForceOpen(step, stepPackage);
	}

	/// <summary>
	/// Returns true and opens the notice web view each time IsShowNotice is false; this method does
	/// not change that flag itself.
	/// </summary>
	private bool Check_Notice()
	{
		// 인게임 최초 한번만 노출
		if (TempValue.IsShowNotice == false)
		{
			string noticeURL = string.Empty;

			// 공지사항과 미리 보기 URL이 다름 개발용.. 상점은 프리뷰로 한다.
			if (MonoSingleton<GameSetting>.Instance.PublishType == PublishRangeType.LIVE)
			{
				// LIVE builds take the notice address from MessageManager; other publish types
				// take it from MessageDev.
				noticeURL = MessageManager.GetMessage(MessageID.eNotice_URL);
			}
			else
			{
				noticeURL = MessageDev.get(MessageID.eNotice_URL);
			}

			MonoSingleton<WebViewManager>.Instance.OpenWebView (WebViewManager.WebViewType.eNotice,  0, noticeURL);
			return true;
		}

		return false;
	}

	private bool Check_EventView()
	{
		// 배너 URL과 이벤트 URL을 체크
		if (MonoSingleton<WebViewManager>.Instance.EventURLList.Count > 0)
		{			
		    // Only the first entry the enumerator yields is opened, using its key as the web view
		    // index and its value as the address.
		    var value = MonoSingleton<WebViewManager>.Instance.EventURLList.GetEnumerator();
		    if (value.MoveNext())
		    {
		        MonoSingleton<WebViewManager>.Instance.OpenWebView (WebViewManager.WebViewType.eEvent,  value.Current.Key, value.Current.Value);
		        return true;
		    }
		}

		return false;
	}

	/// <summary>
	///  Step 만큼 인덱스 이동. 시작 패키지 타입에서 배치가 빠를수록, prev 보다 인덱스가 낮은 훼키지는 표시 되지 않는다
	/// </summary>
	private bool Check_Package(ForceOpen step, PackageType prevPackageType)
	{
		// A package not in ForceOpenPackages, such as the default eNone, gives IndexOf -1, so the
		// scan starts at index 0. Example: passing eWest, at index 3, starts the scan at eEast,
		// index 4.
		int currIndex = ForceOpenPackages.IndexOf(prevPackageType);
		for (int i = currIndex + 1, cnt = ForceOpenPackages.Count; i < cnt; ++i)
		{
			var type = ForceOpenPackages[i];

			// 가능한 조건 체크
			if (mIsShowSpecialPackageList.Contains(type) || mIsShowNormalPackageList.Contains(type))
			{
				// 오늘 안보기 체크
				if (PackageUI.IsNotShowToday(type) == false)
				{
					// 조건에 맞으면 먼저 리턴
					var ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.PackageUI) as PackageUI;
					// When PackageUI fails to open as a PackageUI, the scan moves on to the next
					// eligible package instead of stopping.
					if (ui != null)
					{
						ui.ShowPackage(type);
						return true;
					}
				}
			}	
		} // for

		return false; // 가능한 패키지가 없으므로
	}

	private bool Check_VipDailyGift()
	{
		// Needs VIP level 1 or higher and the first login flag; otherwise the chain moves on to
		// the daily reward.
		if (MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel >= 1 && // VIP 1 이상 가능
			MonoSingleton<UserInfo>.Instance.IsFirstLogin)
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.VipDailyGiftUI);
			return true;
		}

		return false;
	}

	private bool Check_DailyReward()
	{
		// Opens attendance on the first login; UserInfo.IsFirstLogin itself is not changed here.
		if (MonoSingleton<UserInfo>.Instance.IsFirstLogin)
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AttendUI);
			return true;
		}

		return false;
	}

	private bool Check_Colosseum()
	{
		// 메인 튜토리얼이 다 돌지 전까지는 대기
		if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying == true)
		{
			// The colosseum notice is held back while any tutorial is playing, and this step
			// returns false so the chain can go on.
			return false;
		}
		
		if (MonoSingleton<UserInfo>.Instance.WCInfo.IsColosseumNotify == true)
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ColosseumNotifyUI);
			return true;
		}

		return false;
	}

	private bool Check_StarterPackageAlram()
	{
		// 스터터 패키지 타임 알림 실행
		if (TempValue.StarterPackageAlram == true)	
		{
			// The flag is cleared before the coroutine starts so the alert fires once. The package
			// opens a frame later, and only if eStarter is still in one of the show lists.
			TempValue.StarterPackageAlram = false;
			StartCoroutine(CR_ForceOpenPackage(PackageType.eStarter));
			return true;
		}

		return false;
	}

	/// <summary>
	/// Uses the same DelayOpen lock and one-frame wait as Delay_ForceOpen, then rechecks the lists,
	/// since a purchase may have removed the type.
	/// </summary>
	private IEnumerator CR_ForceOpenPackage(PackageType type)
	{
		MonoSingleton<UIManager>.Instance.Lock("DelayOpen", false,  1f); 

		yield return new WaitForEndOfFrame();

		MonoSingleton<UIManager>.Instance.UnLock("DelayOpen");

		if (mIsShowSpecialPackageList.Contains(type) == true || mIsShowNormalPackageList.Contains(type) == true)
		{
			var ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.PackageUI) as PackageUI;	
			if (ui != null)
			{
				// 오늘 하루 보지 않기 체크 이미 체크함
				ui.ShowPackage(type); 
			}			
		}
	}

	/// <summary>
	/// Starts the first tutorial whose condition holds, in the fixed order below, and returns true.
	/// It returns false when none start, even if it has scheduled a re-run callback.
	/// </summary>
	private bool Check_Tutorial(StructPointer<bool> isNoMoreForceOpen)
	{
		// 인트로 튜토 리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.Intro))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.Intro);
			return true;
		}

		// 덱 설정 튜토 리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.SetDeck))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.SetDeck);
			return true;
		}

		// 덱 설정 튜토 리얼 다음 진행 여부 체크
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.SetDeck_End))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.SetDeck_End);
			return true;
		}

		// 영웅 고용 튜토 리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.EmployHero))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.EmployHero);
			return true;
		}

		// 럭셔리랜덤영웅소환 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.EmployHero_Luxury))
		{
			// The luxury condition starts the _Main variant of the tutorial rather than the type
			// it checked.
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.EmployHero_Luxury_Main);
			return true;
		}

		// 소환영웅 덱 편성 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.EmployHero_SetDeck))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.EmployHero_SetDeck);
			return true;
		}

		// 소환영웅 덱 다음 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.EmployHero_End))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.EmployHero_End);
			return true;
		}

		// 영웅 업그레이드 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.UpgradeHero))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.UpgradeHero);
			return true;
		}

		// 업그레이드 튜토리얼 다음 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.UpgradeHero_End))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.UpgradeHero_End);
			return true;
		}

		// 장비장착 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.MountingEquip))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.MountingEquip);
			return true;
		}

		// 강화 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.UpgradeEquip))
		{
			// As with the luxury hire, the equip upgrade condition starts the UpgradeEquip_Main
			// tutorial.
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.UpgradeEquip_Main);
			return true;
		}

		// XP 주머니 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.XPBooster))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.XPBooster);
			return true;
		}

		// 영웅 선물하기 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.GiftHero))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.GiftHero);
			return true;
		}

		// 영웅 친밀도 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.HeroDetail))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.HeroDetail);
			return true;
		}

		// 히든상점 튜토리얼
		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.HIDDEN_SHOP) == true && MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.HiddenShop))
		{
			// The hidden shop tutorial also needs a live HIDDEN_SHOP timer; without one, the check
			// falls through to the dungeon tutorials.
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.HiddenShop);
			return true;
		}

		// 던전_장비 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.EquipDungeon) && OptionConfig.IsContentsOn(ContentsType.EQUIP_DUGNEON))
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.EquipDungeon);
			return true;
		}

		// 던전_데일리 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.DailyDungeon) && TempValue.TodayDailyType != DailyDungeonType.None)
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.DailyDungeon);
			return true;
		}

		// 세계정복 튜토리얼
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.WorldConquest))
		{
			// Fresh world conquest data starts the tutorial only if the mode is open. Stale data
			// asks for an auto update and keeps checking later tutorials in this call.
			if (MonoSingleton<UserInfo>.Instance.WCInfo.Status.IsOldData == false)
			{
				if (MonoSingleton<UserInfo>.Instance.WCInfo.Status.IsOpen == true)
				{
					MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.WorldConquest);
					return true;
				}
			}
			else
			{
				// The callback re-runs the whole tutorial chain only if the original pass ended
				// with nothing opened. If a later check below starts a tutorial, the flag stays
				// false and the re-run is skipped.
				MonoSingleton<UserInfo>.Instance.WCInfo.Status.AutoUpdate(() => { if (isNoMoreForceOpen.Value) Check_Tutorial(isNoMoreForceOpen); });
			}
		}

		// 제국정벌
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.EmpireConquest))
		{
			// With empire data loaded, the tutorial starts only while time remains and ClearBit is
			// 0.
			if (MonoSingleton<UserInfo>.Instance.ECInfo.IsSetted == true)
			{
				bool isEmpireBattle = MonoSingleton<UserInfo>.Instance.ECInfo.IsTimeRemain&&
									  MonoSingleton<UserInfo>.Instance.ECInfo.ClearBit == 0;

				if (isEmpireBattle == true)
				{
					MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.EmpireConquest);
					return true;
				}
			}
			else
			{
				// Without loaded data, this asks the server for progress. A reply with ErrorCode 0
				// re-runs the chain under the same isNoMoreForceOpen rule as the world conquest
				// callback.
				var requestPacket = new GetECProgressDetailPacket();
				MonoSingleton<NetworkManager>.Instance.Send(requestPacket, 
					(packet) =>
					{
						var recvPacket = new GetECProgressDetailPacket(packet); 
						if (recvPacket.ErrorCode == 0 && isNoMoreForceOpen.Value) Check_Tutorial(isNoMoreForceOpen);
					});
			}
		}

		// 히어로 타워
		if (MonoSingleton<TutorialManager>.Instance.CheckTutorialCondition(TutorialType.HeroTower))
		{
		}

        return false;
	}
	#endregion // Force Open

	#region OnClick
	public void Click_PackageIcon()	
	{
		// Does nothing while no normal icon is selected. Otherwise it opens the shop with MainUI
		// as the second argument, selects the package tab for the shown type, then closes this
		// screen.
		if (mShowPackageType == PackageType.eNone)	{ return; }

		ShopUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, UI_ID.MainUI) as ShopUI;	
		ui.SetTab(ShopType.ePackage, mShowPackageType);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);	
	}

	public void Click_SpecialPacageIcon()
	{
		// Same flow as Click_PackageIcon, but for the special package selection.
		if (mShowSpecialPackageType == PackageType.eNone) 	{ return; }

		ShopUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, UI_ID.MainUI)	as ShopUI;			
		ui.SetTab(ShopType.ePackage, mShowSpecialPackageType);
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);	
	}

	public void Click_Cafe()
	{
	}

	/// <summary>
	/// Collapsing tweens the panel's scale from one to zero over 0.2 seconds and hides it when
	/// finished. Expanding shows it first, then tweens zero to one. ResetToBeginning restarts the
	/// tween from its from value.
	/// </summary>
	public void Click_Social()
	{
		if (mIsSocialExtend)
		{
			TweenScale ts = TweenScale.Begin(goSocialExtend, 0.2f, Vector3.zero);
			ts.from = Vector3.one;
			ts.method = UITweener.Method.EaseInOut;
			ts.SetOnFinished(() => NGUITools.SetActive(goSocialExtend, false));
			ts.ResetToBeginning();
		}
		else
		{
			NGUITools.SetActive(goSocialExtend, true);
			TweenScale ts = TweenScale.Begin(goSocialExtend, 0.2f, Vector3.one);
			ts.method = UITweener.Method.EaseInOut;
			ts.from = Vector3.zero;
			ts.SetOnFinished(() => { /* Do Nothing */ } );
			ts.ResetToBeginning();
		}
		mIsSocialExtend = !mIsSocialExtend;
	}

	public void Click_LeaderBoard()
	{
		MonoSingleton<GPGSManager>.Instance.Show_LeaderBoard();
	}

	public void Click_Achievement()
	{
		MonoSingleton<GPGSManager>.Instance.Show_Achievement();
	}

	public void OnClick_Event_ChuSeok()
	{
		GetEventDetailInfo(S_EventListInfo.EventType.CHUSEOK);
	}

	public void OnClick_HeroChallenge()
	{
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroChallengeUI);
	}

	public void OnClick_MileageShop()
	{
		if(!MonoSingleton<UserInfo>.Instance.ShopList.ContainsKey(ShopType.eMileage))
		{
			// The mileage shop can vanish from ShopList while the icon is still visible. In that
			// case this shows the ended notice, hides the icon and zeroes the user's Mileage
			// instead of opening the shop.
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_End_MileageShop, 2f);
			NGUITools.SetActive(goMileageShop, false);
			MonoSingleton<UserInfo>.Instance.Mileage = 0;
		}
		else
		{
			ShopUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, UI_ID.MainUI) as ShopUI;
			ui.SetTab(ShopType.eMileage, PackageType.eNone);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI, false);
		}
	}

	public void OnClick_Event_Bingo()
	{
		GetEventDetailInfo(S_EventListInfo.EventType.BINGO);
	}

	public void OnClick_Event_LuckyBox()
	{
		GetEventDetailInfo(S_EventListInfo.EventType.LUCKY_BOX);
	}

	// 크리스마스 이벤트
	public void OnClick_Event_Christmas()
	{
		GetEventDetailInfo(S_EventListInfo.EventType.CHRISTMAS);
	}

	/// <summary>
	/// Asks the server for one event's details. ErrorCode 0 with Status 0 opens the event screen
	/// with the returned info. Status 1 means the event is over: the user is told, the event is
	/// removed locally and the icons are rebuilt. Any other status or error does nothing.
	/// </summary>
	private void GetEventDetailInfo(S_EventListInfo.EventType type)
	{
		var requestPacket = new GetUserEventListDetailPacket(type);
		MonoSingleton<NetworkManager>.Instance.Send(requestPacket, 
			(packet) =>
			{
				var recvPacket = new GetUserEventListDetailPacket(packet); 
				if (recvPacket.ErrorCode == 0) 
				{ 
					if (recvPacket.Status == 0) 
					{	
						var eventUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.EventUI) as EventUI;
						eventUI.SetEvent(type, recvPacket.EventInfo);
					}
					else if (recvPacket.Status == 1)
					{
						MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eEvent_Dont_Get_EventInfo, 2f);

						// 이벤트 종료되면 이벤트 리스트에서 종료 시킨다.
						MonoSingleton<UserInfo>.Instance.EventList.Remove(type);
						// Re-running Update_Event hides the removed event's icon and re-lays the
						// event grid.
						Update_Event();
					}
				}				
			});
	}
	#endregion // OnClick
}
