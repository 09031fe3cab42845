// Stand-in for the game server's data: the empire conquest tables' rows it needs (ECStageTable,
// ECBattleTable, ECOpenPriceTable, ECRewardTable of the client's Resources/Table).
using System.Linq;

public static partial class ServerTables
{
    /// <summary> A stage's area (ECStageTable column 1). </summary>
    public static int ECStageArea(int stage)
    {
        return int.Parse(Row("ECStageTable", stage)[1]);
    }

    /// <summary> The keys a battle in the stage costs (ECStageTable column 2). </summary>
    public static int ECStageKeys(int stage)
    {
        return int.Parse(Row("ECStageTable", stage)[2]);
    }

    /// <summary> The HP of the stage's five enemy slots (columns 3 to 7: ECBattleTable rows, HP column 5; 0 where none). </summary>
    public static int[] ECStageHp(int stage)
    {
        return Row("ECStageTable", stage).Skip(3).Take(5).Select(int.Parse)
            .Select(b => Row("ECBattleTable", b)).Select(b => b == null ? 0 : int.Parse(b[5])).ToArray();
    }

    /// <summary> The stage's first-clear and clear rewards (columns 8 and 9: ECRewardTable rows). </summary>
    public static int[] ECStageRewards(int stage)
    {
        return Row("ECStageTable", stage).Skip(8).Take(2).Select(int.Parse).ToArray();
    }

    /// <summary> A reward's item index and count (ECRewardTable columns 2 and 3). </summary>
    public static int[] ECReward(int reward)
    {
        string[] row = Row("ECRewardTable", reward);
        return new[] { int.Parse(row[2]), int.Parse(row[3]) };
    }

    /// <summary>
    /// The diamonds a stage of the area costs to open after count diamond openings: the row of
    /// that position in ECOpenPriceTable (the last for more), its column of the area.
    /// </summary>
    public static int ECOpenPrice(int count, int area)
    {
        string[][] rows = Rows("ECOpenPriceTable").ToArray();
        return int.Parse(rows[System.Math.Min(count, rows.Length - 1)][area]);
    }
}
