/*
 * Keeps a list of loading entries per LoadingType, filled from the JSON's "loading" array, and
 * picks one of a type's entries at random on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Loading screen images and tips per LoadingType; a type may list several and one is picked at
/// random.
/// </summary>
public class LoadingTable : TableBase_Json
{
    class LoadingData
    {
        public int image;
        public int text;
    }

    static Dictionary<LoadingType, List<LoadingData>> mList = new Dictionary<LoadingType, List<LoadingData>>();

    public override void Clear()
    {
        mList.Clear();
    }

    /// <summary>
    /// Returns false with both outs left at zero when the type has no entries; Random.Range with
    /// int bounds excludes the upper bound, so any index from 0 to Count-1 can come out.
    /// </summary>
    public static bool GetLoadingData(LoadingType type, out int sprNum, out int txtNum)
    {
        sprNum = 0;
        txtNum = 0;

        List<LoadingData> list;
        if (mList.TryGetValue(type, out list) == false || list.Count == 0)
            return false;

        LoadingData data = list[Random.Range(0, list.Count)];
        sprNum = data.image;
        txtNum = data.text;
        return true;
    }

    protected override void Parsing()
    {
        JSONArray rows = mJson.GetArray("loading", true);
        for (int i = 0; i < rows.Length; ++i)
        {
            JSONObject row = rows[i].Obj;
            LoadingType type = (LoadingType)row.GetInt("type", true);

            LoadingData data = new LoadingData();
            data.image = row.GetInt("image", true);
            data.text = row.GetInt("text", true);

            // Rows of the same type append to one list, so duplicate rows are kept and make that
            // entry likelier in the random pick.
            List<LoadingData> list;
            if (mList.TryGetValue(type, out list) == false)
            {
                list = new List<LoadingData>();
                mList.Add(type, list);
            }
            list.Add(data);
        }
    }
}
