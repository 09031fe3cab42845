using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The campaign: a chapter from BattleReadyUI over the map and its battles to the result, the
/// player picking targets by hand; then the rules of a hit and a buff the battles rest on.
/// </summary>
[Collection("Engine")]
public class BattleTests
{
	/// <summary>
	/// A fresh world with the tables, a five-card deck and a campaign chapter started.
	/// </summary>
	static void StartCampaign()
	{
		GameHost.Reset();
		MonoSingleton<GameManager>.Instance.StartApplication();
		MonoSingleton<TableManager>.Instance.AllTableLoad();

		UserInfo user = MonoSingleton<UserInfo>.Instance;
		List<long> deck = new List<long>();
		int[] cards = { 1001, 1002, 1003, 1004, 1005 };
		for (int i = 0; i < cards.Length; i++)
		{
			UserCardInfo card = new UserCardInfo();
			card.CreateNewCard(1000 + i, cards[i]);
			user.AddCard(card);
			deck.Add(1000 + i);
		}
		user.AddDeck(1, deck);
		user.BaseDeck = 1;

		TempValue.CurrBattleType = BattleType.CAMPAIGN;
		MonoSingleton<AdventureManager>.Instance.Start_Adventure(CampaignTable.GetCampaignInfo(10101), new int[] { 1, 21, 0, 2, 21, 0 });
		TempValue.BattleIndex = 5001;
		GameHost.Frame();
	}

	static bool sPicked;

	/// <summary> Picks the first living enemy, once, whenever a player card waits for a target. </summary>
	internal static void PickTarget()
	{
		if (!SingletonList.IsExist<BattleManager>())
			return;
		BattleManager bm = MonoSingleton<BattleManager>.Instance;
		if (bm.BattleState != BattleManager.BattleStateType.SELECT_TARGET)
			sPicked = false;
		else if (!sPicked)
		{
			foreach (BattleCard card in bm.GetCardList.Values)
			{
				if (card.IsEnemy && card.HP > 0)
				{
					sPicked = true;
					bm.Select_Target(card);
					break;
				}
			}
		}
	}

	// the rules the battle rests on

	/// <summary> The battle loaded from the stage, before its first turn is played. </summary>
	static BattleManager LoadBattle()
	{
		StartCampaign();
		Engine.LoadScene("BattleScene");
		Assert.True(GameHost.RunUntil(() => SingletonList.IsExist<BattleManager>() && First(MonoSingleton<BattleManager>.Instance, false) != null
			&& First(MonoSingleton<BattleManager>.Instance, true) != null, 30f));
		return MonoSingleton<BattleManager>.Instance;
	}

	internal static BattleCard First(BattleManager bm, bool enemy)
	{
		foreach (BattleCard card in bm.GetCardList.Values)
			if (card.IsEnemy == enemy && card.HP > 0 && card.HudItem != null)
				return card;
		return null;
	}

	/// <summary>
	/// The hit's damage: the skill's share of attack, spread by 0.85..1.15, cut by defence as
	/// C / (C + def) and scaled by the army matchup; a critical hit multiplies it by the critical
	/// damage in percent.
	/// </summary>
	[Fact]
	public void AHitDealsAttackCutByDefenceAndACriticalHitMultipliesIt()
	{
		BattleManager bm = LoadBattle();
		BattleCard attacker = First(bm, false);
		BattleCard target = First(bm, true);
		SkillInfo skill = SkillTable.GetSkillInfo(attacker.GetUserCardInfo.GetCardInfo.base_skill_index);
		target.GetUserCardInfo.TotalStatus.hp = 1000000;
		target.HP = 1000000;
		double damage = skill.GetSkillDamage(attacker, target, 1)
			* DamageOperationTable.DEFENCE_CONST / (DamageOperationTable.DEFENCE_CONST + target.GetTotalStatValue(SubSkillType.eDef))
			* DamageOperationTable.GetCompatibility_Damage(attacker, target);
		Assert.True(damage > 0);

		attacker.GetUserCardInfo.TotalStatus.cri_rate = 0;
		Assert.False(bm.Attack(attacker, target, skill, 1));
		int hit = 1000000 - target.HP;
		Assert.InRange(hit, (int)(damage * 0.85) - 1, (int)(damage * 1.15) + 1);

		attacker.GetUserCardInfo.TotalStatus.cri_rate = 100;
		attacker.GetUserCardInfo.TotalStatus.cri_damage = 200;
		target.HP = 1000000;
		Assert.True(bm.Attack(attacker, target, skill, 1));
		hit = 1000000 - target.HP;
		Assert.InRange(hit, (int)(damage * 2 * 0.85) - 1, (int)(damage * 2 * 1.15) + 1);
	}

	/// <summary> A buff raises its stat for its turns and is gone at the end of its last turn. </summary>
	[Fact]
	public void ABuffLastsItsTurns()
	{
		BattleManager bm = LoadBattle();
		BattleCard card = First(bm, false);
		int atk = card.GetTotalStatValue(SubSkillType.eAtk);
		int raised = card.GetSubSkillData(SubSkillType.eAtk, false).value + 50;     // with the leader's and the campaign's
		SkillSubInfo attackUp = new SkillSubInfo();
		attackUp.sub_type = (int)SubSkillType.eAtk;
		attackUp.buff_type = SkillSubInfo.BuffType.BUFF;

		card.SubSkillProcess(card.Key, attackUp, 2, 50);
		Assert.Equal((int)(card.GetUserCardInfo.TotalStatus.atk * (1 + raised * 0.01)), card.GetTotalStatValue(SubSkillType.eAtk));
		card.StartTurnProcess();
		card.Check_RemainTurn();
		Assert.True(card.HasBuff(true, SubSkillType.eAtk));
		card.StartTurnProcess();
		card.Check_RemainTurn();
		Assert.False(card.HasBuff(true, SubSkillType.eAtk));
		Assert.Equal(atk, card.GetTotalStatValue(SubSkillType.eAtk));

		// an empire conquest helper's friendly buff counts once, over all the entries
		int entries = card.GetSubSkillData(SubSkillType.eAtk, false).value;
		card.SetFriendlyBuff = 10;
		Assert.Equal((int)(card.GetUserCardInfo.TotalStatus.atk * (1 + (entries + 10) * 0.01)), card.GetTotalStatValue(SubSkillType.eAtk));
	}

	/// <summary>
	/// A debuff's sub-skill lands by the chance 85 + effect hit - effect resist: a target that
	/// resists it fully never takes it; one that doesn't takes it.
	/// </summary>
	[Fact]
	public void ADebuffTheTargetResistsIsNotApplied()
	{
		BattleManager bm = LoadBattle();
		BattleCard attacker = First(bm, false);
		BattleCard target = First(bm, true);
		SkillInfo skill = new SkillInfo();
		skill.subEffectInfo[0] = new SkillInfo.SubEffectInfo { link_index = 211, value = -30, rate = 100, duration = 2 };     // defence down

		attacker.GetUserCardInfo.TotalStatus.effect_hit = 0;
		target.GetUserCardInfo.TotalStatus.effect_res = 100;
		for (int i = 0; i < 20; i++)
			Assert.False(bm.CheckSubSkill(0, skill, 1, attacker, target));
		Assert.False(target.HasBuff(false, SubSkillType.eDef));

		attacker.GetUserCardInfo.TotalStatus.effect_hit = 100;
		target.GetUserCardInfo.TotalStatus.effect_res = 0;
		bool hit = false;
		for (int i = 0; i < 20 && !hit; i++)
			hit = bm.CheckSubSkill(0, skill, 1, attacker, target);
		Assert.True(hit);
		Assert.True(target.HasBuff(false, SubSkillType.eDef));
	}

	/// <summary>
	/// The turn order: each tick adds a card's speed to its gauge and the faster card fills it
	/// first; two gauges full in the same tick go by speed.
	/// </summary>
	[Fact]
	public void TheFasterCardActsFirst()
	{
		BattleManager bm = LoadBattle();
		BattleCard fast = First(bm, true);
		BattleCard slow = First(bm, false);
		foreach (BattleCard card in bm.GetCardList.Values)
		{
			card.AG = 0;
			card.GetUserCardInfo.TotalStatus.atk_speed = 10;
		}
		fast.GetUserCardInfo.TotalStatus.atk_speed = 400;
		slow.GetUserCardInfo.TotalStatus.atk_speed = 200;
		bm.Update_TurnOrder(false);
		Assert.Equal(fast.Key, bm.GetTurnOrder[0]);
		Assert.Contains(slow.Key, bm.GetTurnOrder);
		Assert.True(bm.GetTurnOrder.IndexOf(slow.Key) > 0);

		// both gauges full in the same tick: the faster goes first
		foreach (BattleCard card in bm.GetCardList.Values)
			card.AG = 0;
		fast.AG = DamageOperationTable.AG_CHARGE_POINT - fast.GetTotalStatValue(SubSkillType.eAttackSpeed);
		slow.AG = DamageOperationTable.AG_CHARGE_POINT - slow.GetTotalStatValue(SubSkillType.eAttackSpeed);
		bm.Update_TurnOrder(false);
		Assert.Equal(fast.Key, bm.GetTurnOrder[0]);
		Assert.Equal(slow.Key, bm.GetTurnOrder[1]);
	}

	internal static bool IsOpen(UI_ID id)
	{
		UIBase ui = MonoSingleton<UIManager>.Instance.GetUI(id, false);
		return ui != null && ui.IsOpen;
	}

	internal static T Find<T>(Component panel, string name) where T : Component
	{
		foreach (T c in panel.GetComponentsInChildren<T>(true))
			if (c.name == name)
				return c;
		return null;
	}

	internal static T GetUI<T>(UI_ID id) where T : UIBase
	{
		return MonoSingleton<UIManager>.Instance.GetUI(id, false) as T;
	}

	/// <summary>
	/// The first chapter started on BattleReadyUI and played until AdventureResultUI opens: the
	/// map's start pressed once, then it walks by itself (its auto toggle on); the boss's talk is
	/// skipped, a level-up closed; eachFrame runs in every frame; until, when given, ends the run instead.
	/// </summary>
	internal static bool RunChapter(System.Action eachFrame, System.Func<bool> until = null)
	{
		TempValue.CurrBattleType = BattleType.CAMPAIGN;
		BattleReadyUI ready = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleReadyUI) as BattleReadyUI;
		ready.Set_Campaign(CampaignTable.GetCampaignInfo(10101));
		ready.Click_BattleStart();
		return Play(eachFrame, until);
	}

	/// <summary> The run goes on, as RunChapter plays it, until AdventureResultUI opens (or until). </summary>
	internal static bool Play(System.Action eachFrame, System.Func<bool> until = null)
	{
		OptionConfig.IsADAuto = true;
		bool started = false;
		return ServerFixture.RunUntil(() =>
		{
			AdventureUI map = GetUI<AdventureUI>(UI_ID.AdventureUI);
			if (!started && map != null && map.IsOpen && Find<UILabel>(map, "lbProgress").text == MessageManager.GetMessage(MessageID.eBattleReady_Start))
			{
				started = true;
				map.GetInfo.Click_Process();
			}
			if (IsOpen(UI_ID.ConversationUI))
				GetUI<ConversationUI>(UI_ID.ConversationUI).Skip_Scenario();
			if (IsOpen(UI_ID.UserLevelUpUI))
				GetUI<UserLevelUpUI>(UI_ID.UserLevelUpUI).Event_ESC();
			if (eachFrame != null)
				eachFrame();
			PickTarget();
			return until != null ? until() : IsOpen(UI_ID.AdventureResultUI);
		}, 600f);
	}

	/// <summary>
	/// The first chapter started on BattleReadyUI walks the map's events and battles to
	/// AdventureResultUI, and the chapter is cleared.
	/// </summary>
	[Fact]
	public void TheFirstChapterRunsFromBattleReadyToTheAdventureResult()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			// the starting heroes at their top level, on the server and in the client
			ServerAccount account = System.Linq.Enumerable.First(server.Server.Handlers.Accounts);
			foreach (UserCardInfo card in MonoSingleton<UserInfo>.Instance.CardList.Values)
			{
				card.InitLevel(card.GetCardInfo.max_level);
				account.GetCard(card.UniqueIndex).Level = card.Level;
			}
			int gold = account.Gold, exp = account.Exp, heroes = account.Cards.Count;
			Assert.True(RunChapter(null));
			// the boss beaten: the chapter's reward asked for and the chapter cleared on the server
			Assert.NotEqual(0L, account.CampaignClearBits[0]);
			Assert.Equal(0L, account.ProgressUID);
			// the gold and exp of the route's events and won battles, shown on the result and held
			// by the account; the boss's card the last of the heroes
			AdventureManager adventure = MonoSingleton<AdventureManager>.Instance;
			Assert.True(adventure.TotalGold > 0 && adventure.TotalExp > 0);
			Assert.Equal(gold + adventure.TotalGold, account.Gold);
			Assert.Equal(exp + adventure.TotalExp, account.Exp);
			Assert.Equal(Utility.InsertComma(adventure.TotalGold), Find<UILabel>(GetUI<AdventureResultUI>(UI_ID.AdventureResultUI), "lbTotalGold").text);
			Assert.Equal(account.Gold, MonoSingleton<UserInfo>.Instance.Gold);
			Assert.True(MonoSingleton<UserInfo>.Instance.IsCampaignClear(1, 1, 1));
			ServerCard boss = account.Cards[account.Cards.Count - 1];
			Assert.True(account.Cards.Count > heroes);
			Assert.Contains(adventure.GetEventList, e => e.isBoss && e.eventValue == boss.Index);
			Assert.NotNull(MonoSingleton<UserInfo>.Instance.GetCard(boss.Uid));
		}
	}

	/// <summary>
	/// A hero's first skill picked by hand on its turn (the skill bar's icon, then a target) is
	/// cast: its cooldown starts.
	/// </summary>
	[Fact]
	public void ASkillPickedByHandIsCast()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			BattleCard hero = null;
			Assert.True(RunChapter(() =>
			{
				if (hero != null || !SingletonList.IsExist<BattleManager>() || !IsOpen(UI_ID.BattleUI))
					return;
				BattleManager bm = MonoSingleton<BattleManager>.Instance;
				if (bm.BattleState != BattleManager.BattleStateType.SELECT_TARGET || bm.GetCurrTurn.IsEnemy || bm.GetCurrTurn.SkillCoolDown[0] != 0)
					return;
				hero = bm.GetCurrTurn;
				// icon 0 is the plain attack, icon 1 the first skill
				GetUI<BattleUI>(UI_ID.BattleUI).GetComponentsInChildren<Battle_SkillIcon>(true)[1].Click_Icon();
			}, () => (hero != null && hero.SkillCoolDown[0] > 0) || IsOpen(UI_ID.AdventureResultUI)));
			Assert.True(hero.SkillCoolDown[0] > 0);
		}
	}

	/// <summary>
	/// A battle whose heroes all fall (struck down to 1 HP at its start) is lost: the run ends on
	/// AdventureResultUI and the chapter is not cleared.
	/// </summary>
	[Fact]
	public void ABattleWhoseHeroesAllFallEndsTheRunUncleared()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			ServerAccount account = System.Linq.Enumerable.First(server.Server.Handlers.Accounts);
			bool struck = false;
			Assert.True(RunChapter(() =>
			{
				if (struck || !SingletonList.IsExist<BattleManager>() || First(MonoSingleton<BattleManager>.Instance, true) == null)
					return;
				foreach (BattleCard ally in MonoSingleton<BattleManager>.Instance.GetCardList.Values)
					if (!ally.IsEnemy)
						ally.HP = 1;
				struck = true;
			}));
			Assert.Equal(0, MonoSingleton<BattleManager>.Instance.GetAllyCount);
			Assert.Empty(System.Linq.Enumerable.Where(account.CampaignClearBits, b => b != 0));
		}
	}

	/// <summary>
	/// A boss battle whose last hero and the boss fall on the same hit (the first of each side in
	/// the turn order left at 1 HP, the others starting fallen, all reflecting the damage they
	/// take) is won: the run ends on AdventureResultUI's win and the chapter is cleared.
	/// </summary>
	[Fact]
	public void ABattleWhoseLastHeroAndEnemyFallTogetherIsWon()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			// the starting heroes at their top level, to come through the route's battles
			ServerAccount account = System.Linq.Enumerable.First(server.Server.Handlers.Accounts);
			foreach (UserCardInfo card in MonoSingleton<UserInfo>.Instance.CardList.Values)
			{
				card.InitLevel(card.GetCardInfo.max_level);
				account.GetCard(card.UniqueIndex).Level = card.Level;
			}
			SkillSubInfo reflect = new SkillSubInfo { sub_type = (int)SubSkillType.eReflect, buff_type = SkillSubInfo.BuffType.BUFF };
			bool struck = false;
			Assert.True(RunChapter(() =>
			{
				if (struck || !MonoSingleton<AdventureManager>.Instance.IsBossBattle || !SingletonList.IsExist<BattleManager>()
					|| First(MonoSingleton<BattleManager>.Instance, true) == null)
					return;
				BattleManager bm = MonoSingleton<BattleManager>.Instance;
				// the first of each side in the turn order kept: a card fallen at the start can still hold the first turn
				BattleCard hero = null, boss = null;
				foreach (int key in bm.GetTurnOrder)
					if (bm.GetCardList[key].IsEnemy) boss = boss ?? bm.GetCardList[key];
					else hero = hero ?? bm.GetCardList[key];
				foreach (BattleCard card in bm.GetCardList.Values)
				{
					card.HP = card == hero || card == boss ? 1 : 0;
					card.AddSkillBuffData(true, SubSkillType.eReflect, new SubSkillData { skillInfo = new SkillInfo(), subInfo = reflect, value = 100, rate = 100, remainTurn = 9 });
				}
				struck = true;
			}));
			Assert.Equal(0, MonoSingleton<BattleManager>.Instance.GetAllyCount);
			Assert.Equal(0, MonoSingleton<BattleManager>.Instance.GetEnemyCount);
			Assert.True(Find<Transform>(GetUI<AdventureResultUI>(UI_ID.AdventureResultUI), "goWin").gameObject.activeSelf);
			Assert.NotEqual(0L, account.CampaignClearBits[0]);
		}
	}

	/// <summary>
	/// Giving up in the first battle (BattleStopUI's exit, confirmed) asks the server to end the
	/// run and returns to the main scene on the campaign's list; the chapter is not cleared.
	/// </summary>
	[Fact]
	public void GivingUpInABattleEndsTheRunUncleared()
	{
		using (ServerFixture server = new ServerFixture())
		{
			server.SignIn();
			ServerAccount account = System.Linq.Enumerable.First(server.Server.Handlers.Accounts);
			bool stopped = false;
			Assert.True(RunChapter(() =>
			{
				if (stopped || !IsOpen(UI_ID.BattleUI) || !SingletonList.IsExist<BattleManager>() || First(MonoSingleton<BattleManager>.Instance, true) == null)
					return;
				Assert.NotEqual(0L, account.ProgressUID);
				GetUI<BattleUI>(UI_ID.BattleUI).Click_Stop();
				GetUI<BattleStopUI>(UI_ID.BattleStopUI).Click_Exit();
				GetUI<DialogUI>(UI_ID.DialogUI).Click_OK();
				stopped = true;
			}, () => stopped && MonoSingleton<SceneManager>.Instance.GetCurrScene == SceneManager.SceneType.MainScene && IsOpen(UI_ID.CampaignUI)));
			Assert.True(MonoSingleton<AdventureManager>.Instance.IsGiveUp);
			Assert.False(IsOpen(UI_ID.AdventureResultUI));
			Assert.Equal(0L, account.ProgressUID);
			Assert.Empty(System.Linq.Enumerable.Where(account.CampaignClearBits, b => b != 0));
		}
	}
}
