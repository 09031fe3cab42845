extern alias player;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What a player's touch reaches through the Player and the placeholder prefabs' data: a handler
/// handed the clicked item, and a clip's animation event.
/// </summary>
[Collection("Engine")]
public class TouchTests
{
	static void Click(string path)
	{
		Assert.True(player::Program.Execute("click " + path));
	}

	/// <summary>
	/// A touch on the campaign's first episode hands its item to CampaignUI.Click_EpisodeTab, which
	/// shows the episode's chapters; a touch on a chapter hands it to Select_Chapter.
	/// </summary>
	[Fact]
	public void AHandlerWithAParameterIsHandedTheClickedItem()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			ServerFixture.CloseNotices();
			Click("MainUI/scMenu Click_Adventure");
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.CampaignUI), 10f));
			CampaignUI campaign = GameHost.GetUI<CampaignUI>(UI_ID.CampaignUI);

			Click("CampaignUI/scEpisode/goEpidoseRoot/Campaign_Episode_Item0 Click_EpisodeTab");
			GameHost.Run(1f);
			Campaign_Chapter_Item first = campaign.GetComponentsInChildren<Campaign_Chapter_Item>(true).First(c => c.GetCampaignInfo != null);
			Assert.Equal(10101, first.GetCampaignInfo.index);

			Click("CampaignUI/scChapter/goChapterParent/" + first.name + " Select_Chapter");
			Click("CampaignUI/scChapter Click_AdventureReady");
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.BattleReadyUI), 10f));
		}
	}

	/// <summary>
	/// An enchant's result locks the hero screen until its "Enchant" clip ends: the clip's event
	/// (ui/HeroUI.prefab) releases the lock.
	/// </summary>
	[Fact]
	public void TheEnchantClipsEventReleasesTheGrowthLock()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			ServerFixture.CloseNotices();
			Click("MainUI/scMenu Click_HeroManagement");
			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.HeroUI), 10f));
			HeroUI hero = GameHost.GetUI<HeroUI>(UI_ID.HeroUI);
			UserCardInfo card = MonoSingleton<UserInfo>.Instance.CardList.Values.First();
			hero.Click_SlotItem(card);
			GameHost.Run(0.5f);

			hero.GetGrowth.Res_Synthesis_Card(card.AccumExp + 10, card.Level);
			Assert.True(GameHost.IsOpen(UI_ID.LockUI));
			Assert.True(ServerFixture.RunUntil(() => !GameHost.IsOpen(UI_ID.LockUI), 5f));
		}
	}
}
