using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The towers as an account at their level meets them: the floors shown, a floor won against its
/// enemy team, its reward taken and the next floor open.
/// </summary>
[Collection("Engine")]
public class TowerTests
{
	static UserInfo User { get { return MonoSingleton<UserInfo>.Instance; } }

	/// <summary>
	/// The hero tower at level 12 from DungeonSelectUI: its first floor shows its enemy team; the
	/// ready screen's heroes picked and started; the battle won, the floor's rewards kept, and the
	/// tower shown again with the second floor to climb.
	/// </summary>
	[Fact]
	public void AHeroTowerFloorIsWonAndTheNextOpens()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount account = DungeonTests.SignIn(server, GameInfoTable.HERO_TOWER_LIMIT);
			int keys = account.Key, gold = account.Gold;
			BattleTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Dungeon();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.DungeonSelectUI), 10f));
			BattleTests.GetUI<DungeonSelectUI>(UI_ID.DungeonSelectUI).OnClick_HeroTower();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.HeroTowerUI), 10f));
			Assert.Equal(1, User.HTInfo.Floor);
			HeroTowerUI tower = BattleTests.GetUI<HeroTowerUI>(UI_ID.HeroTowerUI);
			HeroTower_Floor first = tower.GetComponentsInChildren<HeroTower_Floor>(true).First(f => f.name == "0_01");
			first.OnClick_SelectFloor();
			HeroTower_Info info = tower.GetComponentsInChildren<HeroTower_Info>(true)[0];
			Assert.True(ServerFixture.RunUntil(() => info.GetComponentsInChildren<UIButton>(true).Any(b => b.name == "btnBattleReady" && b.isEnabled), 10f));
			info.OnClick_Ready();

			HeroTowerReadyUI ready = BattleTests.GetUI<HeroTowerReadyUI>(UI_ID.HeroTowerReadyUI);
			foreach (HeroTower_Unit unit in ready.GetComponentsInChildren<HeroTower_Unit>(true))
				unit.OnClick_Unit();
			ready.Click_Start();
			int enemies = 0;
			Assert.True(BattleTests.Play(() => enemies = SingletonList.IsExist<BattleManager>() ? System.Math.Max(enemies, MonoSingleton<BattleManager>.Instance.GetEnemyCount) : enemies,
				() => BattleTests.IsOpen(UI_ID.BattleResultUI)));
			Assert.Equal(ServerTables.StartHeroes(3).Count, enemies);
			Assert.Equal(2, account.TowerFloor);
			Assert.Equal(keys - ServerTables.Value("HeroTowerTable", 1, 1), account.Key);
			Assert.Equal(gold + ServerTables.Value("HeroTowerTable", 1, 6), account.Gold);
			Assert.Equal(account.Gold, User.Gold);

			// out of the result: the tower again, its second floor to climb
			BattleTests.GetUI<BattleResultUI>(UI_ID.BattleResultUI).Event_ESC();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.HeroTowerUI), 30f));
			Assert.Equal(2, User.HTInfo.Floor);
		}
	}

	/// <summary>
	/// A hero tower floor lost (its heroes struck down to 1 HP, its enemies left half of a million
	/// HP) and given up from the result: the floor's next try shows its enemies on HeroTowerReadyUI
	/// with the HP the lost try left them, as the server keeps it.
	/// </summary>
	[Fact]
	public void AHeroTowerFloorLost_ShowsItsEnemiesHPLeftAtTheNextTry()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount account = DungeonTests.SignIn(server, GameInfoTable.HERO_TOWER_LIMIT);
			BattleTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Dungeon();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.DungeonSelectUI), 10f));
			BattleTests.GetUI<DungeonSelectUI>(UI_ID.DungeonSelectUI).OnClick_HeroTower();
			HeroTowerReadyUI ready = FirstFloorReady(() => true);
			foreach (HeroTower_Unit unit in ready.GetComponentsInChildren<HeroTower_Unit>(true))
				unit.OnClick_Unit();
			ready.Click_Start();
			bool struck = false;
			Assert.True(BattleTests.Play(() =>
			{
				if (!SingletonList.IsExist<BattleManager>() || BattleTests.First(MonoSingleton<BattleManager>.Instance, true) == null)
					return;
				foreach (BattleCard card in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
					if (!card.IsEnemy && card.HP > 1)
						card.HP = 1;
					else if (card.IsEnemy && !struck)
					{
						card.GetUserCardInfo.TotalStatus.hp = 1000000;
						card.HP = 500000;
					}
				struck = true;
			}, () => BattleTests.IsOpen(UI_ID.BattleResultUI)));
			Assert.Equal(0, MonoSingleton<BattleManager>.Instance.GetAllyCount);
			Assert.Equal(1, account.TowerFloor);
			BattleTests.GetUI<BattleResultUI>(UI_ID.BattleResultUI).Event_ESC();

			ready = FirstFloorReady(() => User.HTInfo.EnemyHPList.Count > 0);
			UISprite[] bars = ready.GetComponentsInChildren<HeroTower_Unit>(true).Where(u => u.transform.parent.name.StartsWith("goEnemyDeckRoot"))
				.Select(u => BattleTests.Find<UISprite>(u, "spHPBar")).Where(b => b.gameObject.activeSelf).ToArray();
			Assert.Equal(ServerTables.StartHeroes(3).Count, account.TowerEnemyHP.Count);
			Assert.Equal(account.TowerEnemyHP.Values.Select(hp => (float)hp).OrderBy(hp => hp), bars.Select(b => b.fillAmount).OrderBy(f => f));
			Assert.All(account.TowerEnemyHP.Values, hp => Assert.InRange(hp, 0.4, 0.5));
		}
	}

	/// <summary> HeroTowerUI, once open with its floor info (when arrived), on the first floor's ready screen. </summary>
	static HeroTowerReadyUI FirstFloorReady(System.Func<bool> arrived)
	{
		Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.HeroTowerUI) && arrived(), 30f));
		HeroTowerUI tower = BattleTests.GetUI<HeroTowerUI>(UI_ID.HeroTowerUI);
		tower.GetComponentsInChildren<HeroTower_Floor>(true).First(f => f.name == "0_01").OnClick_SelectFloor();
		HeroTower_Info info = tower.GetComponentsInChildren<HeroTower_Info>(true)[0];
		Assert.True(ServerFixture.RunUntil(() => info.GetComponentsInChildren<UIButton>(true).Any(b => b.name == "btnBattleReady" && b.isEnabled), 10f));
		info.OnClick_Ready();
		return BattleTests.GetUI<HeroTowerReadyUI>(UI_ID.HeroTowerReadyUI);
	}

	/// <summary>
	/// The abyss tower at level 8 from DungeonSelectUI: the season runs, so the screen shows its
	/// floors and asks nothing more; the first floor's heroes picked on AbyssTowerReadyUI, its
	/// battle won, its reward kept and the floor cleared, the next the current one.
	/// </summary>
	[Fact]
	public void AnAbyssTowerFloorIsWonAndTheNextOpens()
	{
		using (ServerFixture server = new ServerFixture())
		{
			ServerAccount account = DungeonTests.SignIn(server, GameInfoTable.ABYSS_TOWER_LIMIT);
			BattleTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Dungeon();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.DungeonSelectUI), 10f));
			BattleTests.GetUI<DungeonSelectUI>(UI_ID.DungeonSelectUI).OnClick_AbyssTower();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.AbyssTowerUI), 10f));
			GameHost.Run(2f);
			Assert.False(MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.ABYSSTOWER_NEXT, 0));

			AbyssTowerUI tower = BattleTests.GetUI<AbyssTowerUI>(UI_ID.AbyssTowerUI);
			AT_Floor first = tower.GetComponentsInChildren<AT_Floor>(true).First(f => f.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "lbFloorNum" && l.text == "1"));
			first.OnClick_Floor();
			AbyssTowerReadyUI ready = BattleTests.GetUI<AbyssTowerReadyUI>(UI_ID.AbyssTowerReadyUI);
			foreach (UserCardInfo hero in User.CardList.Values)
				ready.Click_SlotItem(hero);
			ready.Click_Start();
			Assert.True(BattleTests.Play(null, () => BattleTests.IsOpen(UI_ID.BattleResultUI)));
			AbyssTowerInfo floor = TempValue.SelectAbyssTowerInfo;
			Assert.Equal(floor.index, account.AbyssClears[(int)floor.diff - 1]);
			Assert.Equal(floor.index, User.ATInfo.GetClearIndex(floor.diff));
			Assert.Equal(account.Item(floor.reward_index), User.GetItemCount(floor.reward_index));

			// a hero in a result slot shows its details on a click, not on a press
			BattleResult_Item slot = BattleTests.GetUI<BattleResultUI>(UI_ID.BattleResultUI).GetComponentsInChildren<BattleResult_Item>(true)[0];
			slot.Set_Item(new BattleResultUI.BattleItemData { eventType = Adventure_EventType.eCard, itemIndex = 1001, itemCount = 1 });
			UIToolTipMessage tip = slot.GetComponentInChildren<UIToolTipMessage>();
			tip.target = slot.gameObject;     // the prefab's wiring
			tip.functionName = "ShowTip";
			tip.SendMessage("OnPress", true, SendMessageOptions.RequireReceiver);
			Assert.False(BattleTests.IsOpen(UI_ID.CardDetailUI));
			tip.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			Assert.True(BattleTests.IsOpen(UI_ID.CardDetailUI));
		}
	}

	/// <summary>
	/// While the server runs the free abyss tower event, AbyssTowerReadyUI's start of the first
	/// floor opens its battle and costs no keys.
	/// </summary>
	[Fact]
	public void AFreeAbyssTowerStartKeepsTheKeys()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.Server.Handlers.Events = new List<S_EventListInfo.EventType> { S_EventListInfo.EventType.FREE_AT };
			ServerAccount account = DungeonTests.SignIn(server, GameInfoTable.ABYSS_TOWER_LIMIT);
			int keys = account.Key;
			BattleTests.GetUI<MainUI>(UI_ID.MainUI).GetComponentsInChildren<Main_MainMenu>(true)[0].Click_Dungeon();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.DungeonSelectUI), 10f));
			BattleTests.GetUI<DungeonSelectUI>(UI_ID.DungeonSelectUI).OnClick_AbyssTower();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.AbyssTowerUI), 10f));

			AbyssTowerUI tower = BattleTests.GetUI<AbyssTowerUI>(UI_ID.AbyssTowerUI);
			tower.GetComponentsInChildren<AT_Floor>(true).First(f => f.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "lbFloorNum" && l.text == "1")).OnClick_Floor();
			AbyssTowerReadyUI ready = BattleTests.GetUI<AbyssTowerReadyUI>(UI_ID.AbyssTowerReadyUI);
			foreach (UserCardInfo hero in User.CardList.Values)
				ready.Click_SlotItem(hero);
			ready.Click_Start();
			Assert.True(ServerFixture.RunUntil(() => BattleTests.IsOpen(UI_ID.BattleUI), 30f));
			Assert.Equal(keys, account.Key);
			Assert.Equal(keys, User.Key);
		}
	}
}
