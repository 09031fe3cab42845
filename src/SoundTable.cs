/*
 * Loads sound rows into a static map keyed by iIndex, for lookup by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundTable : TableBase
{
    static Dictionary<int, SoundInfo> mList = new Dictionary<int, SoundInfo>();

    public override void Clear()
    {
        mList.Clear();
    }

    public static SoundInfo GetSoundInfo(int index)
    {
        SoundInfo info;
        if (mList.TryGetValue(index, out info))
            return info;

        // An unknown index gives null.
        return null;
    }

    /// <summary>
    /// Columns: index (a SoundID), type (SoundType), loop (1), file name, volume.
    /// </summary>
    protected override void Parsing(string line, char separator)
    {
        SoundInfo info = new SoundInfo();
        string[] split = line.Split(separator);
        int idx = 0;

        info.iIndex = int.Parse(split[idx++]);
        info.type = (SoundType)int.Parse(split[idx++]);
        // The sound loops only when this column is exactly 1; any other number means no loop.
        info.bLoop = int.Parse(split[idx++]) == 1;
        info.soundFileName = split[idx++];
        // float.Parse without a culture follows the decimal separator of the current culture.
        info.fVolume = float.Parse(split[idx++]);

        // For a duplicate index, the first row is kept and a warning is logged.
        if (mList.ContainsKey(info.iIndex))
        {
            LogManager.Log(LogType.Warning, "[SoundTable] already exist index : {0}", info.iIndex);
            return;
        }

        mList.Add(info.iIndex, info);
    }
}
