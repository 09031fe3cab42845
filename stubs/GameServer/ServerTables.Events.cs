// Stand-in for the game server's data: the rows it needs of the client's achievement, hero
// challenge, bingo and Christmas event tables (Resources/Table, tab-separated, copied beside the build).
using System.Collections.Generic;
using System.Linq;

/// <summary> An achievement's row: its need, its hero challenge day (0 for the others) and its two rewards. </summary>
public class ServerAchievementRow
{
    public int Need;
    public int Day;
    public int[][] Rewards;     // type, index, value
}

public static partial class ServerTables
{
    static readonly string[] AchievementTables = {
        "AchievementDailyTable", "AchievementScenarioTable", "AchievementNorMainTable",
        "AchievementNorDetailTable", "AchievementSpeMainTable", "AchievementSpeDetailTable",
    };

    /// <summary>
    /// Every achievement of the tables by its id. The achievement tables' rows start with the id and
    /// end in the need, two rewards (type, index, value) and the open flag; the hero challenge's
    /// start with the day and the id and end in the need, two flags and the two rewards.
    /// </summary>
    public static Dictionary<int, ServerAchievementRow> Achievements()
    {
        Dictionary<int, ServerAchievementRow> rows = new Dictionary<int, ServerAchievementRow>();
        foreach (string table in AchievementTables)
            foreach (string[] row in Rows(table))
                rows[int.Parse(row[0])] = AchievementRow(row, row.Length - 8, row.Length - 7, 0);
        foreach (string[] row in Rows("HeroChallengeTable"))
            rows[int.Parse(row[1])] = AchievementRow(row, row.Length - 9, row.Length - 6, int.Parse(row[0]));
        return rows;
    }

    static ServerAchievementRow AchievementRow(string[] row, int need, int rewards, int day)
    {
        return new ServerAchievementRow {
            Need = int.Parse(row[need]),
            Day = day,
            Rewards = new[] { 0, 3 }.Select(i => row.Skip(rewards + i).Take(3).Select(int.Parse).ToArray()).ToArray(),
        };
    }

    /// <summary>
    /// A Christmas gift's rewards (ChristmasTable: the boxes opened it needs, then up to three
    /// rewards of type, index and value, an empty one a single 0), or null.
    /// </summary>
    public static List<int[]> ChristmasRewards(int price)
    {
        string[] row = Row("ChristmasTable", price);
        if (row == null)
            return null;
        List<int[]> rewards = new List<int[]>();
        for (int k = 0, i = 1; k < 3; k++)
        {
            int type = int.Parse(row[i++]);
            if (type == 0)
                continue;
            rewards.Add(new[] { type, int.Parse(row[i]), int.Parse(row[i + 1]) });
            i += 2;
        }
        return rewards;
    }

    /// <summary> The boxes opened that each Christmas gift needs (ChristmasTable's first column). </summary>
    public static List<int> ChristmasPrices()
    {
        return Rows("ChristmasTable").Select(r => int.Parse(r[0])).ToList();
    }

    /// <summary>
    /// A bingo line's reward (BingoRewardLineTable: index, page, then type, index and value; a
    /// page's lines in the table's order) or, for line -1, the page's (BingoRewardPageTable: page,
    /// then type, index and value).
    /// </summary>
    public static int[] BingoReward(int page, int line)
    {
        string[] row = line < 0 ? Row("BingoRewardPageTable", page)
            : Rows("BingoRewardLineTable").Where(r => int.Parse(r[1]) == page).ElementAtOrDefault(line);
        return row == null ? null : row.Skip(line < 0 ? 1 : 2).Take(3).Select(int.Parse).ToArray();
    }
}
