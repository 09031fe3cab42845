using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>
/// The game's texts with their values, and its web pages served by the stand-in: the first notice
/// and the chat notice at sign-in, and a hero's reviews written and read back on its book page.
/// </summary>
[Collection("Engine")]
public class TextAndWebTests
{
	static UIManager UI { get { return MonoSingleton<UIManager>.Instance; } }

	/// <summary> From the main screen's guide through the hero book to the reviews of the hero at index. </summary>
	static HeroBookReview OpenReviews(int index)
	{
		GameHost.GetUI<MainUI>(UI_ID.MainUI).GetComponentInChildren<Main_MainMenu>().Click_Guide();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.HeroBookUI), 10f));
		HeroBookUI book = GameHost.GetUI<HeroBookUI>(UI_ID.HeroBookUI);
		// Only active units are counted, so index 0 and 1 are the first two heroes shown;
		// ElementAt throws if fewer are active.
		HeroBookUnit unit = book.GetComponentsInChildren<HeroBookUnit>(true).Where(u => u.gameObject.activeSelf).ElementAt(index);
		book.ClickBookUnit(unit);
		GameHost.GetUI<HeroBookDetailUI>(UI_ID.HeroBookDetailUI).Click_Review();
		return GameHost.GetUI<HeroBookReviewUI>(UI_ID.HeroBookReviewUI).GetComponentInChildren<HeroBookReview>();
	}

	static List<string> Shown(HeroBookReview review)
	{
		// Items without an Info are skipped, so list rows that hold no review do not count as
		// shown.
		return review.GetComponentsInChildren<HeroBookReviewItem>(true).Where(i => i.gameObject.activeSelf && i.Info != null).Select(i => i.Info.contents).ToList();
	}

	static bool IsEmpty(HeroBookReview review)
	{
		// False if goEmpty does not show within the limit, or if any review is still shown once it
		// does.
		return ServerFixture.RunUntil(() => review.transform.Find("goEmpty").gameObject.activeSelf, 10f) && Shown(review).Count == 0;
	}

	static void CloseReviews()
	{
		// Closes the review screen before its detail screen, then brings back MainUI; HeroBookUI
		// is not closed here.
		UI.CloseUI(UI_ID.HeroBookReviewUI);
		UI.CloseUI(UI_ID.HeroBookDetailUI);
		UI.OpenUI(UI_ID.MainUI);
	}

	[Fact]
	public void TheLevelUpScreen_ShowsTheNewLevelAndTheAddedLimitsInItsTexts()
	{
		// The language screen opening is taken as the sign that the engine has started; no sign-in
		// follows, so the tables are loaded here.
		GameHost.Start();
		Assert.True(GameHost.RunUntil(() => GameHost.IsOpen(UI_ID.SelectLanguageUI), 3f));
		MonoSingleton<TableManager>.Instance.AllTableLoad();
		// Single quotes become double quotes to form the JSON; level 4 is the level the screen
		// must show.
		new UserMainPacket(new Packet(Encoding.UTF8.GetBytes((
			"{'error':0,'status':0,'nick':'Tester','level':4,'exp':0,'last_deck_num':1,'rcu':11,'csb':1,'cas':10," +
			"'equip_slot':30,'lard':0,'cp':20,'bp':5,'kp':3,'gold':0,'cash':0,'ally_point':0,'mileage':0,'honor':0," +
			"'eta_cp':100,'eta_bp':100,'eta_kp':100,'vl':0,'vp':0,'items':[],'tutorials':[],'ti':[],'ct':[]}").Replace('\'', '"')), PacketType.Res_Main));

		UserLevelUpUI ui = UI.OpenUI(UI_ID.UserLevelUpUI) as UserLevelUpUI;

		// With max_energy 100 at level 3 and 110 at level 4, for example, the label must read "Max
		// +10".
		int energy = PcLevelTable.GetLevelInfo(4).max_energy - PcLevelTable.GetLevelInfo(3).max_energy;
		Assert.Equal("Lv.4", ui.transform.Find("lbLevel").GetComponent<UILabel>().text);
		Assert.Equal("Max +" + energy, ui.transform.Find("lbAddEnergy").GetComponent<UILabel>().text);

		// the next gift, level 5's hero, shows its details on a touch
		ui.OnTooltip_Reward(ui.transform);
		CardDetailUI detail = GameHost.GetUI<CardDetailUI>(UI_ID.CardDetailUI);
		string hero = CardTable.GetCardInfo(PcLevelTable.GetLevelInfo(5).gift_index).GetName;
		Assert.Contains(detail.GetComponentsInChildren<UILabel>(true), l => l.text == hero);
	}

	[Fact]
	public void AtSignIn_TheFirstNoticeOpensTheStandInsPage_AndTheChatShowsItsNotice()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Reader");

			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.WebViewUI), 10f));
			UniWebView view = MonoSingleton<WebViewManager>.Instance.GetComponentInChildren<UniWebView>();
			string notice = string.Format("http://{0}:{1}/notice.html", server.Server.Host, server.Server.WebPort);
			// The URL actually reached is the failure message.
			Assert.True(ServerFixture.RunUntil(() => view.url == notice, 10f), view.url);

			ChatUI chat = UI.OpenUI(UI_ID.ChatUI) as ChatUI;
			UILabel label = chat.transform.Find("lbNotice").GetComponent<UILabel>();
			Assert.True(ServerFixture.RunUntil(() => label.text.StartsWith("Notice: Welcome to the chat"), 10f), label.text);
		}
	}

	[Fact]
	public void AReviewWrittenOnAHerosBookPage_ShowsWhenItsPageOpensAgain_AndOnlyThere()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Reviewer");

			HeroBookReview first = OpenReviews(0);
			Assert.True(IsEmpty(first));
			first.OnClick_WriteReview();
			HeroBookReviewWriteUI write = GameHost.GetUI<HeroBookReviewWriteUI>(UI_ID.HeroBookReviewWriteUI);
			// The ampersand checks that the text comes back unchanged from the server.
			write.GetComponentInChildren<UIInput>().value = "A fine hero & brave";
			write.OnClick_Confirm();
			Assert.True(ServerFixture.RunUntil(() => Shown(first).Count == 1, 10f));
			CloseReviews();

			// The second hero's page must stay empty: a review belongs only to the hero it was
			// written on.
			HeroBookReview second = OpenReviews(1);
			Assert.True(IsEmpty(second));
			CloseReviews();

			first = OpenReviews(0);
			// Waits for the list to arrive before the exact comparison.
			Assert.True(ServerFixture.RunUntil(() => Shown(first).Count > 0, 10f));
			Assert.Equal(new[] { "A fine hero & brave" }, Shown(first));

			// The writer deletes it: it leaves the list, and the button asks for a new one.
			first.GetComponentsInChildren<HeroBookReviewItem>(true).First(i => i.Info != null).Click_Delete();
			Assert.True(IsEmpty(first));
			Assert.Equal("Write a review", first.transform.Find("lbWriteButton").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void WithoutTheWebServer_TheReviewsTellTheyCouldNotBeLoaded()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Offline");
			// Stopped after sign-in, so only the review load fails, not the sign-in.
			server.Server.Web.Stop();

			OpenReviews(0);

			Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.NoticeUI), 10f));
			// Contains, not Equal, so the text may carry more than the message.
			Assert.Contains("The reviews could not be loaded. Try again later.", GameHost.GetUI<NoticeUI>(UI_ID.NoticeUI).transform.Find("lbText").GetComponent<UILabel>().text);
		}
	}
}
