/*
 * Drives the equipment screens the way a player would, against the server fixture, and checks that
 * each result reaches both the server's account and the client's UserInfo. Most tests shape a new
 * account on the server inside Start's setup callback, then sign in again so the client loads that
 * state. Start returns HeroUI's equipment tab with the first card picked. Slot and Tip find the
 * controls a piece's click leads to, and Confirm answers the dialog a click opens and waits on the
 * test's own condition.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Equipment: the tutorial's gift and the shop's equipment entry, wearing a piece on a hero and taking it off, upgrading and
/// selling it, through HeroUI's equipment tab against the server stand-in, all of it kept in the
/// server's account; the tab's refusal to take a piece off into a full bag; StuffUI's materials.
/// </summary>
[Collection("Engine")]
public class EquipmentTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	/// <summary>
	/// The account signed in again (its tutorials done, so none starts) after the setup on the
	/// server; the first start's pop-ups (the notice) closed as the player would.
	/// </summary>
	static void SignInAgain(ServerFixture server, string nick)
	{
		// Every tutorial type is marked done on the server so the second sign-in starts none of
		// them and the tab's controls can be clicked directly.
		server.Account.Tutorials.AddRange(Enum.GetValues<TutorialType>().Cast<int>());
		server.SignIn(nick, true);
		// The notice can open on any frame before the first start ends, so it is closed inside the
		// polled condition rather than once.
		Assert.True(ServerFixture.RunUntil(() => { CloseNotice(); return TempValue.IsFirstStart == false; }, 10f));
	}

	static void CloseNotice()
	{
		if (GameHost.IsOpen(UI_ID.WebViewUI))
			GameHost.GetUI<WebViewUI>(UI_ID.WebViewUI).OnClick_ESC();
	}

	/// <summary>
	/// A new account, set up on the server, signed in again and on HeroUI's equipment tab with its
	/// first hero picked.
	/// </summary>
	static Hero_Item Start(ServerFixture server, string nick, Action<ServerAccount> setup)
	{
		server.SignIn(nick);
		setup(server.Account);
		SignInAgain(server, nick);
		// Read after the second sign-in, so the uid is the one the client has just loaded.
		long cardUid = server.Account.Cards[0].Uid;

		GameHost.GetUI<MainUI>(UI_ID.MainUI).GetMenuUI.Click_HeroManagement();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.HeroUI), 10f));
		HeroUI hero = GameHost.GetUI<HeroUI>(UI_ID.HeroUI);
		hero.GetComponentsInChildren<Tab_Item>(true)[(int)HeroUI.TabType.EQUIP].Click_Tab();
		// Picks the slot by card uid, not position; slots with no card are skipped before their
		// uid is read.
		hero.GetComponentsInChildren<Card_Slot_Item>(true).First(s => s.GetUserCardInfo != null && s.GetUserCardInfo.UniqueIndex == cardUid).Apply();
		// One frame lets the tab redraw for the chosen hero before its controls are searched.
		GameHost.Frame();
		return hero.GetItem;
	}

	/// <summary> The bag's slot that shows the piece. </summary>
	static Hero_Item_Inven Slot(Hero_Item tab, long uid)
	{
		// Matches by uid, so a piece must be in the bag; a worn piece has no bag slot and this
		// throws.
		return tab.GetComponentsInChildren<Hero_Item_Inven>(true).First(i => i.GetCurrEquip != null && i.GetCurrEquip.uid == uid);
	}

	/// <summary> The tab's tooltip: 0 a worn piece's, 1 a piece of the bag's. </summary>
	static Hero_Item_Tip Tip(Hero_Item tab, int index)
	{
		// Relies on the order GetComponentsInChildren returns the two tips in, including inactive
		// ones.
		return tab.GetComponentsInChildren<Hero_Item_Tip>(true)[index];
	}

	/// <summary> The open dialog (or SellUI) answered yes, and the frames run until cond holds. </summary>
	static void Confirm(Func<bool> cond)
	{
		// A sell opens SellUI instead of DialogUI, so the sell tests share this path.
		if (GameHost.IsOpen(UI_ID.SellUI))
			GameHost.GetUI<SellUI>(UI_ID.SellUI).Click_OK();
		else
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
		// The condition is polled for up to ten seconds; the call returns as soon as it holds.
		Assert.True(ServerFixture.RunUntil(cond, 10f));
	}

	static bool Shows(Component panel, string text)
	{
		// Substring match, so a label such as "+10" also satisfies "+1".
		return panel.GetComponentsInChildren<UILabel>(true).Any(l => l.text.Contains(text));
	}

	[Fact]
	public void TheMountingTutorial_GivesAPieceKeptInTheAccount()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Gift");
			// Marks only the tutorials numbered 1 through UpgradeHero_End as done, so later ones
			// still run on the next sign-in and hand out the single piece waited for below.
			server.Account.Tutorials.AddRange(Enumerable.Range(1, (int)TutorialType.UpgradeHero_End));
			server.SignIn("Gift", true);
			Assert.True(ServerFixture.RunUntil(() => { CloseNotice(); return User.EquipList.Count == 1; }, 10f));
			ServerEquip gift = Assert.Single(server.Account.Equips);
			Assert.Equal(gift.Index, User.EquipList[gift.Uid].EquipIndex);
			Assert.Equal(gift.MainValue, User.EquipList[gift.Uid].mainOptionValue);
		}
	}

	[Fact]
	public void TheShopsEquipmentEntry_SellsAPieceKeptInTheAccount()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Shop");
			ShopUI shop = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, UI_ID.MainUI) as ShopUI;
			shop.SetTab(ShopType.eEquip);
			// Entries without shop info are unfilled; the wait lasts until the tab's list has
			// loaded.
			Assert.True(ServerFixture.RunUntil(() => shop.GetComponentsInChildren<Shop_Item_Equip>(true).Any(i => i.GetCurrInfo != null), 10f));
			Shop_Item_Equip entry = shop.GetComponentsInChildren<Shop_Item_Equip>(true).First(i => i.GetCurrInfo != null);
			int cash = server.Account.Cash;
			entry.Click_ShopItem();
			Confirm(() => GameHost.IsOpen(UI_ID.ShopGachaEquipmentUI));
			ServerEquip piece = Assert.Single(server.Account.Equips);
			Assert.Equal(piece.Index, User.EquipList[piece.Uid].EquipIndex);
			// The cash spent must equal the entry's price_value exactly, once, with no other
			// charge.
			Assert.Equal(cash - (int)entry.GetCurrInfo.price_value, server.Account.Cash);
			Assert.Equal(server.Account.Cash, User.Cash);
			// the result shows the piece, and back leaves it once the reveal is over
			UIBase result = GameHost.GetUI<UIBase>(UI_ID.ShopGachaEquipmentUI);
			Assert.True(ServerFixture.RunUntil(() => Shows(result, User.EquipList[piece.Uid].equipInfo.GetEquipName), 5f));
			// Waits out the reveal before ESC; the test expects ESC to close the result only after
			// this.
			GameHost.Run(1.5f);
			result.Event_ESC();
			Assert.False(GameHost.IsOpen(UI_ID.ShopGachaEquipmentUI));
		}
	}

	[Fact]
	public void APieceWornOnAHero_RaisesItsStats()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerEquip sword = null;
			Hero_Item tab = Start(server, "Wear", a => sword = a.AddEquip(2001));
			long cardUid = server.Account.Cards[0].Uid;
			UserCardInfo card = User.GetCard(cardUid);
			// Attack before wearing, so the rise can be checked in isolation.
			int atk = card.TotalStatus.atk;

			Slot(tab, sword.Uid).Click_Equip();
			Tip(tab, 1).Click_Wear();
			Confirm(() => sword.CardUid == cardUid && card.WearEquipList.Count == 1);
			// The gain is the hero's base attack times the piece's main value over 100, in integer
			// division: base 250 and main value 12 give 3000 / 100 = 30.
			Assert.Equal(atk + card.Status.atk * sword.MainValue / 100, card.TotalStatus.atk);
			// A worn piece leaves the client's bag list, even though the server still holds it.
			Assert.False(User.EquipList.ContainsKey(sword.Uid));

			// the hero's details show the equipment's part of its attack
			Assert.True(card.EquipStatus.atk > 0);
			GameHost.GetUI<HeroUI>(UI_ID.HeroUI).GetComponentsInChildren<Card_Slot_Item>(true).First(s => s.GetUserCardInfo == card).Show_Detail();
			Assert.True(Shows(GameHost.GetUI<UIBase>(UI_ID.CardDetailUI), "+" + card.EquipStatus.atk));
		}
	}

	[Fact]
	public void WearingOntoAFullSlot_AsksWhichToReplace_AndSwaps()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerEquip worn = null, other = null;
			// worn is put on the first card during setup, so the client sees it worn after
			// sign-in.
			Hero_Item tab = Start(server, "Swap", a => { worn = a.AddEquip(2001); worn.CardUid = a.Cards[0].Uid; other = a.AddEquip(2001); });
			UserCardInfo card = User.GetCard(worn.CardUid);

			Slot(tab, other.Uid).Click_Equip();
			Tip(tab, 1).Click_Wear();
			// With the slot taken, wearing enters slot select mode instead of wearing at once.
			Assert.True(tab.IsSlotSelectMode);
			tab.GetComponentsInChildren<Hero_Item_Wear>(true).Single(w => w.transform.parent.name == "tfEquipSlotSelect").Click_Equip();
			Assert.True(Shows(GameHost.GetUI<UIBase>(UI_ID.DialogUI), MessageManager.GetMessage(MessageID.eAsk_Equip_Replace)));
			// Done once the replaced piece is back in the bag.
			Confirm(() => User.EquipList.ContainsKey(worn.Uid));
			Assert.Equal(other.Uid, Assert.Single(card.WearEquipList).uid);
			Assert.Equal(card.UniqueIndex, other.CardUid);
			// A card uid of 0 means the piece is worn by no hero.
			Assert.Equal(0, worn.CardUid);
		}
	}

	[Fact]
	public void AWornPiece_TakenOffForItsPrice_GoesBackToTheBag()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerEquip sword = null;
			Hero_Item tab = Start(server, "TakeOff", a => { sword = a.AddEquip(2001); sword.CardUid = a.Cards[0].Uid; });
			UserCardInfo card = User.GetCard(sword.CardUid);
			Assert.Equal(sword.Uid, Assert.Single(card.WearEquipList).uid);

			tab.GetComponentsInChildren<Hero_Item_Wear>(true)[0].Click_Equip();
			Tip(tab, 0).Click_Release();
			Confirm(() => sword.CardUid == 0 && User.EquipList.ContainsKey(sword.Uid));
			Assert.Empty(card.WearEquipList);
			// The account's gold is expected to start at 10000; the release price comes from the
			// table for arguments 1, 1.
			Assert.Equal(10000 - EquipReleasePriceTable.GetEquipReleasePrice(1, 1), server.Account.Gold);
			Assert.Equal(server.Account.Gold, User.Gold);
		}
	}

	[Fact]
	public void TakingAPieceOffIntoAFullBag_IsRefused()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerEquip sword = null;
			// EquipSlot 1 with piece 2002 in the bag leaves no room, so the worn piece cannot come
			// back.
			Hero_Item tab = Start(server, "FullBag", a => { a.EquipSlot = 1; a.AddEquip(2002); sword = a.AddEquip(2001); sword.CardUid = a.Cards[0].Uid; });
			long cardUid = sword.CardUid;

			tab.GetComponentsInChildren<Hero_Item_Wear>(true)[0].Click_Equip();
			Tip(tab, 0).Click_Release();
			Confirm(() => GameHost.IsOpen(UI_ID.NoticeUI));
			Assert.True(Shows(GameHost.GetUI<UIBase>(UI_ID.NoticeUI), MessageManager.GetMessage(MessageID.eNotEnough_Equip_Slot)));
			// A further second lets any late reply arrive before checking that nothing changed on
			// the server.
			GameHost.Run(1f);
			Assert.Equal(cardUid, sword.CardUid);
			Assert.Equal(10000, server.Account.Gold);
		}
	}

	[Fact]
	public void AnUpgrade_RaisesThePiecesLevelAndOption_ForItsGold()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerEquip sword = null;
			Hero_Item tab = Start(server, "Upgrade", a => sword = a.AddEquip(2001));
			S_EquipInfo piece = User.EquipList[sword.Uid];

			Slot(tab, sword.Uid).Click_Equip();
			Tip(tab, 1).Click_Upgrade();
			EquipUpgradeUI upgrade = GameHost.GetUI<EquipUpgradeUI>(UI_ID.EquipUpgradeUI);
			upgrade.Click_Upgrade();
			Confirm(() => piece.upgrade_count == 1);
			// Both the upgrade window and the bag's tooltip must redraw to "+1".
			Assert.True(ServerFixture.RunUntil(() => Shows(upgrade, "+1") && Shows(Tip(tab, 1), "+1"), 5f));
			Assert.Equal(1, sword.Level);
			// Checks that the option rose above its starting value, not by how much.
			Assert.True(piece.mainOptionValue > ServerEquip.StartMain);
			Assert.Equal(sword.MainValue, piece.mainOptionValue);
			Assert.Equal(10000 - EquipUpgradePriceTable.GetEquipUpgradePrice(1, 0), server.Account.Gold);
			Assert.Equal(server.Account.Gold, User.Gold);
		}
	}

	[Fact]
	public void PiecesSold_OneAndSeveral_LeaveTheAccountForGold()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerEquip[] pieces = null;
			Hero_Item tab = Start(server, "Sell", a => pieces = new[] { a.AddEquip(2001), a.AddEquip(2002), a.AddEquip(2003) });

			Slot(tab, pieces[0].Uid).Click_Equip();
			Tip(tab, 1).Click_Sell();
			Confirm(() => !User.EquipList.ContainsKey(pieces[0].Uid));
			int price = EquipSellPriceTable.GetEquipSellPrice(1, 1, 0);
			// The single sell's price from the table for 1, 1, 0, added to the starting 10000.
			Assert.Equal(10000 + price, server.Account.Gold);

			tab.Click_SellMode();
			Slot(tab, pieces[1].Uid).Click_Equip();
			Slot(tab, pieces[2].Uid).Click_Equip();
			tab.Click_SelectSell();
			// Sell mode lets both selected pieces go in one confirm; the bag must end empty on
			// both sides.
			Confirm(() => User.EquipList.Count == 0);
			Assert.Empty(server.Account.Equips);
			// Running total: the first sale plus one price for 1, 1, 0 and one for 2, 2, 0.
			price += EquipSellPriceTable.GetEquipSellPrice(1, 1, 0) + EquipSellPriceTable.GetEquipSellPrice(2, 2, 0);
			Assert.Equal(10000 + price, server.Account.Gold);
			Assert.Equal(server.Account.Gold, User.Gold);
		}
	}

	[Fact]
	public void StuffUI_ShowsTheAccountsRelicsAndSoulStones()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Stuff");
			// Counts are set on the server before signing in again so the client loads them.
			server.Account.Item(ItemTable.RelicsList[1].index) = 7;
			server.Account.Item(ItemTable.SoulStoneList[2].index) = 4;
			SignInAgain(server, "Stuff");

			GameHost.GetUI<MainUI>(UI_ID.MainUI).GetSideUI.Click_Material();
			string[] counts = GameHost.GetUI<StuffUI>(UI_ID.StuffUI).GetComponentsInChildren<UILabel>(true).Where(l => l.name == "lbCount").Select(l => l.text).ToArray();
			// Empty labels are dropped; of the first eight counts, only the second and the seventh
			// carry the values set above.
			Assert.Equal(new[] { "0", "7", "0", "0", "0", "0", "4", "0" }, counts.Where(c => c != "").Take(8));
		}
	}
}
