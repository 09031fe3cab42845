// Stand-in for the game server's data: the equipment rows of the client's own tables (EquipTable,
// the upgrade, sell and release price tables and GameInfoTable's upgrade limit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

public static partial class ServerTables
{
    /// <summary>
    /// The equipment a shop's equipment entry or box picks from: EquipTable's rows in use (column 7)
    /// of that type (column 2; 0 for any) and grades (column 4).
    /// </summary>
    public static List<int> Equips(int type, int minGrade, int maxGrade)
    {
        return Rows("EquipTable").Where(r => r[7] == "1" && (type == 0 || int.Parse(r[2]) == type) && int.Parse(r[4]) >= minGrade && int.Parse(r[4]) <= maxGrade)
            .Select(r => int.Parse(r[0])).ToList();
    }

    /// <summary> A piece's grade and rarity (EquipTable columns 4 and 5). </summary>
    static int[] GradeRarity(int equipIndex)
    {
        string[] row = Row("EquipTable", equipIndex);
        return new[] { int.Parse(row[4]), int.Parse(row[5]) };
    }

    /// <summary> The gold an upgrade from that level costs (EquipUpgradePriceTable: grade, ten levels' prices). </summary>
    public static int EquipUpgradePrice(int equipIndex, int level)
    {
        return int.Parse(Row("EquipUpgradePriceTable", GradeRarity(equipIndex)[0])[1 + level]);
    }

    /// <summary>
    /// A piece's sell price as the client shows it: EquipSellPriceTable's by grade and rarity, raised
    /// by EquipSellPriceCorrectTable's percentage for its level.
    /// </summary>
    public static int EquipSellPrice(int equipIndex, int level)
    {
        int[] gr = GradeRarity(equipIndex);
        string[] correct = Row("EquipSellPriceCorrectTable", level);
        return (int)(int.Parse(Row("EquipSellPriceTable", gr[0])[gr[1]]) * (1 + (correct == null ? 0 : int.Parse(correct[1])) * 0.01));
    }

    /// <summary> The gold taking a piece off costs (EquipReleasePriceTable: grade, four rarities' prices). </summary>
    public static int EquipReleasePrice(int equipIndex)
    {
        int[] gr = GradeRarity(equipIndex);
        return int.Parse(Row("EquipReleasePriceTable", gr[0])[gr[1]]);
    }

    /// <summary> The highest upgrade level (GameInfoTable's max_equip_upgrade_level). </summary>
    public static int MaxEquipUpgradeLevel()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Table", "GameInfoTable.json");
        return (int)JsonNode.Parse(File.ReadAllText(path))["max_equip_upgrade_level"];
    }
}
