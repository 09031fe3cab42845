/*
 * Overlay with ESC ignored and a wait image that can be toggled. Alpha is given on a 0–255 scale
 * and divided by 255, so 128 gives about 0.5.
 */
using UnityEngine;

public class LockUI : UIBase
{
    [SerializeField] private UITexture      _texBG;
    [SerializeField] private GameObject     _goWaitImg;

    public bool ShowWaitImg     { set { NGUITools.SetActive(_goWaitImg, value); } }
    public float SetAlpha       { set { _texBG.alpha = value / 255.0f; } }

    public override void Event_ESC() { }
}
