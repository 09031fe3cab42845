using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Equipment: the tutorial's gift, wearing a piece on a hero and taking it off, upgrading and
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
		server.Account.Tutorials.AddRange(Enum.GetValues<TutorialType>().Cast<int>());
		server.SignIn(nick, true);
		Assert.True(ServerFixture.RunUntil(() => { CloseNotice(); return TempValue.IsFirstStart == false; }, 10f));
	}

	static void CloseNotice()
	{
		if (GameHost.IsOpen(UI_ID.WebViewUI))
			GameHost.GetUI<WebViewUI>(UI_ID.WebViewUI).OnClick_ESC();
	}

	[Fact]
	public void TheMountingTutorial_GivesAPieceKeptInTheAccount()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Gift");
			server.Account.Tutorials.AddRange(Enumerable.Range(1, (int)TutorialType.UpgradeHero_End));
			server.SignIn("Gift", true);
			Assert.True(ServerFixture.RunUntil(() => { CloseNotice(); return User.EquipList.Count == 1; }, 10f));
			ServerEquip gift = Assert.Single(server.Account.Equips);
			Assert.Equal(gift.Index, User.EquipList[gift.Uid].EquipIndex);
			Assert.Equal(gift.MainValue, User.EquipList[gift.Uid].mainOptionValue);
		}
	}

	[Fact]
	public void StuffUI_ShowsTheAccountsRelicsAndSoulStones()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Stuff");
			server.Account.Item(ItemTable.RelicsList[1].index) = 7;
			server.Account.Item(ItemTable.SoulStoneList[2].index) = 4;
			SignInAgain(server, "Stuff");

			GameHost.GetUI<MainUI>(UI_ID.MainUI).GetSideUI.Click_Material();
			string[] counts = GameHost.GetUI<StuffUI>(UI_ID.StuffUI).GetComponentsInChildren<UILabel>(true).Where(l => l.name == "lbCount").Select(l => l.text).ToArray();
			Assert.Equal(new[] { "0", "7", "0", "0", "0", "0", "4", "0" }, counts.Where(c => c != "").Take(8));
		}
	}
}
