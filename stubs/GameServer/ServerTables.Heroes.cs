// Stand-in for the game server's data: the rows of the client's hero tables that the sale, the
// growth screens and the archive read (Resources/Table, as the client's table classes parse them).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

public static partial class ServerTables
{
    // CardTable's columns: group, grade, max level, the three skills (index, max level pairs), the skill
    // level-up item and its counts a level, the break limit row, the upgrade's stuff row and result.
    public const int CardGroup = 2, CardGrade = 4, CardMaxLevel = 6, CardSkill = 29, CardSkillItem = 35, CardSkillItemCount = 36,
        CardBreakLimit = 43, CardUpgradeLink = 44, CardUpgradeResult = 45;

    /// <summary> A column of a table's row of that index, or 0 where there is none. </summary>
    public static int Value(string table, int index, int column)
    {
        string[] row = Row(table, index);
        return row == null ? 0 : int.Parse(row[column]);
    }

    /// <summary> A hero's sale price: CardCostTable's rows in grade order, as the client reads them. </summary>
    public static int CardCost(int grade)
    {
        return int.Parse(Rows("CardCostTable").ElementAt(grade - 1)[1]);
    }

    /// <summary>
    /// The level a hero's accumulated exp reaches, walked up as CardLevelTable.CalcAddExp does
    /// (columns: level, then exp and accumulated exp a grade).
    /// </summary>
    public static int CardLevel(int grade, int level, int maxLevel, int accumExp)
    {
        while (level < maxLevel && Row("CardLevelTable", level + 1) != null && accumExp >= Value("CardLevelTable", level + 1, grade * 2))
            ++level;
        return level;
    }

    /// <summary>
    /// The archive's slot count a purchase reaches from slots and its price: the first of
    /// ArchiveCardTable's ascending slot steps above it, as GetArchivePrice picks it; 0 past the last.
    /// </summary>
    public static int ArchiveSlot(int slots, out int price)
    {
        JsonNode table = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Table", "ArchiveCardTable.json")));
        JsonArray steps = table["slot"].AsArray();
        for (int i = 0; i < steps.Count; i++)
        {
            price = (int)table["price"][i];
            if (slots < (int)steps[i])
                return (int)steps[i];
        }
        price = 0;
        return 0;
    }
}
