using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Brings the resources up to date at start: the patch list at ConstValue.PatchServerPath (a folder
/// under Resources in this build) names each bundle with its version, and a bundle newer than the
/// build's VERSION is copied to ConstValue.PatchLocalPath. Progress goes to IntroUI.
/// </summary>
public class PatchManager : MonoSingleton<PatchManager>
{
    public const string PATCH_LIST = "patchlist";

    /// <summary>
    /// The list's lines: bundle name, tab, version.
    /// </summary>
    public static List<string[]> LoadPatchList()
    {
        List<string[]> list = new List<string[]>();

        TextAsset text = Resources.Load(ConstValue.PatchServerPath + "/" + PATCH_LIST) as TextAsset;
        if (text == null)
            return list;

        StringReader sr = new StringReader(text.text);
        string line = null;
        while ((line = sr.ReadLine()) != null)
        {
            string[] split = line.Split('\t');
            if (split.Length >= 2)
                list.Add(split);
        }
        sr.Close();
        return list;
    }

    public IEnumerator PatchStart(IntroUI intro)
    {
        intro.SetInfoText = MessageManager.GetMessage(MessageID.eCheckResource);

        Version version = new Version(MonoSingleton<GameSetting>.Instance.VERSION);
        List<string[]> newer = LoadPatchList().FindAll(x => new Version(x[1]) > version);

        if (newer.Count > 0)
        {
            intro.SetInfoText = MessageManager.GetMessage(MessageID.eDownLoadResource);
            intro.ShowPatch(true);

            for (int i = 0; i < newer.Count; i++)
            {
                intro.SetProgressCount(i, newer.Count);

                TextAsset bundle = Resources.Load(ConstValue.PatchServerPath + "/" + newer[i][0]) as TextAsset;
                if (bundle == null)
                {
                    MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.ePatchFailed);
                    yield break;
                }
                File.WriteAllText(Path.Combine(ConstValue.PatchLocalPath, newer[i][0]), bundle.text);

                intro.SetProgress((i + 1) / (float)newer.Count);
                yield return null;
            }

            intro.ShowPatch(false);
        }

        intro.SetInfoText = string.Empty;
    }
}
