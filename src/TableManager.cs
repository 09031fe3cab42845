using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads every data table from Resources: a text table from Table/ClassName (tab-separated rows),
/// a JSON table from Table/ followed by its TableJsonType name.
/// </summary>
public class TableManager : MonoSingleton<TableManager>
{
    const string TABLE_PATH = "Table/";

    TableBase[] mTables = new TableBase[]
    {
        // 영웅, 스킬
        new CardTable(), new CardLevelTable(), new CardCostTable(), new CardDropTable(),
        new CardEnchantExpTable(), new CardEnchantPriceTable(), new CardUpgradePriceTable(), new CardUpgradeStuffTable(),
        new CardOriginalTable(), new CardOriginalEffectTable(), new BreakLimitTable(),
        new SkillTable(), new SkillSubTable(), new SkillUpgradeCostTable(),
        // 유저
        new PcLevelTable(), new VipTable(), new VipBoonTable(),
        // 캠페인
        new CampaignTable(), new CampaignBattleTable(), new CampaignBossTable(), new CampaignBuffTable(),
        new CampaignEventGradeTable(), new CampaignSpcAdvTable(), new CampaignStoryTable(),
        // 던전 (DungeonTable clears the shared dungeon lists, so it is cleared with the rest)
        new DungeonTable(), new EquipDungeonTable(), new EquipBattleTable(),
        new StoneDungeonTable(), new StoneBattleTable(), new StoneBattleGroupTable(),
        // 탑, 제국 점령전
        new AbyssTowerTable(), new AbyssTowerBattleTable(), new AbyssTowerBattleGroupTable(), new HeroTowerTable(),
        new ECStageTable(), new ECBattleTable(), new ECBossTable(), new ECStoryTable(), new ECTraitTable(),
        new ECRewardTable(), new ECFriendshipTable(), new ECOpenPriceTable(),
        // 장비, 아이템, 상점
        new EquipTable(), new EquipSetOptionTable(), new EquipUpgradePriceTable(), new EquipReleasePriceTable(),
        new EquipSellPriceTable(), new EquipSellPriceCorrectTable(),
        new ItemTable(), new ItemSetTable(), new RandomBoxTable(), new HSRefreshTable(),
        new PackageTable(), new ShopTable(), new SpecialGiftTable(),
        // 업적, 이벤트
        new AchievementDailyTable(), new AchievementNorMainTable(), new AchievementNorDetailTable(),
        new AchievementSpeMainTable(), new AchievementSpeDetailTable(), new AchievementScenarioTable(),
        new HeroChallengeTable(), new BingoRewardPageTable(), new BingoRewardLineTable(), new ChristmasTable(),
        // 기타
        new SoundTable(), new EffectTable(), new FilterChatTable(), new FilterIDTable(),
    };

    Dictionary<TableJsonType, TableBase_Json> mJsonTables = new Dictionary<TableJsonType, TableBase_Json>()
    {
        { TableJsonType.game_info_table, new GameInfoTable() },
        { TableJsonType.damage_operation_table, new DamageOperationTable() },
        { TableJsonType.ai_table, new BattleAITable() },
        { TableJsonType.archive_card_table, new ArchiveCardTable() },
        { TableJsonType.loading_table, new LoadingTable() },
    };

    public void AllTableLoad()
    {
        for (int i = 0; i < mTables.Length; ++i)
            mTables[i].Clear();

        for (int i = 0; i < mTables.Length; ++i)
        {
            string text = LoadText(mTables[i].GetType().Name);
            if (text != null)
                mTables[i].Load(text);
        }

        // image_group_table has no table class in the game, so it is not read.
        for (TableJsonType type = TableJsonType.START + 1; type < TableJsonType.END; ++type)
        {
            TableBase_Json table;
            if (mJsonTables.TryGetValue(type, out table) == false)
                continue;

            string text = LoadText(type.ToString());
            if (text != null)
            {
                table.Clear();
                table.Load(text);
            }
        }
    }

    string LoadText(string name)
    {
        TextAsset asset = Resources.Load(TABLE_PATH + name) as TextAsset;
        if (asset == null)
        {
            LogManager.Log(LogType.Warning, "[TableManager] not found table : {0}", name);
            return null;
        }

        return asset.text;
    }
}
