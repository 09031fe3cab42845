// Stand-in for the game server's data of the battles: the rows of the client's campaign, card
// level and event tables that the campaign's route and its rewards are computed from.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class ServerTables
{
    /// <summary> A table's column of the row of that index as a number, 0 where it has none. </summary>
    public static int Column(string table, int index, int column)
    {
        string[] row = Row(table, index);
        return row == null || column >= row.Length ? 0 : int.Parse(row[column]);
    }

    /// <summary>
    /// The level a hero's accumulated exp reaches: its grade's accumulated exp in CardLevelTable
    /// (level, then exp and accumulated exp for grades 1 to 7), up to its max level (CardTable
    /// columns 4 and 6).
    /// </summary>
    public static int HeroLevel(int cardIndex, int exp)
    {
        int grade = Column("CardTable", cardIndex, 4), maxLevel = Column("CardTable", cardIndex, 6);
        int level = 1;
        foreach (string[] row in Rows("CardLevelTable"))
            if (grade > 0 && int.Parse(row[2 * grade]) <= exp)
                level = Math.Max(level, int.Parse(row[0]));
        return Math.Min(level, Math.Max(maxLevel, 1));
    }

    /// <summary> The campaign events of a show type (CampaignEventGradeTable: type, show type). </summary>
    public static List<int> RouteEvents(int showType)
    {
        return Rows("CampaignEventGradeTable").Where(r => int.Parse(r[1]) == showType).Select(r => int.Parse(r[0])).ToList();
    }

    /// <summary> The special campaigns of a difficulty and episode (CampaignSpcAdvTable columns 3 and 4). </summary>
    public static List<int> SpecialCampaigns(int difficulty, int episode)
    {
        return Rows("CampaignSpcAdvTable").Where(r => int.Parse(r[3]) == difficulty && int.Parse(r[4]) == episode).Select(r => int.Parse(r[0])).ToList();
    }

    /// <summary> Every row index of a table. </summary>
    public static List<int> Indices(string table)
    {
        return Rows(table).Select(r => int.Parse(r[0])).ToList();
    }
}
