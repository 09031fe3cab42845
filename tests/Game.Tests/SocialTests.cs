using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What passes between players and the mail, against the server stand-in: a friend request from
/// one account accepted by the other, a like that mails friendship points, the mailbox taken one
/// gift and all at once, a level-up's gift, a buff with its time, a coupon, a gift sent from the
/// shop, a profile from the chat, and linking another sign-in to the account.
/// </summary>
[Collection("Engine")]
public class SocialTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	static bool RunUntil(Func<bool> cond)
	{
		return ServerFixture.RunUntil(cond, 20f);
	}

	/// <summary>
	/// This device signs in again with the Google account of an earlier sign-in, through the terms
	/// and the prologue the device has not yet seen for that account.
	/// </summary>
	static void SignInAs(ServerFixture server, string googleId)
	{
		PlayerPrefs.SetString("SignIn_Google", googleId);
		PlayerPrefs.Save();
		server.SignIn(null, true);
		if (GameHost.IsOpen(UI_ID.TermsUI))
		{
			TermsUI terms = GameHost.GetUI<TermsUI>(UI_ID.TermsUI);
			foreach (UICheckBox box in terms.GetComponentsInChildren<UICheckBox>(true))
				box.value = true;
			terms.OnToggle_Event();
		}
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MainUI) || GameHost.IsOpen(UI_ID.PrologueUI), 60f));
		if (GameHost.IsOpen(UI_ID.PrologueUI))
			GameHost.GetUI<PrologueUI>(UI_ID.PrologueUI).Click_Next();
		Assert.True(ServerFixture.RunUntil(() => GameHost.IsOpen(UI_ID.MainUI), 60f));
	}

	/// <summary> The active row of that type whose labels show the text. </summary>
	static T Row<T>(Component panel, string text) where T : Component
	{
		foreach (T row in panel.GetComponentsInChildren<T>(true))
			if (row.gameObject.activeInHierarchy)
				foreach (UILabel label in row.GetComponentsInChildren<UILabel>())
				if (label.text != null && label.text.Contains(text))
					return row;
		return null;
	}

	static MainUI Main { get { return GameHost.GetUI<MainUI>(UI_ID.MainUI); } }

	/// <summary> The friend screen from the main menu, on that tab once its list has come. </summary>
	static FriendUI OpenFriends(int tab)
	{
		Main.GetMenuUI.Click_Friend();
		FriendUI friends = GameHost.GetUI<FriendUI>(UI_ID.FriendUI);
		ServerFixture.RunUntil(() => false, 1f);
		friends.Click_Tab(tab);
		return friends;
	}

	static MailBoxUI OpenMailBox()
	{
		Main.GetSideUI.Click_MailBox();
		Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.MailBoxUI)));
		return GameHost.GetUI<MailBoxUI>(UI_ID.MailBoxUI);
	}

	/// <summary> Answers yes to a dialog if one opens (the friendship point cap's warning). </summary>
	static void ConfirmIfAsked()
	{
		GameHost.Frame();
		if (GameHost.IsOpen(UI_ID.DialogUI))
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
	}

	/// <summary>
	/// Bob asks Alice, recommended on his friend screen; Alice accepts on hers, and each lists the
	/// other with level and leader; Alice likes Bob, whose mailbox then holds her friendship
	/// points, which he takes.
	/// </summary>
	[Fact]
	public void AFriendRequestAcceptedAndALikeMailsFriendshipPoints()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alice");
			string alice = PlayerPrefs.GetString("SignIn_Google");
			ServerAccount a = server.Account;
			server.SignIn("Bob");
			ServerAccount b = server.Account;
			string bob = PlayerPrefs.GetString("SignIn_Google");

			FriendUI friends = OpenFriends(1);
			Friend_GameFriendAdd_Recommend recommended = null;
			Assert.True(RunUntil(() => (recommended = Row<Friend_GameFriendAdd_Recommend>(friends, "Alice")) != null));
			recommended.Click_Request();
			Assert.True(RunUntil(() => User.RequestFriendList.Contains(a.UserIndex)));

			SignInAs(server, alice);
			friends = OpenFriends(1);
			Friend_GameFriendAdd_Wait waiting = null;
			Assert.True(RunUntil(() => (waiting = Row<Friend_GameFriendAdd_Wait>(friends, "Bob")) != null));
			waiting.Click_Accept();
			Assert.True(RunUntil(() => User.FriendList.ContainsKey(b.UserIndex)));
			Assert.Equal(b.Level, User.FriendList[b.UserIndex].iLevel);
			Assert.Equal(b.Leader, User.FriendList[b.UserIndex].iLeaderCardIndex);

			friends.Click_Tab(0);
			Friend_GameFriend_Item item = null;
			Assert.True(RunUntil(() => (item = Row<Friend_GameFriend_Item>(friends, "Bob")) != null));
			item.Click_SendFP();
			ConfirmIfAsked();
			Assert.True(RunUntil(() => MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.FRIEND_LIKE_POINT, b.UserIndex)));
			Assert.Single(b.Gifts);

			SignInAs(server, bob);
			Assert.True(User.FriendList.ContainsKey(a.UserIndex));
			Assert.Equal(a.Leader, User.FriendList[a.UserIndex].iLeaderCardIndex);
			int fp = b.AllyPoint;
			MailBoxUI mail = OpenMailBox();
			MailBox_Item gift = null;
			Assert.True(RunUntil(() => (gift = Row<MailBox_Item>(mail, "Alice")) != null));
			gift.Click_Recv();
			ConfirmIfAsked();
			Assert.True(RunUntil(() => User.GiftFPList.Count == 0));
			Assert.Empty(b.Gifts);
			Assert.Equal(fp + 10, b.AllyPoint);
			Assert.Equal(b.AllyPoint, User.FP);
		}
	}

	/// <summary>
	/// Exp taken from the mailbox raises the level to 3: UserLevelUpUI asks for the level's reward
	/// and shows its gift, the mailbox then holds the gifts of levels 2 and 3 (PcLevelTable: 50
	/// diamonds, a buff), and taking them all gives the diamonds and starts the buff.
	/// </summary>
	[Fact]
	public void ALevelUpMailsTheLevelsGiftsThatAreAllTaken()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alice");
			ServerAccount a = server.Account;
			a.Mail(S_GiftInfo.GiftType.ITEM, (int)S_GiftInfo.SendType.Dev_Only0, 0, (int)ItemIndexType.EXP, 300, "GM");
			MailBoxUI mail = OpenMailBox();
			MailBox_Item exp = null;
			Assert.True(RunUntil(() => (exp = Row<MailBox_Item>(mail, "GM")) != null));
			exp.Click_Recv();
			// the level-up gift's tutorial, tapped through
			TutorialManager tutorial = MonoSingleton<TutorialManager>.Instance;
			Assert.True(RunUntil(() => { if (tutorial.IsPlaying(TutorialType.UserLevelUpGift)) tutorial.StepProcess(); return GameHost.IsOpen(UI_ID.RandomBoxOpenUI); }));
			Assert.Equal(3, User.Level);
			RandomBoxOpenUI box = GameHost.GetUI<RandomBoxOpenUI>(UI_ID.RandomBoxOpenUI);
			box.BoxOpen();
			box.Event_ESC();
			GameHost.GetUI<UserLevelUpUI>(UI_ID.UserLevelUpUI).Event_ESC();
			Assert.Equal(new[] { (int)ItemIndexType.DIAMOND, 1 }, a.Gifts.Select(g => g.ItemIndex));

			int cash = a.Cash;
			mail.Event_ESC();
			mail = OpenMailBox();
			Assert.Equal(2, User.GiftList.Count);
			mail.Click_AllRecv();
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(RunUntil(() => User.GiftList.Count == 0));
			Assert.Empty(a.Gifts);
			Assert.Equal(cash + 50, a.Cash);
			Assert.Equal(a.Cash, User.Cash);
			Assert.True(User.CampaignBuffList.ContainsKey(1));
			Assert.True(a.Buffs.ContainsKey(1));
		}
	}

	/// <summary>
	/// A buff the account holds (as the campaign's buff event gives it) comes with the new-check
	/// on the main screen and shows in its buff list with the time left.
	/// </summary>
	[Fact]
	public void ABuffShowsOnTheMainScreenWithItsTime()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alice");
			server.Account.AddBuff(2);
			server.SignIn(null, true);
			Assert.True(RunUntil(() => User.CampaignBuffList.ContainsKey(2)));
			Main_BuffList_Item item = null;
			Assert.True(RunUntil(() => (item = Row<Main_BuffList_Item>(Main.GetBuffUI, "00:")) != null));
			Assert.StartsWith("00:29:", item.GetComponentsInChildren<UILabel>(true)[0].text);
		}
	}
}
