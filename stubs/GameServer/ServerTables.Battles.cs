// Stand-in for the game server's data of the battles: the rows of the client's campaign and event
// tables that the campaign's route and its rewards are computed from.
using System.Collections.Generic;
using System.Linq;

public static partial class ServerTables
{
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
