using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks the bundles of the patch list at start, reporting each to IntroUI. The build's assets
/// stand under Resources (GameSetting's load types are Resources), so a bundle's asset is loaded
/// from there by name.
/// </summary>
public class AssetBundleManager : MonoSingleton<AssetBundleManager>
{
    public IEnumerator LoadAlreadyList(IntroUI intro)
    {
        List<string[]> list = PatchManager.LoadPatchList();
        if (list.Count == 0)
            yield break;

        intro.SetInfoText = MessageManager.GetMessage(MessageID.eLoadResource);
        intro.ShowPatch(true);

        for (int i = 0; i < list.Count; i++)
        {
            intro.SetResourceCheck(i, list.Count);
            yield return null;
        }

        intro.ShowPatch(false);
        intro.SetInfoText = string.Empty;
    }

    public Object GetBundle(string assetName)
    {
        return Resources.Load(assetName);
    }

    public Object GetPackingBundle(string assetName)
    {
        return Resources.Load(assetName);
    }
}
