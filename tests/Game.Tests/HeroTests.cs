using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero screens against the server stand-in: a sale, a hero slot bought, the growth tabs
/// (enchant, upgrade, break limit, skill level) and the archive, each priced from the client's
/// tables as the screen shows it and kept in the account for the next sign-in.
/// </summary>
[Collection("Engine")]
public class HeroTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	/// <summary>
	/// A new account given what the setup adds on the server (as the shops, drops and gifts would
	/// give it), signed in again, on the hero screen opened from the main menu.
	/// </summary>
	static HeroUI SignIn(ServerFixture server, Action<ServerAccount> setup)
	{
		server.SignIn("Hero");
		setup(server.Account);
		server.SignIn("Hero", true);
		GameHost.GetUI<MainUI>(UI_ID.MainUI).GetMenuUI.Click_HeroManagement();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.HeroUI), 5f));
		return GameHost.GetUI<HeroUI>(UI_ID.HeroUI);
	}

	/// <summary> The archive opened from the hero screen of an account given two heroes outside its deck. </summary>
	static HeroArchiveUI Archive(ServerFixture server)
	{
		SignIn(server, a => { a.AddCard(1004); a.AddCard(1005); }).Click_HeroArchive();
		return GameHost.GetUI<HeroArchiveUI>(UI_ID.HeroArchiveUI);
	}

	static string Label(Component panel, string name)
	{
		return panel.GetComponentsInChildren<UILabel>(true).First(l => l.name == name).text;
	}

	static UserCardInfo Hero(int cardIndex, int skip = 0)
	{
		return User.CardList.Values.Where(c => c.CardIndex == cardIndex).OrderBy(c => c.UniqueIndex).Skip(skip).First();
	}

	// The dialog's question answered yes, and the server's reply awaited.
	static void Confirm(Func<bool> done)
	{
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
		GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
		Assert.True(ServerFixture.RunUntil(done, 5f));
	}

	/// <summary>
	/// The hero book's first original (1001, 1002 and 1006, 1001's upgrade): the account's 1001 and
	/// 1002 mark their groups owned, 1006's too; 1001 at its top level marks its group's max.
	/// </summary>
	[Fact]
	public void TheHeroBook_MarksTheGroupsOfTheHeroesHeld()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Hero");
			server.Account.Cards[0].Level = 30;
			GameHost.GetUI<MainUI>(UI_ID.MainUI).GetMenuUI.Click_Guide();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.HeroBookUI), 5f));

			HeroBookUnit[] units = GameHost.GetUI<HeroBookUI>(UI_ID.HeroBookUI).GetComponentsInChildren<HeroBookUnit>(false);
			Assert.Equal(new[] { 1001, 1002, 1006 }, units.Select(u => u.GetCardInfo.index).OrderBy(i => i));
			Assert.All(units, u => Assert.False(BattleTests.Find<Transform>(u, "goDisable").gameObject.activeSelf));
			Assert.Equal(new[] { 1001, 1006 }, units.Where(u => BattleTests.Find<Transform>(u, "goMax").gameObject.activeSelf).Select(u => u.GetCardInfo.index).OrderBy(i => i));
		}
	}

	[Fact]
	public void SellingTwoHeroes_PaysTheShownPriceAndTheListsShrinkAtOnce()
	{
		using (ServerFixture server = new ServerFixture())
		{
			HeroArchiveUI archive = Archive(server);
			archive.onClick_SellSelectCards();
			foreach (HeroArchive_Item item in archive.GetComponentsInChildren<HeroArchive_Item>(true))
				if (item.gameObject.activeInHierarchy && item.IsSellAble)
					item.OnClick_Hero();
			archive.onClick_SellSelectCards();

			// grade 3 and grade 2 at CardCostTable's prices
			SellUI sell = GameHost.GetUI<SellUI>(UI_ID.SellUI);
			Assert.Equal("25", Label(sell, "lbPrice"));
			int gold = User.Gold;
			sell.Click_OK();
			Assert.True(ServerFixture.RunUntil(() => User.Gold == gold + 25, 5f));
			Assert.Equal(gold + 25, server.Account.Gold);
			Assert.Equal(3, server.Account.Cards.Count);
			Assert.Equal("3", Label(GameHost.GetUI<HeroUI>(UI_ID.HeroUI).GetSlot, "lbHaveCount"));
			Assert.StartsWith("3/", Label(archive, "lbCount_Have"));
		}
	}

	[Fact]
	public void AHeroSlot_IsBoughtForDiamondsAndKept()
	{
		using (ServerFixture server = new ServerFixture())
		{
			HeroUI hero = SignIn(server, a => { });
			int slots = User.CardSlot, cash = User.Cash;
			hero.GetSlot.Click_SlotAdd();
			GameHost.GetUI<CardSlotDialogUI>(UI_ID.CardSlotDialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => User.CSB == 1, 5f));
			Assert.Equal("/" + (slots + 5), Label(hero.GetSlot, "lbMaxSlot"));
			Assert.Equal(cash - 50, User.Cash);
			Assert.Equal(cash - 50, server.Account.Cash);

			server.SignIn("Hero", true);
			Assert.Equal(slots + 5, User.CardSlot);
		}
	}

	[Fact]
	public void AHeroSlot_IsRefusedByTheServerForTooFewDiamonds()
	{
		using (ServerFixture server = new ServerFixture())
		{
			HeroUI hero = SignIn(server, a => { });
			// diamonds spent since the client last heard of them
			server.Account.Cash = 10;
			hero.GetSlot.Click_SlotAdd();
			GameHost.GetUI<CardSlotDialogUI>(UI_ID.CardSlotDialogUI).Click_OK();
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.DialogUI), 5f));
			Assert.Equal(MessageManager.GetMessage(MessageID.eNotEnough_Cash), Label(GameHost.GetUI<DialogUI>(UI_ID.DialogUI), "lbMessage"));
			Assert.Equal(0, User.CSB);
			Assert.Equal(0, server.Account.CardSlotBonus);
			Assert.Equal(10, server.Account.Cash);
		}
	}

	[Fact]
	public void AnEnchantWithTwoMaterials_GivesThePreviewsLevelAndIsKept()
	{
		using (ServerFixture server = new ServerFixture())
		{
			HeroUI hero = SignIn(server, a => { a.AddCard(1004); a.AddCard(1004); });
			UserCardInfo main = Hero(1001);
			hero.Click_SlotItem(main);
			hero.Click_SlotItem(Hero(1004));
			hero.Click_SlotItem(Hero(1004, 1));

			// two grade 3 materials at level 1: 150 exp each, 900 gold each, level 2 at 300 exp
			Component enchant = hero.GetGrowth;
			Assert.Equal("1,800", Label(enchant, "lbCost"));
			Assert.True(ServerFixture.RunUntil(() => Label(enchant, "lbStatAfter").StartsWith("2/30"), 3f));
			int gold = User.Gold;
			hero.GetGrowth.GetComponentsInChildren<Hero_Growth_Enchant>(true)[0].Click_Enchant();
			Confirm(() => main.Level == 2);
			Assert.Equal(300, main.AccumExp);
			Assert.Equal(gold - 1800, User.Gold);
			Assert.True(ServerFixture.RunUntil(() => User.CardList.Count == 3, 3f));

			server.SignIn("Hero", true);
			Assert.Equal(3, User.CardList.Count);
			Assert.Equal(2, Hero(1001).Level);
			Assert.Equal(300, Hero(1001).AccumExp);
			Assert.Equal(gold - 1800, User.Gold);
		}
	}

	[Fact]
	public void AnUpgrade_TurnsAMaxLevelHeroIntoItsResultForGoldStuffAndThreeMaterials()
	{
		using (ServerFixture server = new ServerFixture())
		{
			HeroUI hero = SignIn(server, a =>
			{
				a.Cards[0].Level = 30;
				for (int i = 0; i < 3; i++)
					a.AddCard(1004);
				a.Item(4001) = 2;
				a.Item(4002) = 1;
			});
			UserCardInfo main = Hero(1001);
			hero.Click_SlotItem(main);
			for (int i = 0; i < 3; i++)
				hero.Click_SlotItem(Hero(1004, i));
			int gold = User.Gold;
			hero.GetGrowth.GetComponentsInChildren<Hero_Growth_Upgrade>(true)[0].Click_Upgrade();
			Confirm(() => main.CardIndex == 1006);

			Assert.Equal(1, main.Level);
			Assert.Equal(gold - 3000, User.Gold);
			Assert.Equal(0, User.GetItemCount(4001));
			Assert.Equal(0, server.Account.Item(4002));
			Assert.Equal(1006, server.Account.Cards[0].Index);
			Assert.Equal(3, server.Account.Cards.Count);
		}
	}

	[Fact]
	public void ABreakLimit_RaisesTheCountForItsItemGoldAndAMaterial()
	{
		using (ServerFixture server = new ServerFixture())
		{
			HeroUI hero = SignIn(server, a =>
			{
				a.Cards[0].Level = 30;
				a.AddCard(1001).Level = 30;
				a.Item(3001) = 1;
			});
			hero.OnClick_Tab((int)HeroUI.TabType.BREAKLIMIT);
			UserCardInfo main = Hero(1001);
			hero.Click_SlotItem(main);
			hero.Click_SlotItem(Hero(1001, 1));
			int gold = User.Gold;
			hero.GetBreakLimit.OnClick_BreakLimit();
			Confirm(() => main.BreakLimitCount == 1);

			Assert.Equal(gold - 1000, User.Gold);
			Assert.Equal(0, User.GetItemCount(3001));
			Assert.Equal(1, server.Account.Cards[0].BreakLimit);
			Assert.Equal(3, server.Account.Cards.Count);
		}
	}

	/// <summary> The skill item, 1009, is the account's exp (as the screen counts it): play's exp pays it. </summary>
	[Fact]
	public void ASkillLevelUp_TakesItsItemAndGold()
	{
		using (ServerFixture server = new ServerFixture())
		{
			HeroUI hero = SignIn(server, a => a.AddExp(1));
			hero.OnClick_Tab((int)HeroUI.TabType.SKILL);
			hero.Click_SlotItem(Hero(1001));
			int gold = User.Gold;
			hero.GetSkill.Click_SkillEnchant();
			Assert.True(ServerFixture.RunUntil(() => User.Gold == gold - 500, 5f));

			Assert.Equal(0, User.GetItemCount(1009));
			Assert.Equal(0, server.Account.Exp);
			Assert.Equal(2, server.Account.Cards[0].SkillLevel[0]);
		}
	}

	[Fact]
	public void AnArchiveSlotIsBought_TwoHeroesArchivedAndOneBack_KeptAfterASignIn()
	{
		using (ServerFixture server = new ServerFixture())
		{
			HeroArchiveUI archive = Archive(server);
			archive.onClick_AddArchiveSlot();
			GameHost.GetUI<CardSlotDialogUI>(UI_ID.CardSlotDialogUI).Click_OK();
			// ArchiveCardTable's first step: ten slots for 100 diamonds
			Assert.True(ServerFixture.RunUntil(() => User.CardArchiveSlot == 10, 5f));
			Assert.Equal(0, User.Cash);

			foreach (HeroArchive_Item item in archive.GetComponentsInChildren<HeroArchive_Item>(true))
				if (item.gameObject.activeInHierarchy && !item.IsDisable)
					item.OnClick_Hero();
			archive.onClick_Archiving();
			Assert.True(ServerFixture.RunUntil(() => User.CardArchiveList.Count == 2, 5f));
			archive.GetComponentsInChildren<HeroArchive_Item>(true).First(i => i.gameObject.activeInHierarchy && !i.IsHave && !i.IsDisable).OnClick_Hero();
			archive.onClick_Getting();
			Assert.True(ServerFixture.RunUntil(() => User.CardArchiveList.Count == 1, 5f));

			server.SignIn("Hero", true);
			Assert.Equal(10, User.CardArchiveSlot);
			Assert.Equal(1, User.CardArchiveList.Count);
			Assert.Equal(4, User.CardList.Count);
		}
	}
}
