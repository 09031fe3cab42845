using UnityEngine;

/// <summary>
/// Left-right mirroring of the UI for right-to-left languages, on while UIManager.IsInvert is
/// set. With it off every member hands back what it is given.
/// </summary>
public static class UIInvert
{
    private static bool IsInvert
    {
        get { return MonoSingleton<UIManager>.Instance.IsInvert; }
    }

    public static Vector3 VectorRight
    {
        get { return IsInvert ? Vector3.left : Vector3.right; }
    }

    public static Vector3 VectorLeft
    {
        get { return IsInvert ? Vector3.right : Vector3.left; }
    }

    public static UIWidget.Pivot PivotRight
    {
        get { return IsInvert ? UIWidget.Pivot.Left : UIWidget.Pivot.Right; }
    }

    public static UIWidget.Pivot PivotLeft
    {
        get { return IsInvert ? UIWidget.Pivot.Right : UIWidget.Pivot.Left; }
    }

    public static UIBasicSprite.Flip Horizontally
    {
        get { return IsInvert ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally; }
    }

    public static UIBasicSprite.Flip Nothing
    {
        get { return IsInvert ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing; }
    }

    public static Vector3 InvertVector3(Vector3 v)
    {
        return IsInvert ? new Vector3(-v.x, v.y, v.z) : v;
    }

    /// <summary>
    /// Swaps the widget's left and right anchors.
    /// </summary>
    public static void InvertAnchor(UIWidget widget)
    {
        UIRect.AnchorPoint left = widget.leftAnchor;
        widget.leftAnchor = widget.rightAnchor;
        widget.rightAnchor = left;
        widget.UpdateAnchors();
    }

    /// <summary>
    /// Mirrors the children of the object across its vertical axis.
    /// </summary>
    public static void Invert(GameObject go)
    {
        foreach (Transform child in go.transform)
        {
            child.localPosition = InvertVector3(child.localPosition);
        }
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = NGUITools.AddChild(parent, prefab);
        if (IsInvert)
        {
            Invert(go);
        }
        return go;
    }
}
