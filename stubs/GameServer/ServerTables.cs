// Stand-in for the game server's data: the rows it needs of the client's own tables
// (Resources/Table, tab-separated, copied beside the build).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static partial class ServerTables
{
    /// <summary> The rows of a table file whose first column is an index. </summary>
    static IEnumerable<string[]> Rows(string table)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Table", table + ".txt");
        if (!File.Exists(path))
            yield break;
        foreach (string line in File.ReadAllLines(path))
        {
            string[] split = line.Split('\t');
            int index;
            if (int.TryParse(split[0], out index))
                yield return split;
        }
    }

    /// <summary> The index of a table's first row. </summary>
    public static int FirstIndex(string table)
    {
        foreach (string[] row in Rows(table))
            return int.Parse(row[0]);
        return 0;
    }

    /// <summary> Card indices of the first rows of the card table: the starting heroes. </summary>
    public static List<int> StartHeroes(int count)
    {
        List<int> heroes = new List<int>();
        foreach (string[] row in Rows("CardTable"))
            if (heroes.Count < count)
                heroes.Add(int.Parse(row[0]));
        return heroes;
    }

    /// <summary> A table's row of that index, or null. </summary>
    public static string[] Row(string table, int index)
    {
        foreach (string[] row in Rows(table))
            if (int.Parse(row[0]) == index)
                return row;
        return null;
    }

    /// <summary> The hero cards a hire picks from: the card table numbers its monsters from 9001. </summary>
    public static List<int> Heroes()
    {
        List<int> heroes = new List<int>();
        foreach (string[] row in Rows("CardTable"))
            if (int.Parse(row[0]) < 9001)
                heroes.Add(int.Parse(row[0]));
        return heroes;
    }

    /// <summary> The level an account's total exp reaches (PcLevelTable: level, exp, accumulated exp). </summary>
    public static int Level(int exp)
    {
        return Reached("PcLevelTable", 2, exp, 1);
    }

    /// <summary> The index of a table's last row whose column holds at most that amount. </summary>
    static int Reached(string table, int column, int amount, int first)
    {
        int index = first;
        foreach (string[] row in Rows(table))
            if (int.Parse(row[column]) <= amount)
                index = int.Parse(row[0]);
        return index;
    }

    /// <summary> The accumulated exp a level starts at (PcLevelTable). </summary>
    public static int LevelExp(int level)
    {
        string[] row = Row("PcLevelTable", level);
        return row == null ? 0 : int.Parse(row[2]);
    }

    /// <summary>
    /// The hero cards a campaign's boss may drop, as Campaign_Chapter shows them: the boss battle
    /// (CampaignTable column 12), its boss (CampaignBattleTable column 1), the boss's first drop
    /// pair of type 1 (CampaignBossTable columns 17 to 26) and that row of CardDropTable.
    /// </summary>
    public static List<int> BossDrops(int campaignIndex)
    {
        List<int> cards = new List<int>();
        string[] campaign = Row("CampaignTable", campaignIndex);
        string[] battle = campaign == null ? null : Row("CampaignBattleTable", int.Parse(campaign[12]));
        string[] boss = battle == null ? null : Row("CampaignBossTable", int.Parse(battle[1]));
        for (int i = 17; boss != null && i + 1 < boss.Length; i += 2)
        {
            if (int.Parse(boss[i]) != 1)
                continue;
            foreach (string[] row in Rows("CardDropTable"))
                if (int.Parse(row[0]) == int.Parse(boss[i + 1]) && int.Parse(row[1]) == 1)
                    cards.AddRange(row.Skip(2).Select(int.Parse).Where(c => c != 0));
            break;
        }
        return cards;
    }

    /// <summary> A campaign's difficulty, episode and chapter (CampaignTable columns 3 to 5). </summary>
    public static bool Campaign(int index, out int difficulty, out int episode, out int chapter)
    {
        difficulty = episode = chapter = 0;
        foreach (string[] row in Rows("CampaignTable"))
        {
            if (int.Parse(row[0]) != index)
                continue;
            difficulty = int.Parse(row[3]);
            episode = int.Parse(row[4]);
            chapter = int.Parse(row[5]);
            return true;
        }
        return false;
    }
}
