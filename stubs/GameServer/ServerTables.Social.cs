// Stand-in for the game server's data: the rows the mail, friends and buffs need of the client's
// own tables (PcLevelTable's gifts, CampaignBuffTable's durations, GameInfoTable's limits).
using System;
using System.IO;
using System.Text.Json.Nodes;

public static partial class ServerTables
{
    /// <summary> A level's gift (PcLevelTable columns 6 to 8: type, index, value); type 0 is none. </summary>
    public static int[] LevelGift(int level)
    {
        string[] row = Row("PcLevelTable", level);
        return row == null ? new int[3] : new[] { int.Parse(row[6]), int.Parse(row[7]), int.Parse(row[8]) };
    }

    /// <summary> A buff's duration in seconds (CampaignBuffTable column 5). </summary>
    public static int BuffDuration(int buffIndex)
    {
        string[] row = Row("CampaignBuffTable", buffIndex);
        return row == null ? 0 : int.Parse(row[5]);
    }

    /// <summary> A limit of GameInfoTable.json (max_fp, max_friend_num, send_fp_get_point …). </summary>
    public static int GameInfo(string key)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Table", "GameInfoTable.json");
        return (int)JsonNode.Parse(File.ReadAllText(path))[key];
    }
}
