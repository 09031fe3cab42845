using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// What passes between players and the mail, against the server stand-in: a friend request from
/// one account accepted by the other, a like that mails friendship points, the mailbox taken one
/// gift and all at once, a level-up's gift, a buff with its time, a coupon, a gift sent from the
/// shop, a profile from the chat, another member's alarm in the chat, and linking another sign-in
/// to the account.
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

	/// <summary> Alice, then Bob on a new device; the ids of their Google accounts, Alice's first. </summary>
	static string[] SignInAliceAndBob(ServerFixture server, out ServerAccount alice, out ServerAccount bob)
	{
		server.SignIn("Alice");
		string aliceId = PlayerPrefs.GetString("SignIn_Google");
		alice = server.Account;
		server.SignIn("Bob");
		bob = server.Account;
		return new[] { aliceId, PlayerPrefs.GetString("SignIn_Google") };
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

	/// <summary> The shop's hire (ShopTable 301) from the main menu, on the hero tab. </summary>
	static Shop_Item OpenHire()
	{
		Main.GetMenuUI.Click_Shop();
		ShopUI shop = GameHost.GetUI<ShopUI>(UI_ID.ShopUI);
		shop.SetTab(ShopType.eHero);
		Shop_Item hire = null;
		Assert.True(RunUntil(() => (hire = shop.GetComponentsInChildren<Shop_Item>(false).FirstOrDefault(i => i.GetCurrInfo != null && i.GetCurrInfo.index == 301)) != null));
		return hire;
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
	/// points, which he takes; he likes all his friends back.
	/// </summary>
	[Fact]
	public void AFriendRequestAcceptedAndALikeMailsFriendshipPoints()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			string[] google = SignInAliceAndBob(server, out a, out b);

			FriendUI friends = OpenFriends(1);
			Friend_GameFriendAdd_Recommend recommended = null;
			Assert.True(RunUntil(() => (recommended = Row<Friend_GameFriendAdd_Recommend>(friends, "Alice")) != null));
			recommended.Click_Request();
			Assert.True(RunUntil(() => User.RequestFriendList.Contains(a.UserIndex)));

			SignInAs(server, google[0]);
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
			// Alice, at max_fp already, gains no more for it
			Assert.Equal(GameInfoTable.MAX_FP, a.AllyPoint);
			Assert.Equal(a.AllyPoint, User.FP);

			// Bob, having spent his points, signs in again
			b.AllyPoint = 0;
			SignInAs(server, google[1]);
			Assert.True(User.FriendList.ContainsKey(a.UserIndex));
			Assert.Equal(a.Leader, User.FriendList[a.UserIndex].iLeaderCardIndex);
			MailBoxUI mail = OpenMailBox();
			MailBox_Item gift = null;
			Assert.True(RunUntil(() => (gift = Row<MailBox_Item>(mail, "Alice")) != null));
			gift.Click_Recv();
			ConfirmIfAsked();
			Assert.True(RunUntil(() => User.GiftFPList.Count == 0));
			Assert.Empty(b.Gifts);
			Assert.Equal(10, b.AllyPoint);
			Assert.Equal(b.AllyPoint, User.FP);

			// Bob likes all his friends back: Alice's mailbox gets his points
			mail.Event_ESC();
			friends = OpenFriends(0);
			friends.GetGameFriend.Click_Send_FP_All();
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			ConfirmIfAsked();
			Assert.True(RunUntil(() => MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.FRIEND_LIKE_POINT, a.UserIndex)));
			Assert.Equal(b.Nick, Assert.Single(a.Gifts).Message);
		}
	}

	/// <summary>
	/// Exp mailed to the account and taken from the mailbox, which stays open: the level-up it
	/// brings opens its gift (its tutorial tapped through) on RandomBoxOpenUI.
	/// </summary>
	static MailBoxUI LevelUpByMail(ServerAccount a, int exp)
	{
		a.Mail(S_GiftInfo.GiftType.ITEM, (int)S_GiftInfo.SendType.Dev_Only0, 0, (int)ItemIndexType.EXP, exp, "GM");
		MailBoxUI mail = OpenMailBox();
		MailBox_Item row = null;
		Assert.True(RunUntil(() => (row = Row<MailBox_Item>(mail, "GM")) != null));
		row.Click_Recv();
		TutorialManager tutorial = MonoSingleton<TutorialManager>.Instance;
		Assert.True(RunUntil(() => { if (tutorial.IsPlaying(TutorialType.UserLevelUpGift)) tutorial.StepProcess(); return GameHost.IsOpen(UI_ID.RandomBoxOpenUI); }));
		return mail;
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
			MailBoxUI mail = LevelUpByMail(a, 300);
			Assert.Equal(3, User.Level);
			// closed once its opening has played
			RandomBoxOpenUI box = GameHost.GetUI<RandomBoxOpenUI>(UI_ID.RandomBoxOpenUI);
			Assert.True(RunUntil(() => { box.Event_ESC(); return !GameHost.IsOpen(UI_ID.RandomBoxOpenUI); }));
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
	/// A level whose gift is a box of equipment (PcLevelTable's level 10) opens it with the
	/// level-up's reward: the box shows its piece, which the account keeps.
	/// </summary>
	[Fact]
	public void ALevelsBoxOfEquipmentOpensWithTheLevelUpsReward()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.Server.Handlers.StartLevel = 9;
			server.SignIn("Alice");
			ServerAccount a = server.Account;
			LevelUpByMail(a, ServerTables.LevelExp(10) - a.Exp);
			Assert.Equal(10, User.Level);
			Assert.Single(a.Equips);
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

	/// <summary> The option screen's account tab. </summary>
	static Option_Info OpenAccountOptions()
	{
		Main.GetUserInfoUI.Click_Option();
		OptionUI option = GameHost.GetUI<OptionUI>(UI_ID.OptionUI);
		option.GetComponentsInChildren<Tab_Item>(true)[2].Click_Tab();
		return option.GetInfo;
	}

	static bool DialogSays(MessageID id)
	{
		return GameHost.IsOpen(UI_ID.DialogUI) && Row<UILabel>(GameHost.GetUI<DialogUI>(UI_ID.DialogUI), MessageManager.GetMessage(id)) != null;
	}

	/// <summary>
	/// A coupon code entered on the option screen's coupon entry mails its reward; a code the
	/// server does not know and a code used before are refused with their dialogs.
	/// </summary>
	[Fact]
	public void ACouponMailsItsRewardAndAWrongOrUsedCodeIsRefused()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alice");
			ServerAccount a = server.Account;
			OpenAccountOptions().OnClick_Coupon();
			CouponUI coupon = GameHost.GetUI<CouponUI>(UI_ID.CouponUI);
			UIInput input = coupon.GetComponentsInChildren<UIInput>(true)[0];

			input.value = "NOSUCHCODE";
			coupon.OnClick_Confirm();
			Assert.True(RunUntil(() => DialogSays(MessageID.eCoupon_Error)));
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.Empty(a.Gifts);

			input.value = "welcome";
			coupon.OnClick_Confirm();
			Assert.True(RunUntil(() => !GameHost.IsOpen(UI_ID.CouponUI)));
			Assert.True(User.NewInfo.IsGiftBox);
			ServerGift gift = Assert.Single(a.Gifts);
			Assert.Equal((int)S_GiftInfo.SendType.Gift_Coupon, gift.EventType);
			Assert.Equal((int)ItemIndexType.DIAMOND, gift.ItemIndex);
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();

			OpenAccountOptions().OnClick_Coupon();
			input.value = "WELCOME";
			coupon.OnClick_Confirm();
			Assert.True(RunUntil(() => DialogSays(MessageID.eCoupon_Error_Used)));
			Assert.Single(a.Gifts);
		}
	}

	/// <summary>
	/// A Google account links Facebook on the option screen; signing in with Facebook then reaches
	/// the same account.
	/// </summary>
	[Fact]
	public void AGoogleAccountLinksFacebookAndSignsInWithIt()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alice");
			long alice = User.UserIndex;
			OpenAccountOptions().OnClick_Interlock();
			GameHost.GetUI<InterlockUI>(UI_ID.InterlockUI).OnClick_Facebook();
			Assert.True(RunUntil(() => MonoSingleton<LoginManager>.Instance.GetLoginType == LoginManager.LoginType.eFacebook));

			server.SignIn(null, true, true);
			Assert.True(GameHost.IsOpen(UI_ID.MainUI));
			Assert.Equal(alice, User.UserIndex);
			Assert.Equal(LoginManager.LoginType.eFacebook, MonoSingleton<LoginManager>.Instance.GetLoginType);
		}
	}

	/// <summary> Linking a Facebook account that another account already has gets the overlap answer. </summary>
	[Fact]
	public void LinkingASignInOfAnotherAccountGetsTheOverlapAnswer()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alice", false, true);
			string facebook = PlayerPrefs.GetString("SignIn_Facebook");
			server.SignIn("Bob");
			PlayerPrefs.SetString("SignIn_Facebook", facebook);

			OpenAccountOptions().OnClick_Interlock();
			GameHost.GetUI<InterlockUI>(UI_ID.InterlockUI).OnClick_Facebook();
			Assert.True(RunUntil(() => DialogSays(MessageID.eInterlock_Overlap)));
			Assert.Equal(LoginManager.LoginType.eGoogle, MonoSingleton<LoginManager>.Instance.GetLoginType);
		}
	}

	/// <summary> A search on the friend screen for a name no one has gets the not-found notice. </summary>
	[Fact]
	public void ASearchForANameNoOneHasIsNotFound()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alice");
			FriendUI friends = OpenFriends(1);
			friends.GetGameFriendAdd.GetComponentsInChildren<UIInput>(true)[0].value = "Nobody";
			friends.GetGameFriendAdd.Click_Search();
			Assert.True(RunUntil(() => Row<UILabel>(MonoSingleton<UIManager>.Instance, MessageManager.GetMessage(MessageID.eNotFoundNickName)) != null));
		}
	}

	/// <summary>
	/// Bob buys a hire, which gives him a gift of it (the shop list's bi[].ap at his next sign-in),
	/// and sends it, with a letter, to his friend Alice: picked on UserSelectUI, written on
	/// AttachLetterUI, confirmed on LetterConfirmUI. Alice's mailbox then holds it from him, with
	/// the letter, and she takes it.
	/// </summary>
	[Fact]
	public void AGiftFromTheShopIsSentToAFriendAndArrives()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			string[] google = SignInAliceAndBob(server, out a, out b);
			// friends, as the friend job above makes them
			a.Friends.Add(b.UserIndex);
			b.Friends.Add(a.UserIndex);
			Shop_Item hire = OpenHire();
			Assert.False(User.GiftCountList.ContainsKey(301));
			hire.Click_ShopItem();
			// one hire, of the ten or one that the account's points offer
			GameHost.GetUI<OptionalDialogUI>(UI_ID.OptionalDialogUI).Click_R();
			Assert.True(RunUntil(() => b.GiftCounts.ContainsKey(301)));
			server.SignIn(null, true);
			Assert.Equal(1, User.GiftCountList[301]);
			hire = OpenHire();
			hire.Click_Gift();
			UserSelectUI select = GameHost.GetUI<UserSelectUI>(UI_ID.UserSelectUI);
			UserSelect_Item friend = null;
			Assert.True(RunUntil(() => (friend = Row<UserSelect_Item>(select, "Alice")) != null));
			friend.onClick_Select();
			AttachLetterUI attach = GameHost.GetUI<AttachLetterUI>(UI_ID.AttachLetterUI);
			attach.GetComponentsInChildren<UIInput>(true)[0].value = "For you";
			attach.onClick_Done();
			GameHost.GetUI<LetterConfirmUI>(UI_ID.LetterConfirmUI).OnClick_OK();
			Assert.True(RunUntil(() => !User.GiftCountList.ContainsKey(301)));
			Assert.False(GameHost.IsOpen(UI_ID.UserSelectUI));
			Assert.Empty(b.GiftCounts);

			SignInAs(server, google[0]);
			MailBoxUI mail = OpenMailBox();
			Assert.Equal(2, User.GiftList.Count);
			// the rows in the list's order: the letter (a gift card from Bob), then the hero
			S_GiftInfo[] gifts = User.GiftList.ToArray();
			Assert.Equal(new[] { S_GiftInfo.GiftType.GIFT_CARD, S_GiftInfo.GiftType.HERO }, gifts.Select(g => g.gift_type));
			Assert.Equal("Bob", gifts[0].message);
			MailBox_Item[] rows = mail.GetComponentsInChildren<MailBox_Item>(true).Where(i => i.gameObject.activeInHierarchy).ToArray();
			rows[0].Click_Recv();
			Assert.True(GameHost.IsOpen(UI_ID.LetterUI));
			Assert.NotNull(Row<UILabel>(GameHost.GetUI<LetterUI>(UI_ID.LetterUI), "For you"));
			GameHost.GetUI<LetterUI>(UI_ID.LetterUI).Event_ESC();
			int heroes = a.Cards.Count;
			rows[1].Click_Recv();
			Assert.True(RunUntil(() => User.GiftList.Count == 1));
			Assert.Equal(heroes + 1, a.Cards.Count);
			Assert.NotNull(User.GetCard(a.Cards[heroes].Uid));
		}
	}

	/// <summary>
	/// Alice's line in Bob's chat: touching her name shows her profile from the server, and the
	/// friend request made there reaches her.
	/// </summary>
	[Fact]
	public void AProfileShowsFromTheChatAndItsFriendRequestReachesTheOther()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			SignInAliceAndBob(server, out a, out b);
			// Alice's line as the chat server relays it to the channel
			string line = "{\"user_index\":" + a.UserIndex + ",\"gno\":1,\"colo_grade\":0,\"user_nick\":\"Alice\",\"msg\":\"Hello there\"}";
			MonoSingleton<ChattingManager>.Instance.Res_ChatMessage(new Packet(Encoding.UTF8.GetBytes(line), PacketType.Res_Send_ChatMessage));
			Chat_Item chat = null;
			Assert.True(RunUntil(() => (chat = Row<Chat_Item>(MonoSingleton<UIManager>.Instance, "Hello there")) != null));
			chat.Touch_Name();
			Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.UserProfileUI)));
			UserProfileUI profile = GameHost.GetUI<UserProfileUI>(UI_ID.UserProfileUI);
			Assert.NotNull(Row<UILabel>(profile, "Alice"));
			Assert.NotNull(Row<UILabel>(profile, a.Level.ToString()));
			profile.OnClick_RequestFriend();
			Assert.True(RunUntil(() => a.Asks.Contains(b.UserIndex)));
		}
	}

	/// <summary>
	/// Alice and Bob in one chat channel, Alice's device still joined: she upgrades a piece to the
	/// top level, and Bob's chat shows her alarm.
	/// </summary>
	[Fact]
	public void AnAlarmOfOneMembersDeedReachesTheOther()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn("Alice");
			ServerAccount a = server.Account;
			Assert.True(RunUntil(() => MonoSingleton<ChattingManager>.Instance.ChannelNum > 0));
			server.SignIn("Bob");
			Assert.True(RunUntil(() => MonoSingleton<ChattingManager>.Instance.ChannelNum > 0));
			ServerEquip sword = a.AddEquip(ServerTables.FirstIndex("EquipTable"));
			sword.Level = ServerTables.MaxEquipUpgradeLevel() - 1;
			// Alice's request, as her device sends it
			server.Server.Handlers.Handle(new ServerSession { Account = a }, PacketType.Req_Upgrade_Equipment, new System.Text.Json.Nodes.JsonObject { ["euid"] = sword.Uid });
			Assert.True(RunUntil(() => Row<Chat_Item>(MonoSingleton<UIManager>.Instance, "Alice upgraded") != null));
		}
	}

	/// <summary>
	/// Alice and Bob made friends (as the friend job above makes them), and Bob, signed in again, on
	/// his friends tab: Alice's row.
	/// </summary>
	static Friend_GameFriend_Item AlicesRow(ServerFixture server, out ServerAccount a, out ServerAccount b, out FriendUI friends)
	{
		SignInAliceAndBob(server, out a, out b);
		a.Friends.Add(b.UserIndex);
		b.Friends.Add(a.UserIndex);
		server.SignIn(null, true);
		FriendUI screen = friends = OpenFriends(0);
		Friend_GameFriend_Item item = null;
		Assert.True(RunUntil(() => (item = Row<Friend_GameFriend_Item>(screen, "Alice")) != null));
		return item;
	}

	/// <summary>
	/// Bob visits his friend Alice from her row: OtherUserUI shows her name, level and heroes, one
	/// at level 3 wearing a sword upgraded twice; back returns to the friend screen.
	/// </summary>
	[Fact]
	public void AFriendsVisitShowsTheirHeroesAndWhatTheyWear()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			FriendUI friends;
			Friend_GameFriend_Item item = AlicesRow(server, out a, out b, out friends);
			a.Cards[0].Level = 3;
			ServerEquip sword = a.AddEquip(ServerTables.FirstIndex("EquipTable"));
			sword.CardUid = a.Cards[0].Uid;
			sword.Level = 2;
			item.Click_Visit();
			Assert.True(RunUntil(() => GameHost.IsOpen(UI_ID.OtherUserUI)));
			OtherUserUI visit = GameHost.GetUI<OtherUserUI>(UI_ID.OtherUserUI);
			Assert.NotNull(Row<UILabel>(visit, "Alice"));
			Assert.NotNull(Row<UILabel>(visit, "Lv." + a.Level));
			foreach (ServerCard card in a.Cards)
				Assert.NotNull(Row<Card_Deck>(visit, CardTable.GetCardInfo(card.Index).GetName));
			Card_Deck hero = Row<Card_Deck>(visit, EquipTable.GetEquipInfo(sword.Index).GetEquipName + " +2");
			string[] texts = hero.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
			Assert.Contains(CardTable.GetCardInfo(a.Cards[0].Index).GetName, texts);
			Assert.Contains("3", texts);
			visit.Event_ESC();
			Assert.False(GameHost.IsOpen(UI_ID.OtherUserUI));
			Assert.True(GameHost.IsOpen(UI_ID.FriendUI));
		}
	}

	/// <summary> A friend deleted on the friend screen leaves both friend lists and its row the screen. </summary>
	[Fact]
	public void AFriendDeletedLeavesBothLists()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount a, b;
			FriendUI friends;
			Friend_GameFriend_Item item = AlicesRow(server, out a, out b, out friends);
			friends.GetGameFriend.Click_DeleteMode();
			item.Click_Delete();
			GameHost.GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
			Assert.True(RunUntil(() => !User.FriendList.ContainsKey(a.UserIndex)));
			Assert.Null(Row<Friend_GameFriend_Item>(friends, "Alice"));
			Assert.Empty(b.Friends);
			Assert.Empty(a.Friends);
		}
	}
}
