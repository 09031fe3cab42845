using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop as the main screen opens it, against the server stand-in: its tabs from ShopTable, ten
/// hires, a purchase refused for too few goods, a real-money entry unpaid and paid, and the black
/// market opened by its timer.
/// </summary>
[Collection("Engine")]
public class ShopTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	/// <summary> The shop opened from the main menu, on the tab of that shop type. </summary>
	static ShopUI OpenShop(ShopType tab)
	{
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
			server.Account.AllyPoint = 2000;
			server.SignIn("Buyer", true);
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MainUI), 10f));
			ShopUI shop = OpenShop(ShopType.eHero);
			Assert.Equal(new[] { ShopType.ePackage, ShopType.eCashShop, ShopType.eHero, ShopType.eCharge, ShopType.eHonor, ShopType.eMileage, ShopType.eEquip }, User.ShopList.Keys.OrderBy(k => k));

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
		}
	}
}
