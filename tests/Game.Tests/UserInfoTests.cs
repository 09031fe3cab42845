/*
 * Hand-written JSON replies are fed to the game's packet parsers, which fill the UserInfo
 * singleton. The tests then check what the screens read from it. Each test calls LoadAccount
 * first, so it starts from a reset host with the tables loaded and the same three cards and items.
 * The equipment, sort-filter and item-count calls then change that shared singleton in place, and
 * the asserts read it back.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's data as the game's reply parsers leave it, and the rules the screens rest on:
/// a card's stats with equipment worn, the hero list sorted and filtered, an item count against a
/// cost.
/// </summary>
public class UserInfoTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	// A reply as NetworkManager hands it to the parsers: the decrypted JSON body.
	static Packet Reply(PacketType type, string json)
	{
		// Single quotes become double quotes so the JSON can be written inline without escaping,
		// so no value in these replies may itself contain an apostrophe.
		return new Packet(Encoding.UTF8.GetBytes(json.Replace('\'', '"')), type);
	}

	static void LoadAccount()
	{
		GameHost.Reset();
		// The tables are loaded before the replies are parsed, because the card checks read
		// CardTable entries such as stat, skill_data and grade.
		MonoSingleton<TableManager>.Instance.AllTableLoad();

		// The item entry with quantity 0 is the one the first test expects to be absent from
		// ItemList.
		new UserMainPacket(Reply(PacketType.Res_Main,
			"{'error':0,'status':0,'nick':'Tester','level':3,'exp':250,'last_deck_num':1,'rcu':11,'csb':1," +
			"'cas':10,'equip_slot':30,'lard':0,'cp':20,'bp':5,'kp':3,'gold':1200,'cash':50,'ally_point':7," +
			"'mileage':4,'honor':9,'eta_cp':100,'eta_bp':100,'eta_kp':100,'vl':0,'vp':0," +
			"'items':[{'ii':5001,'iq':2},{'ii':6001,'iq':0}],'tutorials':[1,2],'ti':[],'ct':[1]}"));

		// Three cards with unique indexes 11, 12 and 13 at levels 15, 30 and 1. Only card 11 is
		// locked, and its sl_1 of 2 is the SkillLevel[0] the test expects.
		new GetCardListPacket(Reply(PacketType.Res_Get_User_Cards,
			"{'error':0,'eof':true,'cards':[" +
			"{'ci':1001,'cu':11,'cl':15,'ce':40,'bll':0,'sl_1':2,'sl_2':1,'sl_3':1,'l':true}," +
			"{'ci':1002,'cu':12,'cl':30,'ce':0,'bll':0,'sl_1':1,'sl_2':1,'sl_3':1,'l':false}," +
			"{'ci':1003,'cu':13,'cl':1,'ce':0,'bll':0,'sl_1':1,'sl_2':1,'sl_3':1,'l':false}]}"),
			GetCardListPacket.GetType.MY);
	}

	// Status at a level: the table's level-1 stats (stat[0]) to max-level stats (stat[1]).
	static int LevelAtk(int cardIndex, int level)
	{
		CardInfo info = CardTable.GetCardInfo(cardIndex);
		// Mathf.Lerp clamps t to 0..1, and the int cast truncates. For example, atk 100 at stat[0]
		// and 200 at stat[1] with max_level 30 gives 150 at level 15, and gives 200 at any level
		// past 30.
		return (int)Mathf.Lerp(info.stat[0].atk, info.stat[1].atk, (float)level / info.max_level);
	}

	[Fact]
	public void MainAndCardListReplies_FillTheAccount()
	{
		LoadAccount();

		Assert.Equal("Tester", User.NickName);
		Assert.Equal(3, User.Level);
		Assert.Equal(1200, User.Gold);
		Assert.Equal(50, User.Cash);
		Assert.Equal(20, User.Energy);
		Assert.Equal(1200, User.GetItemCount((int)ItemIndexType.GOLD));
		Assert.Equal(2, User.GetItemCount((int)ItemIndexType.NORMAL_SCROLL));
		Assert.False(User.ItemList.ContainsKey(6001));

		Assert.Equal(3, User.CardList.Count);
		UserCardInfo card = User.GetCard(11);
		Assert.Equal(1001, card.CardIndex);
		Assert.Equal(15, card.Level);
		Assert.Equal(40, card.AccumExp);
		Assert.True(card.IsLock);
		Assert.Equal(2, card.SkillLevel[0]);
		Assert.Equal(CardTable.GetCardInfo(1001).skill_data[0].skill_index, card.SkillIndex[0]);
		Assert.Equal(LevelAtk(1001, 15), card.TotalStatus.atk);
		Assert.Same(card, User.GetRepresentativeCard());
	}

	[Fact]
	public void WornEquipment_AddsItsOptionsToTheCardsTotalStatus()
	{
		LoadAccount();
		UserCardInfo card = User.GetCard(11);
		int baseAtk = card.Status.atk;
		int baseCri = card.Status.cri_rate;

		// One piece worn by card 11 (+10% attack), one in the bag (+5 critical rate).
		new GetEquipListPacket(Reply(PacketType.Res_Get_User_Equipments,
			"{'error':0,'eof':true,'equipments':[" +
			"{'euid':501,'ei':2001,'ul':0,'cuid':11,'mot':1,'mov':10}," +
			"{'euid':502,'ei':2002,'ul':0,'cuid':0,'mot':5,'mov':5}]}"), true);

		// Option 1 with value 10 works as a percent of attack with integer division. A base of 155
		// gives 155 + 15 = 170.
		Assert.Equal(baseAtk + baseAtk * 10 / 100, card.TotalStatus.atk);
		Assert.Equal(baseAtk * 10 / 100, card.EquipStatus.atk);
		Assert.True(User.EquipList.ContainsKey(502));

		// Wearing piece 502 takes it out of the bag and adds its +5 critical rate, so card 11 now
		// wears two pieces.
		User.WearEquip(11, 502);
		Assert.Equal(baseCri + 5, card.TotalStatus.cri_rate);
		Assert.False(User.EquipList.ContainsKey(502));
		Assert.Equal(2, card.WearEquipList.Count);

		// Releasing piece 501 takes its bonus away and returns it to the bag with equipCard 0,
		// meaning no card wears it.
		User.ReleaseEquip(false, 501);
		Assert.Equal(baseAtk, card.TotalStatus.atk);
		Assert.True(User.EquipList.ContainsKey(501));
		Assert.Equal(0, User.EquipList[501].equipCard);
	}

	[Fact]
	public void HeroList_IsSortedByTheChosenKeyAndFiltered_AndTheChoiceIsKept()
	{
		LoadAccount();
		List<UserCardInfo> heroes = new List<UserCardInfo>(User.CardList.Values);
		List<UserCardInfo> shown = new List<UserCardInfo>();

		SortFilter.HeroSortFilterData data = SortFilter.GetHeroSortFilterData(HeroSortFilterType.HERO_SORT_GROWUP);
		data.SetDefaultSort();
		data.SetDefaultFilter();
		data.SelectType = HeroSortType.LEVEL;
		data.SetAscending(HeroSortType.LEVEL, true);
		data.SortFilterHeroList(heroes, ref shown);
		// Ascending by level gives card 13 (level 1), then 11 (level 15), then 12 (level 30).
		Assert.Equal(new long[] { 13, 11, 12 }, shown.ConvertAll(x => x.UniqueIndex));
		Assert.False(data.IsFilterOn);

		data.SetAscending(HeroSortType.LEVEL, false);
		int grade = User.GetCard(12).GetCardInfo.grade;
		// The grade filter's index here is grade - 1. Unchecking it must drop every card of card
		// 12's grade, while the remaining cards stay in descending level order.
		data.SetFilter(HeroFilterType.GRADE, grade - 1, false);
		data.SortFilterHeroList(heroes, ref shown);
		Assert.True(data.IsFilterOn);
		Assert.DoesNotContain(shown, x => x.GetCardInfo.grade == grade);
		for (int i = 1; i < shown.Count; ++i)
			Assert.True(shown[i - 1].Level >= shown[i].Level);

		data.SaveHeroSortFilterData();
		// A new data object of the same type must read back the sort key, direction and filter
		// that were just saved.
		SortFilter.HeroSortFilterData saved = new SortFilter.HeroSortFilterData(HeroSortFilterType.HERO_SORT_GROWUP);
		Assert.Equal(HeroSortType.LEVEL, saved.SelectType);
		Assert.False(saved.IsAscending(HeroSortType.LEVEL));
		Assert.False(saved.IsFilterChecked(HeroFilterType.GRADE, grade - 1));
	}

	[Fact]
	public void ItemCount_IsCheckedAgainstACost_AndSpendingLowersIt()
	{
		LoadAccount();

		// The check passes at exactly the held amount of 1200 and fails at one more.
		Assert.True(User.CheckItemCount((int)ItemIndexType.GOLD, 1200));
		Assert.False(User.CheckItemCount((int)ItemIndexType.GOLD, 1201));
		Assert.True(User.CheckItemCount((int)ItemIndexType.NORMAL_SCROLL, 2));
		Assert.False(User.CheckItemCount((int)ItemIndexType.LUXURY_SCROLL, 1));

		// With false the amount is added, so 2 + (-2) = 0, and the emptied entry is removed rather
		// than kept at zero.
		User.SetItemCount(false, (int)ItemIndexType.NORMAL_SCROLL, -2);
		Assert.False(User.CheckItemCount((int)ItemIndexType.NORMAL_SCROLL, 1));
		Assert.False(User.ItemList.ContainsKey((int)ItemIndexType.NORMAL_SCROLL));

		// With true the amount replaces the count: energy goes from 20 to 3, not to 23.
		User.SetItemCount(true, (int)ItemIndexType.ENERGY, 3);
		Assert.Equal(3, User.Energy);
		Assert.True(User.IsStamina((int)ItemIndexType.ENERGY));
		Assert.False(User.IsStamina((int)ItemIndexType.GOLD));
	}
}
