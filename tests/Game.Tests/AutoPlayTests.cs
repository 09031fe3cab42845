using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Auto play, behind VIP level 1, repeating a cleared chapter from BattleReadyUI to its state
/// panel; and a battle paused by its stop button until the back key resumes it.
/// </summary>
[Collection("Engine")]
public class AutoPlayTests
{
	static T Find<T>(Component panel, string name) where T : Component
	{
		return panel.GetComponentsInChildren<T>(true).First(c => c.name == name);
	}

	/// <summary> BattleReadyUI of chapter 1-1, as CampaignUI opens it. </summary>
	static BattleReadyUI OpenReady()
	{
		BattleReadyUI ready = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleReadyUI) as BattleReadyUI;
		ready.Set_Campaign(CampaignTable.GetCampaignInfo(10101));
		return ready;
	}

	/// <summary>
	/// A new account whose starting heroes are at their top level (test setup, so the chapter is
	/// won each time) and whose chapter 1-1 is cleared, signed in again.
	/// </summary>
	static void SignInCleared(ServerFixture server, string nick)
	{
		server.SignIn(nick);
		foreach (ServerCard card in server.Account.Cards)
			card.Level = CardTable.GetCardInfo(card.Index).max_level;
		server.Account.SetCampaignClear(10101);
		server.SignIn(nick, true);
	}

	/// <summary>
	/// VIP level 1 reached as a player reaches it: the shop's 550 diamonds (entry 102) bought for
	/// real money, the store's purchase being the test's own.
	/// </summary>
	internal static void BuyVipLevel()
	{
		GameHost.GetUI<MainUI>(UI_ID.MainUI).GetMenuUI.Click_Shop();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.ShopUI) && MonoSingleton<UserInfo>.Instance.ShopList.Count > 0, 10f));
		ShopUI shop = GameHost.GetUI<ShopUI>(UI_ID.ShopUI);
		shop.SetTab(ShopType.eCharge);
		Billing.SetPurchase(new GooglePurchase { orderId = "order-auto", productId = ShopTable.GetShopInfo(102).pid, purchaseToken = "token-auto" });
		shop.GetComponentsInChildren<Shop_Item_Charge>(false).First(i => i.GetCurrInfo != null && i.GetCurrInfo.index == 102).Click_ShopItem();
		Assert.True(ServerFixture.RunUntil(() => MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel == 1, 10f));
		MonoSingleton<UIManager>.Instance.GoHome();
	}

	/// <summary>
	/// A cleared chapter's auto play stays locked until the account reaches VIP level 1; then
	/// AutoSettingUI's radio toggles turn it on for two runs: the chapter is played twice over (the
	/// first run's result closed under the second), the state panel shows the two wins and the
	/// gold gained, and the stop leaves for the campaign's list without the result.
	/// </summary>
	[Fact]
	public void AutoPlayRepeatsTheChapterTwiceShowsItsStateAndStops()
	{
		using (ServerFixture server = new ServerFixture())
		{
			SignInCleared(server, "Auto");
			Assert.True(Find<Transform>(OpenReady(), "goLockAuto").gameObject.activeSelf);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleReadyUI);
			BuyVipLevel();
			BattleReadyUI ready = OpenReady();
			Assert.False(Find<Transform>(ready, "goLockAuto").gameObject.activeSelf);

			ready.Click_AutoSetting();
			AutoSettingUI setting = GameHost.GetUI<AutoSettingUI>(UI_ID.AutoSettingUI);
			UIToggle on = Find<UIToggle>(setting, "toggleAutoStart0"), off = Find<UIToggle>(setting, "toggleAutoStart1");
			Assert.True(off.value && !on.value);
			on.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			setting.Toggle_AutoStart();
			Assert.True(on.value && !off.value);
			Find<UIInput>(setting, "inputCount").value = "2";
			setting.Submit_SetCount();
			setting.Click_Confirm();
			int gold = server.Account.Gold;
			ready.Click_BattleStart();

			int results = 0;
			bool shown = false;
			Assert.True(ServerFixture.RunUntil(() =>
			{
				bool result = GameHost.IsOpen(UI_ID.AdventureResultUI);
				Assert.False(result && GameHost.IsOpen(UI_ID.AdventureUI));
				if (result && !shown)
					results++;
				shown = result;
				return GameHost.IsOpen(UI_ID.AutoPlayStateUI);
			}, 600f));
			Assert.Equal(2, results);
			Assert.False(TempValue.IsAutoPlay);
			Assert.False(GameHost.IsOpen(UI_ID.AutoPlayUI));
			AutoPlayStateUI state = GameHost.GetUI<AutoPlayStateUI>(UI_ID.AutoPlayStateUI);
			Assert.Equal("2/2", Find<UILabel>(state, "lbAutoCount").text);
			Assert.Equal("2", Find<UILabel>(state, "lbWinCount").text);
			Assert.Equal("0", Find<UILabel>(state, "lbLoseCount").text);
			Assert.Equal(Utility.InsertComma(server.Account.Gold - gold), Find<UILabel>(state, "lbGold").text);

			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			state.Event_ESC();
			GameHost.GetUI<AdventureResultUI>(UI_ID.AdventureResultUI).Click_Stop();
			Assert.True(ServerFixture.RunUntil(() => MonoSingleton<SceneManager>.Instance.GetCurrScene == SceneManager.SceneType.MainScene && GameHost.IsOpen(UI_ID.CampaignUI), 30f));
			Assert.False(GameHost.IsOpen(UI_ID.AdventureResultUI));
		}
	}
}
