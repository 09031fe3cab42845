using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop as the main screen opens it, against the server stand-in: its tabs from ShopTable, ten
/// hires, a purchase refused for too few goods, a real-money entry unpaid and paid, the black
/// market opened by its timer, and the packages' pages, pop-ups and purchase.
/// </summary>
[Collection("Engine")]
public class ShopTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	/// <summary> Signed in, the shop opened from the main menu, on the tab of that shop type. </summary>
	static ShopUI OpenShop(ServerFixture server, string nick, ShopType tab, bool second = false)
	{
		server.SignIn(nick, second);
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MainUI), 10f));
		GameHost.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Shop();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.ShopUI) && User.ShopList.Count > 0, 10f));
		ShopUI shop = GameHost.GetUI<ShopUI>(UI_ID.ShopUI);
		shop.SetTab(tab);
		return shop;
	}

	/// <summary> The shown entry of that shop index. </summary>
	static T Entry<T>(ShopUI shop, int index) where T : Shop_Item
	{
		return shop.GetComponentsInChildren<T>(false).First(i => i.GetCurrInfo != null && i.GetCurrInfo.index == index);
	}

	/// <summary>
	/// Each shop type of ShopTable gets its tab; ten hires of the hero tab cost ten times the
	/// friendship points and bring ten heroes, shown on ShopTenGachaUI and kept by the account.
	/// </summary>
	[Fact]
	public void TenHiresBringTenHeroes()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Buyer");
			server.Account.AllyPoint = GameInfoTable.MAX_FP;
			// The scroll hires show only while their scroll is held.
			server.Account.Item((int)ItemIndexType.NORMAL_SCROLL) = 1;
			server.Account.Item((int)ItemIndexType.LUXURY_SCROLL) = 1;
			server.Account.Item((int)ItemIndexType.SPECIAL_SCROLL) = 1;
			ShopUI shop = OpenShop(server, "Buyer", ShopType.eHero, true);
			Assert.Equal(new[] { ShopType.ePackage, ShopType.eCashShop, ShopType.eHero, ShopType.eCharge, ShopType.eVip, ShopType.eHonor, ShopType.eMileage, ShopType.eEquip }, User.ShopList.Keys.OrderBy(k => k));

			foreach (ShopType tab in User.ShopList.Keys.Where(k => k != ShopType.ePackage).ToList())
			{
				shop.SetTab(tab);
				foreach (S_ShopItemData data in User.ShopList[tab])
					Assert.Contains(shop.GetComponentsInChildren<Shop_Item>(false), i => i.GetCurrInfo != null && i.GetCurrInfo.index == data.shop_index);
			}
			shop.SetTab(ShopType.eHero);

			int heroes = server.Account.Cards.Count;
			Entry<Shop_Item_Hero>(shop, 301).Click_ShopItem();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.OptionalDialogUI), 5f));
			GameHost.GetUI<OptionalDialogUI>(UI_ID.OptionalDialogUI).Click_L();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.ShopTenGachaUI), 10f));
			Assert.Equal(heroes + 10, server.Account.Cards.Count);
			Assert.Equal(0, server.Account.AllyPoint);
			Assert.Equal(0, User.GetItemCount((int)ItemIndexType.FP));
			Assert.Equal(heroes + 10, User.CardList.Count);
			Assert.Equal(10, server.Account.BoughtCount(301));

			// the ten heroes shown; back leaves only once all are opened
			ShopTenGachaUI ten = GameHost.GetUI<ShopTenGachaUI>(UI_ID.ShopTenGachaUI);
			Assert.Equal(server.Account.Cards.Skip(heroes).Select(c => MessageManager.GetMessage(User.GetCard(c.Uid).GetCardInfo.name_id)).OrderBy(n => n),
				ten.GetComponentsInChildren<UILabel>(false).Where(l => l.name == "lbName").Select(l => l.text).OrderBy(n => n));
			ten.GetComponentsInChildren<ShopTenGacha_Unit>()[0].OnClick_Open();
			GameHost.Run(2.5f);
			ten.Event_ESC();
			Assert.True(GameHost.IsOpen(UI_ID.ShopTenGachaUI));
			ten.OnClick_AllOpen();
			GameHost.Run(2.5f);
			ten.Event_ESC();
			Assert.False(GameHost.IsOpen(UI_ID.ShopTenGachaUI));
		}
	}

	/// <summary>
	/// A recharge the client thinks it can pay for is refused by the server for too few diamonds:
	/// the refusal's dialog, and neither side's goods change.
	/// </summary>
	[Fact]
	public void APurchaseWithTooFewGoodsIsRefused()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ShopUI shop = OpenShop(server, "Poor", ShopType.eCashShop);
			server.Account.Cash = 10;
			int energy = server.Account.Energy;
			Entry<Shop_Item_DiaShop>(shop, 401).Click_ShopItem();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 10f));
			Assert.Equal(MessageManager.GetMessage(MessageID.eNotEnough_Goods), Label(GameHost.GetUI<DialogUI>(UI_ID.DialogUI), "lbMessage").text);
			Assert.Equal(10, server.Account.Cash);
			Assert.Equal(energy, server.Account.Energy);
			Assert.Equal(energy, User.Energy);
			Assert.Equal(0, server.Account.BoughtCount(401));
		}
	}

	static UILabel Label(Component panel, string name)
	{
		return panel.GetComponentsInChildren<UILabel>(true).First(l => l.name == name);
	}

	/// <summary>
	/// A real-money entry is registered with the server, the store answers unpaid, and the
	/// transaction is cancelled: no diamonds.
	/// </summary>
	[Fact]
	public void AnUnpaidChargeIsCancelled()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ShopUI shop = OpenShop(server, "Unpaid", ShopType.eCharge);
			ServerAccount account = server.Account;
			long uid = account.NextUid;
			int cash = account.Cash;
			Entry<Shop_Item_Charge>(shop, 101).Click_ShopItem();
			Assert.True(ServerFixture.RunUntil(() => account.NextUid > uid && account.Transactions.Count == 0, 10f));
			GameHost.Run(1f);
			Assert.Equal(cash, account.Cash);
			Assert.Equal(cash, User.Cash);
			Assert.Equal(0, account.BoughtCount(101));
		}
	}

	/// <summary>
	/// TopUI's diamond button opens the real-money diamonds; one the store reports paid (the test's
	/// own purchase) is verified: its diamonds, VIP points for its price that reach VIP level 1, and
	/// mileage, on both sides; the purchase is consumed; the VIP shop's row of level 1 is then bought.
	/// </summary>
	[Fact]
	public void TheDiamondButtonsPaidChargeIsVerifiedAndOpensTheVipShop()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Paid");
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MainUI), 10f));
			GameHost.GetUI<TopUI>(UI_ID.TopUI).Click_Cash();
			ShopUI shop = GameHost.GetUI<ShopUI>(UI_ID.ShopUI);
			Assert.Equal(new[] { 101, 102 }, shop.GetComponentsInChildren<Shop_Item>(false).Where(i => i.GetCurrInfo != null).Select(i => i.GetCurrInfo.index).OrderBy(i => i));
			ServerAccount account = server.Account;
			int cash = account.Cash;
			GooglePurchase purchase = new GooglePurchase { orderId = "order-1", productId = ShopTable.GetShopInfo(102).pid, purchaseToken = "token-1" };
			Billing.SetPurchase(purchase);
			Entry<Shop_Item_Charge>(shop, 102).Click_ShopItem();
			Assert.True(ServerFixture.RunUntil(() => User.BoughtItemList.ContainsKey(102), 10f));
			Assert.Equal(cash + 550, account.Cash);
			Assert.Equal(cash + 550, User.Cash);
			Assert.Equal(1, account.VipLevel);
			Assert.Equal(1, User.VIPInfo.VipLevel);
			Assert.Equal(account.VipPoint, User.VIPInfo.vip_point);
			Assert.Equal(account.Mileage, User.Mileage);
			Assert.True(account.Mileage > 0);
			bool owned = true;
			Billing.QueryInventory(list => owned = list.Contains(purchase));
			Assert.False(owned);

			ShopInfo vip = ShopTable.GetShopInfo(501);
			int scrolls = account.Item(vip.product_index);
			shop.SetTab(ShopType.eVip);
			Entry<Shop_Item_VIPShop>(shop, vip.index).Click_ShopItem();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => User.GetItemCount(vip.product_index) == scrolls + vip.product_value, 10f));
			Assert.Equal(User.GetItemCount(vip.product_index), account.Item(vip.product_index));
		}
	}

	/// <summary>
	/// The black market's timer (as the campaign's event starts it) shows its button after a new
	/// sign-in; the market opens with its slots, one is bought for gold, and the list is refreshed
	/// for the table's diamonds.
	/// </summary>
	[Fact]
	public void TheBlackMarketSellsAndRefreshes()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Market");
			ServerAccount account = server.Account;
			account.StartHiddenShop();
			server.SignIn("Market", true);
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MainUI), 10f));
			Assert.True(MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.HIDDEN_SHOP, 0));

			GameHost.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_BlackMarket();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.BlackMarketUI), 10f));
			BlackMarketUI market = GameHost.GetUI<BlackMarketUI>(UI_ID.BlackMarketUI);
			Assert.Equal(account.HiddenShopItems.Count, User.HiddenShopItemList.Count);

			Server_HiddenShop_Item slot = User.HiddenShopItemList[0];
			int gold = account.Gold, count = account.Item(slot.item_index);
			market.GetComponentsInChildren<BlackMarket_Item>(false)[0].Click_Buy();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => slot.is_bought, 10f));
			Assert.Equal(gold - slot.price_value, account.Gold);
			Assert.Equal(account.Gold, User.Gold);
			Assert.Equal(count + slot.item_count, account.Item(slot.item_index));
			Assert.Equal(account.Item(slot.item_index), User.GetItemCount(slot.item_index));

			int cash = account.Cash;
			market.Click_Change();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => User.HSRefreshCount == 1 && User.HiddenShopItemList.All(i => !i.is_bought), 10f));
			Assert.Equal(cash - HSRefreshTable.GetRefreshCost(0), account.Cash);
			Assert.Equal(account.Cash, User.Cash);
		}
	}

	/// <summary>
	/// The hero tab's special hire (entry 304) shows the running lineup; its event screen opens
	/// with the lineup and its schedule with the next lineups, and a hire there brings a hero of
	/// the lineup, counted toward its gifts.
	/// </summary>
	[Fact]
	public void TheSpecialHireOpensWithItsSchedule()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ShopUI shop = OpenShop(server, "Special", ShopType.eHero);
			Shop_Item_Hero_Special special = Entry<Shop_Item_Hero_Special>(shop, ShopTable.SPECIAL_HIRE_INDEX);
			Assert.True(ServerFixture.RunUntil(() => User.SEInfo.HeroIndex > 0, 10f));

			special.OnClick_SpecialEvent();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.SpecialEmployEventUI), 10f));
			Assert.Equal(User.SEInfo.HeroIndex, User.SEInfo.CurrEventInfo.HeroList[0]);
			GameHost.GetUI<SpecialEmployEventUI>(UI_ID.SpecialEmployEventUI).OnClick_Schedule();
			Assert.True(GameHost.IsOpen(UI_ID.SpecialEmployScheduleUI));
			Assert.True(User.SEInfo.DetailList.Count > 0);
			Assert.True(MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SE_SCHEDULE, 0));

			int heroes = server.Account.Cards.Count;
			special.Hire(false);
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => User.SEInfo.EmploymentCount == 1, 10f));
			Assert.Equal(heroes + 1, server.Account.Cards.Count);
			Assert.Contains(server.Account.Cards[heroes].Index, User.SEInfo.CurrEventInfo.HeroList);
		}
	}

	/// <summary>
	/// Once the first episode's fifth chapter is cleared, the main screen's package icon shows the
	/// first package the shop lists, and opens the shop at that package's page.
	/// </summary>
	[Fact]
	public void ThePackageIconOpensItsPageInTheShop()
	{
		using (ServerFixture server = new ServerFixture())
		{
			SignInOffered(server, "Package");
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MainUI), 10f));
			MainUI main = GameHost.GetUI<MainUI>(UI_ID.MainUI);
			Assert.Equal(MessageManager.GetMessage(MessageID.eMain_Starter_Package), Label(main, "lbPackageName").text);

			main.Click_PackageIcon();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.ShopUI), 10f));
			ShopUI shop = GameHost.GetUI<ShopUI>(UI_ID.ShopUI);
			Assert.Equal(PackageTable.GetPackageInfo(1).GetName, PackageName(shop));
		}
	}

	/// <summary>
	/// A purchase the store paid but the game never verified (registered, paid, then the game
	/// stopped) is settled at the next sign-in: its diamonds, and the purchase consumed.
	/// </summary>
	[Fact]
	public void AnIncompletePurchaseIsSettledAtTheNextSignIn()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Incomplete");
			ServerAccount account = server.Account;
			int cash = account.Cash;
			ShopInfo info = ShopTable.GetShopInfo(102);
			GooglePurchase purchase = new GooglePurchase { orderId = "order-2", productId = info.pid, purchaseToken = "token-2" };
			Billing.SetPurchase(purchase);
			MonoSingleton<NetworkManager>.Instance.Send(new RegisterTransactionPacket(info.index), result =>
				Billing.Purchase(info.pid, new RegisterTransactionPacket(result).DP, paid => { }));
			Assert.True(ServerFixture.RunUntil(() => purchase.developerPayload != null, 10f));

			server.SignIn("Incomplete", true);
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MainUI), 10f));
			Assert.Equal(cash + 550, account.Cash);
			Assert.Equal(cash + 550, User.Cash);
			Assert.Empty(account.Transactions);
			bool owned = true;
			Billing.QueryInventory(list => owned = list.Contains(purchase));
			Assert.False(owned);
		}
	}

	/// <summary>
	/// At VIP level 1, the first sign-in of a new day opens the VIP daily gift; the gift (VipTable's
	/// of level 1) is in the mailbox beside the attendance's, and taken there.
	/// </summary>
	[Fact]
	public void TheVipDailyGiftOpensOnANewDayAtVipLevelOne()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Vip");
			Assert.False(GameHost.IsOpen(UI_ID.VipDailyGiftUI));
			server.Account.VipPoint = VipTable.GetVipInfo(1).total_point;
			server.Account.LastMainDay = System.DateTime.UtcNow.Date.AddDays(-1);
			server.SignIn("Vip", true);
			// the day's notices first
			ServerFixture.CloseNotices();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.VipDailyGiftUI), 10f));
			Assert.Equal(1, User.VIPInfo.VipLevel);

			VipInfo vip = VipTable.GetVipInfo(1);
			int count = server.Account.Item(vip.daily_gift.gift_index);
			GameHost.GetUI<VipDailyGiftUI>(UI_ID.VipDailyGiftUI).Event_ESC();
			GameHost.GetUI<MainUI>(UI_ID.MainUI).GetSideUI.Click_MailBox();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MailBoxUI) && User.GiftList.Count == 2, 10f));
			GameHost.GetUI<MailBoxUI>(UI_ID.MailBoxUI).GetComponentsInChildren<MailBox_Item>(false)[0].Click_Recv();
			Assert.True(ServerFixture.RunUntil(() => User.GiftList.Count == 1, 10f));
			Assert.Equal(count + vip.daily_gift.gift_value, server.Account.Item(vip.daily_gift.gift_index));
			Assert.Equal(server.Account.Item(vip.daily_gift.gift_index), User.GetItemCount(vip.daily_gift.gift_index));
		}
	}

	/// <summary>
	/// The honor shop's random box of equipment (RandomBoxTable's box 1) opens on RandomBoxOpenUI
	/// to a piece of the box's grades, which the account keeps; the box closes once opened. It is
	/// sold once a day (ShopTable's purchase limit of type DAY): one bought on an earlier day
	/// counts no more at the next sign-in, whose list gives the time to the day's end.
	/// </summary>
	[Fact]
	public void ARandomBoxOpensToItsEquipment()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Box");
			ServerAccount account = server.Account;
			account.Honor = (int)ShopTable.GetShopInfo(601).price_value;
			account.AddBought(601, 1);
			account.BoughtTime[601] = DateTime.UtcNow.Date.AddSeconds(-1);
			ShopUI shop = OpenShop(server, "Box", ShopType.eHonor, true);
			Assert.Equal(0, User.BoughtItemList[601]);
			int left = MonoSingleton<TimeManager>.Instance.GetRemainingTime(TimerType.SHOP_ITEM_INIT, 601);
			Assert.InRange(left, 1, (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds + 1);
			int equips = account.Equips.Count;
			Entry<Shop_Item_Honor>(shop, 601).Click_ShopItem();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.RandomBoxOpenUI), 10f));
			Assert.Equal(equips + 1, account.Equips.Count);
			Assert.Equal(1, account.BoughtCount(601));
			Assert.Equal(0, account.Honor);
			RandomBoxInfo box = RandomBoxTable.GetRandomBoxInfo(1);
			S_EquipInfo got = User.EquipList[account.Equips[equips].Uid];
			Assert.InRange(got.equipInfo.grade, box.min_grade, box.max_grade);

			RandomBoxOpenUI ui = GameHost.GetUI<RandomBoxOpenUI>(UI_ID.RandomBoxOpenUI);
			Assert.True(ServerFixture.RunUntil(() => { ui.Event_ESC(); return !GameHost.IsOpen(UI_ID.RandomBoxOpenUI); }, 5f));
		}
	}

	/// <summary>
	/// While the mileage shop's event runs, a won dungeon's reward gives free mileage up to the
	/// day's most, and the mileage shop's entry is bought with it and kept.
	/// </summary>
	[Fact]
	public void TheMileageShopSellsForTheMileageBattlesEarn()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount account = DungeonTests.SignIn(server, GameInfoTable.DAILY_DUNGEON_LIMIT);
			ShopInfo entry = ShopTable.GetShopInfo(701);
			account.Mileage = (int)entry.price_value - 10;
			account.FreeMileageDay = DateTime.UtcNow.Date;
			account.FreeMileage = ServerHandlers.FreeMileageDayMost - 10;
			DungeonTests.Run<Dungeon_Stone>(select =>
			{
				select.OnClick_StoneDungeon();
				Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.StoneDungeonSelectUI), 10f));
				GameHost.GetUI<StoneDungeonSelectUI>(UI_ID.StoneDungeonSelectUI).OnClick_Red();
			});
			Assert.Equal((int)entry.price_value, User.Mileage);
			Assert.Equal(User.Mileage, account.Mileage);

			int count = account.Item(entry.product_index);
			ShopUI shop = OpenShop(server, "Tester", ShopType.eMileage, true);
			Entry<Shop_Item_Mileage>(shop, 701).Click_ShopItem();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => account.Item(entry.product_index) == count + 1, 10f));
			Assert.Equal(0, account.Mileage);
		}
	}

	/// <summary>
	/// A new account signed in again once packages are offered: the first episode's fifth chapter
	/// cleared.
	/// </summary>
	static void SignInOffered(ServerFixture server, string nick)
	{
		server.SignIn(nick);
		server.Account.CampaignClearBits.Add(1L << 4);
		server.SignIn(nick, true);
	}

	/// <summary> The name of the first package on the package page the panel shows. </summary>
	static string PackageName(Component panel)
	{
		return Label(panel.GetComponentsInChildren<PackagePage>(false).Single(), "lbName0").text;
	}

	/// <summary>
	/// The shop's package tab shows the starter package's page; bought for real money (the test's
	/// own purchase), its limit reached, the tab shows the next package's page, as again after a
	/// new sign-in, where the server refuses another; its contents are in the mailbox under its
	/// name.
	/// </summary>
	[Fact]
	public void APackageIsBoughtUpToItsLimit()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ShopUI shop = OpenShop(server, "Starter", ShopType.ePackage);
			PackageInfo starter = PackageTable.GetPackageInfo(1), growth = PackageTable.GetPackageInfo(2);
			PackagePage page = shop.GetComponentsInChildren<PackagePage>(false).Single();
			Assert.Equal(starter.GetName, PackageName(shop));
			Assert.Equal("0/1", Label(page, "lbLimit0").text);
			Billing.SetPurchase(new GooglePurchase { orderId = "order-3", productId = starter.pid, purchaseToken = "token-3" });
			page.Click_Buy(page.transform.Find("btnBuy0").gameObject);
			Assert.True(ServerFixture.RunUntil(() => User.BoughtItemList.ContainsKey(1), 10f));
			Assert.Equal(growth.GetName, PackageName(shop));

			shop = OpenShop(server, "Starter", ShopType.ePackage, true);
			Assert.Equal(1, User.BoughtItemList[1]);
			Assert.Equal(growth.GetName, PackageName(shop));
			MonoSingleton<NetworkManager>.Instance.Send(new RegisterTransactionPacket(1), result => { });
			GameHost.Run(1f);
			Assert.Empty(server.Account.Transactions);

			GameHost.GetUI<MainUI>(UI_ID.MainUI).GetSideUI.Click_MailBox();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MailBoxUI), 10f));
			Assert.Equal(3, GameHost.GetUI<MailBoxUI>(UI_ID.MailBoxUI).GetComponentsInChildren<MailBox_Item>(false).Count(m => Label(m, "lbName").text == starter.GetName));
		}
	}

	/// <summary>
	/// Once packages are offered (the first episode's fifth chapter cleared), the first sign-in's
	/// chain of pop-ups opens PackageUI at each package's page in its order, the monthly pass, growth
	/// then starter, and goes on past them.
	/// </summary>
	[Fact]
	public void ThePackagePopUpsFollowEachOtherAtSignIn()
	{
		using (ServerFixture server = new ServerFixture())
		{
			SignInOffered(server, "PopUp");
			ServerFixture.CloseNotices();
			foreach (int index in new[] { 3, 2, 1 })
			{
				Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.PackageUI), 10f));
				PackageUI ui = GameHost.GetUI<PackageUI>(UI_ID.PackageUI);
				Assert.Equal(PackageTable.GetPackageInfo(index).GetName, PackageName(ui));
				ui.Event_ESC();
			}
			Assert.False(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.PackageUI), 2f));
		}
	}
}
