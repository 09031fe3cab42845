// Stand-in for the game server's data: the rows it needs of the client's own tables
// (Resources/Table, tab-separated, copied beside the build).
using System;
using System.Collections.Generic;
using System.IO;

public static class ServerTables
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
