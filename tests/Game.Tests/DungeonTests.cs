using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeons as an account at their level meets them: entered from DungeonSelectUI for their
/// keys, a battle run to its result, the drop kept; refused for too few keys.
/// </summary>
[Collection("Engine")]
public class DungeonTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	/// <summary> GameInfoTable's equip_dungeon_limit, wanted before the client has read its tables. </summary>
	const int EquipDungeonLevel = 5;

	/// <summary>
	/// Signed in at a level (as the server's --level gives it), the heroes at their top level on
	/// the server and in the client.
	/// </summary>
	internal static ServerAccount SignIn(ServerFixture server, int level)
	{
		server.SignIn();
		ServerAccount account = server.Account;
		while (account.Level < level)
			account.AddExp(100);
		User.Level = account.Level;
		foreach (UserCardInfo card in User.CardList.Values)
		{
			card.InitLevel(card.GetCardInfo.max_level);
			account.GetCard(card.UniqueIndex).Level = card.Level;
		}
		return account;
	}

	/// <summary>
	/// MainUI's dungeon button, then pick's choice on DungeonSelectUI up to DungeonUI, the
	/// dungeon's first difficulty on BattleReadyUI started and its battle played to its result;
	/// the dungeon played.
	/// </summary>
	internal static DungeonInfo Run<T>(System.Action<DungeonSelectUI> pick) where T : Component
	{
		BattleTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Dungeon();
		Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.DungeonSelectUI), 10f));
		pick(BattleTests.GetUI<DungeonSelectUI>(UI_ID.DungeonSelectUI));
		Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.DungeonUI), 10f));
		T stage = BattleTests.GetUI<DungeonUI>(UI_ID.DungeonUI).GetComponentsInChildren<T>(true)[0];
		typeof(T).GetMethod("OnClick_BattleReady").Invoke(stage, null);
		DungeonInfo dungeon = TempValue.SelectDungeonInfo;
		BattleTests.GetUI<BattleReadyUI>(UI_ID.BattleReadyUI).Click_BattleStart();
		Assert.True(BattleTests.Play(null, () => BattleTests.IsOpen(UI_ID.BattleResultUI)));
		return dungeon;
	}

	/// <summary> The dungeon's item, kept by the account and shown in the client. </summary>
	static void AssertDrop(ServerAccount account, DungeonInfo dungeon)
	{
		Assert.True(account.Item(dungeon.reward_item_index) >= dungeon.reward_count_min);
		Assert.Equal(account.Item(dungeon.reward_item_index), User.GetItemCount(dungeon.reward_item_index));
	}

	/// <summary>
	/// The daily dungeon at level 3: the day's dungeon (all of them on the days the server says
	/// so); the battle won, its keys spent and its item kept. With too few keys left the server
	/// refuses the entry.
	/// </summary>
	[Fact]
	public void TheDailyDungeonRunsToItsResultAndKeepsItsDrop()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount account = SignIn(server, GameInfoTable.DAILY_DUNGEON_LIMIT);
			int keys = account.Key;
			DungeonInfo dungeon = Run<Dungeon_Daily>(select =>
			{
				select.OnClick_DailyDungeon();
				if (TempValue.TodayDailyType == DailyDungeonType.ALL)
					BattleTests.GetUI<DailyDungeonSelectUI>(UI_ID.DailyDungeonSelectUI).OnClick_Fire();
			});
			Assert.Equal(keys - dungeon.enter_value, account.Key);
			Assert.Equal(account.Key, User.Key);
			AssertDrop(account, dungeon);

			// too few keys for the hardest: refused, none spent
			DungeonInfo hardest = DungeonTableManager.GetDungeonInfoList(DungeonType.DAILY, dungeon.subType).Last();
			Assert.True(account.Key < hardest.enter_value);
			int error = -1;
			MonoSingleton<NetworkManager>.Instance.Send(new StartDungeonPacket(hardest.index, (int)DungeonType.DAILY, hardest.subType, 1),
				packet => error = new StartDungeonPacket(packet, DungeonType.DAILY, hardest.subType).ErrorCode);
			Assert.True(ServerFixture.RunUntil(() => error != -1, 10f));
			Assert.Equal(350, error);
			Assert.Equal(keys - dungeon.enter_value, account.Key);
		}
	}

	/// <summary> The stone dungeon: its red stones' village played to its result, its stones kept. </summary>
	[Fact]
	public void TheStoneDungeonRunsToItsResultAndKeepsItsDrop()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount account = SignIn(server, GameInfoTable.DAILY_DUNGEON_LIMIT);
			DungeonInfo dungeon = Run<Dungeon_Stone>(select =>
			{
				select.OnClick_StoneDungeon();
				Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.StoneDungeonSelectUI), 10f));
				BattleTests.GetUI<StoneDungeonSelectUI>(UI_ID.StoneDungeonSelectUI).OnClick_Red();
			});
			Assert.Equal(DungeonType.STONE, dungeon.type);
			AssertDrop(account, dungeon);
		}
	}

	/// <summary>
	/// The equipment dungeon, for an account started at the level it opens (as the server's --level
	/// starts it, its heroes grown by the battles that earned that level): its five drops shown, its
	/// first phase won, its boss's phase goes on in the boss battle's scene (BattleScene's and
	/// BossBattleScene's data name the bosses and maps, whose map scene hands its root over) and is
	/// won; the equipment dropped is kept by the account and shown in the client.
	/// </summary>
	[Fact]
	public void TheEquipmentDungeonsBossBattleRunsToItsResult()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.Server.Handlers.StartLevel = EquipDungeonLevel;
			server.SignIn();
			ServerAccount account = server.Account;
			int equips = account.Equips.Count;
			BattleTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Dungeon();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.DungeonSelectUI), 10f));
			BattleTests.GetUI<DungeonSelectUI>(UI_ID.DungeonSelectUI).OnClick_EquipDungeon();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.EquipDungeonSelectUI), 10f));
			BattleTests.GetUI<EquipDungeonSelectUI>(UI_ID.EquipDungeonSelectUI).OnClick_Ancient();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.DungeonUI), 10f));
			BattleTests.GetUI<DungeonUI>(UI_ID.DungeonUI).GetComponentsInChildren<Dungeon_Equip>(true)[0].OnClick_BattleReady();
			Assert.Equal(DungeonType.EQUIP, TempValue.SelectDungeonInfo.type);
			BattleTests.GetUI<BattleReadyUI>(UI_ID.BattleReadyUI).Click_BattleStart();
			Assert.True(BattleTests.Play(null, () => BattleTests.IsOpen(UI_ID.BattleResultUI)));
			Assert.NotNull(BossBattleScene.Instance);
			Assert.Equal(equips + 1, account.Equips.Count);
			Assert.True(User.EquipList.ContainsKey(account.Equips.Last().Uid));
		}
	}
}
