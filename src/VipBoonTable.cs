/*
 * Keeps VIP benefit listing rows in one static dictionary keyed by the benefit type's integer
 * value. Parsing adds one separated line at a time, GetVipBoonInfo looks a row up, and Clear
 * empties it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// VIP benefit listings keyed by benefit type.
/// </summary>
public class VipBoonTable : TableBase
{
    /// <summary>
    /// Static, so every instance and the static lookups share it.
    /// </summary>
    static Dictionary<int, VipBoonInfo> mList = new Dictionary<int, VipBoonInfo>();

    public static Dictionary<int, VipBoonInfo>.Enumerator GetEnumerator
    {
        get { return mList.GetEnumerator(); }
    }

    public override void Clear()
    {
        mList.Clear();
    }

    public static VipBoonInfo GetVipBoonInfo(VipInfo.BenefitType type)
    {
        VipBoonInfo info;
        if (mList.TryGetValue((int)type, out info))
            return info;

        return null;
    }

    /// <summary>
    /// Columns: benefit type, name, order, shown (1).
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        VipBoonInfo info = new VipBoonInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        // Columns are read in fixed order; a missing or non-numeric column throws here.
        info.type = (VipInfo.BenefitType)int.Parse(split[idx++]);
        info.name_id = int.Parse(split[idx++]);
        info.order = int.Parse(split[idx++]);
        // Only exactly 1 shows the benefit; 0 or 2 both hide it.
        info.isShow = int.Parse(split[idx++]) == 1;

        // On a duplicate type the first row stays and later rows are logged and dropped.
        if (mList.ContainsKey((int)info.type))
        {
            LogManager.Log(LogType.Warning, "[VipBoonTable] already exist type : {0}", info.type);
            return;
        }

        mList.Add((int)info.type, info);
    }
}
