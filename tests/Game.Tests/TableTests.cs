/*
 * Checks the game's data tables as loaded by TableManager.AllTableLoad. Each test gets a new
 * instance whose constructor resets the engine and loads every table, so lookups start fresh.
 * LoadTables redirects Console.Error for the load, so a test can require that loading writes
 * nothing there. The tests then follow links from one table to another, such as card to skill to
 * sub-skill, campaign chapter to boss, and dungeon to battle group to card. Each link must
 * resolve.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The data tables under src/Resources/Table, read as the game reads them at start.
[Collection("Engine")]
public class TableTests
{
	public TableTests()
	{
		// The log from this load is dropped; only AllTablesLoadWithoutWarning reads a log, from
		// its own second load.
		Engine.Reset();
		string error;
		LoadTables(out error);
	}

	static void LoadTables(out string log)
	{
		// Console.Error is restored in finally even if AllTableLoad throws. The log is read only
		// after a normal return.
		TextWriter saved = Console.Error;
		StringWriter writer = new StringWriter();
		Console.SetError(writer);
		try
		{
			MonoSingleton<TableManager>.Instance.AllTableLoad();
		}
		finally
		{
			Console.SetError(saved);
		}
		log = writer.ToString();
	}

	[Fact]
	public void AllTablesLoadWithoutWarning()
	{
		string log;
		// This is a second load on top of the constructor's, so reloading must not write any
		// warning either.
		LoadTables(out log);

		Assert.Equal(string.Empty, log);
	}

	[Fact]
	public void HeroLookupChainHolds()
	{
		// For each of these five heroes the test follows the card's base skill, its first skill's
		// first sub-effect, its original set, and that set's five-piece effect.
		foreach (int cardIndex in new[] { 1001, 1002, 1003, 1004, 1005 })
		{
			CardInfo card = CardTable.GetCardInfo(cardIndex);
			Assert.NotNull(card);
			Assert.NotNull(SkillTable.GetSkillInfo(card.base_skill_index));

			SkillInfo skill = SkillTable.GetSkillInfo(card.skill_data[0].skill_index);
			Assert.NotNull(skill);
			SkillSubInfo sub = SkillSubTable.GetSkillSubInfo(skill.subEffectInfo[0].link_index);
			Assert.NotNull(sub);
			// Looking a sub-skill up by its type and buff type must give the same object as
			// looking it up by index, so that pair names one entry.
			Assert.Same(sub, SkillSubTable.GetSkillSubInfo((SubSkillType)sub.sub_type, sub.buff_type));

			CardOriginalInfo original = CardOriginalTable.GetCardOriginalInfo(card.original_index);
			Assert.NotNull(original);
			Assert.Contains(cardIndex, CardTable.GetOriginalSet(original.index).Keys);
			CardOriginalEffectInfo setEffect = CardOriginalEffectTable.GetOriginalEffect(original.index, 5);
			Assert.NotNull(setEffect);
			Assert.NotNull(SkillSubTable.GetSkillSubInfo(setEffect.effect_type));
		}
	}

	[Fact]
	public void SetEffectNeedsItsCondition()
	{
		// Original 1 has no effect at count 1. The count-2 lookup returns the effect with
		// condition 2, and the count-5 lookup returns the one with condition 3, so a lookup
		// answers with an effect whose condition the count meets.
		Assert.Null(CardOriginalEffectTable.GetOriginalEffect(1, 1));
		Assert.Equal(2, CardOriginalEffectTable.GetOriginalEffect(1, 2).condition);
		Assert.Equal(3, CardOriginalEffectTable.GetOriginalEffect(1, 5).condition);
	}

	[Fact]
	public void SkillUpgradeStepsApplyFromTheirLevel()
	{
		// Skill 3011 raises damage at level 2, its effect at level 3 and shortens its cooldown at 4.
		SkillInfo skill = SkillTable.GetSkillInfo(3011);
		// Level 3 keeps the base cooldown, and level 4 gives one less.
		Assert.Equal(skill.cooldown, skill.GetCoolDown(3));
		Assert.Equal(skill.cooldown - 1, skill.GetCoolDown(4));
		Assert.Equal(skill.subEffectInfo[0].value, skill.GetSubValue(0, 2));
		Assert.Equal(skill.subEffectInfo[0].value + 5, skill.GetSubValue(0, 3));
		Assert.Equal(skill.subEffectInfo[0].rate, skill.GetSubRate(0, 8));
	}

	[Fact]
	public void CampaignEpisodesAndChaptersByDifficulty()
	{
		foreach (DifficultyType diff in Enum.GetValues(typeof(DifficultyType)))
		{
			// Every difficulty has exactly one episode, numbered 1. Episode 2 gives null.
			Assert.Single(CampaignTable.GetEpisodeList(diff));
			CampaignInfo episode = CampaignTable.GetEpisodeInfo(diff, 1);
			Assert.Equal((int)diff, episode.difficulty);
			Assert.Null(CampaignTable.GetEpisodeInfo(diff, 2));

			var chapters = CampaignTable.GetChapterList(diff, 1);
			Assert.Equal(5, CampaignTable.GetChapterCount(diff, 1));
			// The chapters come back ordered 1 to 5. Each is the same object the index lookup
			// gives, and each links to a boss battle whose boss exists.
			for (int i = 0; i < chapters.Count; ++i)
			{
				Assert.Equal(i + 1, chapters[i].chapter_num);
				Assert.Equal((int)diff, chapters[i].difficulty);
				Assert.Same(chapters[i], CampaignTable.GetCampaignInfo(chapters[i].index));

				CampaignBattleInfo boss = CampaignBattleTable.GetCampaignBattleInfo(chapters[i].link_boss_battle);
				Assert.NotNull(CampaignBossTable.GetCampaignBossInfo(boss.link_boss_index));
			}
		}
		// An episode that does not exist has zero chapters rather than failing.
		Assert.Equal(0, CampaignTable.GetChapterCount(DifficultyType.eEasy, 2));
	}

	[Fact]
	public void LevelFoundFromAccumulatedExp()
	{
		CardInfo card = CardTable.GetCardInfo(1001);
		int resultLevel;

		// At grade 3 level n takes 300 * n exp: level 5 starts at 3000 and takes 1500, so 3750 is
		// half way to 6.
		float progress = CardLevelTable.CalcAddExp(card.grade, 1, card.max_level, 3750, out resultLevel);
		Assert.Equal(5, resultLevel);
		Assert.Equal(0.5f, progress, 3);
		// Given level 5 and the same total, GetCurrExp gives the same fraction: 750 of 1500.
		Assert.Equal(0.5f, CardLevelTable.GetCurrExp(card.grade, 5, card.max_level, 3750), 3);

		// Far more exp than every level needs stops at max_level with progress 1.0.
		progress = CardLevelTable.CalcAddExp(card.grade, 1, card.max_level, int.MaxValue / 2, out resultLevel);
		Assert.Equal(card.max_level, resultLevel);
		Assert.Equal(1.0f, progress);

		// The player's level 3 starts at 300 exp and takes 300 more.
		Assert.Equal(3, PcLevelTable.GetLevelInfo(3).level);
		// Worked through: 450 − 300 = 150 into level 3, and 150 / 300 = 0.5.
		Assert.Equal(0.5f, PcLevelTable.GetCurrExp(3, 450), 3);
	}

	[Fact]
	public void DungeonFoundByTypeAndSubType()
	{
		DungeonInfo[] fire = DungeonTableManager.GetDungeonInfoList(DungeonType.DAILY, (int)DailyDungeonType.FIRE);
		// The fire daily dungeon has four entries, each matching type and subtype, ordered by diff
		// 1 to 4.
		Assert.Equal(4, fire.Length);
		for (int i = 0; i < fire.Length; ++i)
		{
			Assert.Equal(DungeonType.DAILY, fire[i].type);
			Assert.Equal((int)DailyDungeonType.FIRE, fire[i].subType);
			Assert.Equal(i + 1, fire[i].diff);
		}

		DungeonInfo[] creation = DungeonTableManager.GetDungeonInfoList(DungeonType.EQUIP, (int)EquipDungeonType.CREATION);
		// Equip dungeons come back as the EquipDungeonInfo subtype.
		Assert.IsType<EquipDungeonInfo>(creation[0]);
		// A stone dungeon's first entry differs from the fire one, so lists are kept apart by
		// type.
		Assert.NotEqual(fire[0].index, DungeonTableManager.GetDungeonInfoList(DungeonType.STONE, (int)StoneDungeonType.RED)[0].index);
		// The END subtype gives null, not an empty array.
		Assert.Null(DungeonTableManager.GetDungeonInfoList(DungeonType.STONE, (int)StoneDungeonType.END));

		// Both the battle-group lookup and the battle lookup are keyed by the dungeon type. The
		// chain must end at a card that exists.
		DungeonBattleGroupInfo group = DungeonTableManager.GetDungeonBattleGroupInfo(DungeonType.EQUIP, creation[0].enemy_link_index[0]);
		DungeonBattleInfo battle = DungeonTableManager.GetDungeonBattleInfo(DungeonType.EQUIP, group.enemy_link_index[0]);
		Assert.NotNull(CardTable.GetCardInfo(battle.card_index));
	}
}
