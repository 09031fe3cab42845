/*
 * Loads battle group rows into a static dictionary keyed by index and looks them up. Each Parsing
 * call splits one line into an index plus five enemy link indices and passes the record to
 * InsertData. GetAbyssTowerBattleGroupInfo returns the stored record or null, and Clear empties
 * the dictionary that all instances share.
 */
using System.Collections.Generic;

public class AbyssTowerBattleGroupInfo
{
    public int index;
    public int[] enemy_link_index = new int[5];
}

public class AbyssTowerBattleGroupTable : TableBase
{
    static Dictionary<int, AbyssTowerBattleGroupInfo> mList = new Dictionary<int, AbyssTowerBattleGroupInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static AbyssTowerBattleGroupInfo GetAbyssTowerBattleGroupInfo(int index)
    {
        AbyssTowerBattleGroupInfo info;
        if (mList.TryGetValue(index, out info) == true)
        {
            return info;
        }

        return null;
    }

    protected override void Parsing(string line, char separator)
    {
        AbyssTowerBattleGroupInfo info = new AbyssTowerBattleGroupInfo();
        // A line needs at least six integer fields. Fewer fields throw IndexOutOfRangeException,
        // and a non-integer field throws FormatException. Extra fields are ignored.
        string[] stringSpline = line.Split(separator);

        int Idx = 0;
        info.index = int.Parse(stringSpline[Idx++]);
        for (int i = 0; i < 5; ++i)
        {
            info.enemy_link_index[i] = int.Parse(stringSpline[Idx++]);
        }

        InsertData(info);
    }

    void InsertData(AbyssTowerBattleGroupInfo newInfo)
    {
        // A repeated index is logged as an error and dropped, so the first row loaded for an index
        // is the one kept.
        if (mList.ContainsKey(newInfo.index) == true)
        {
            LogManager.Log(LogType.Error, "[AbyssTowerBattleGroupTable] already exist index : {0}", newInfo.index);
            return;
        }

        mList.Add(newInfo.index, newInfo);
    }
}
