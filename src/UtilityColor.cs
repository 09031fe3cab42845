using UnityEngine;

/// <summary>
/// Colours the screens share, and colours from 0-255 components.
/// </summary>
public static class UtilityColor
{
    public static readonly Color DefaultColor = Color.white;
    public static readonly Color DisableEquipSetOptionColor = GetColor(128, 128, 128);

    public static Color GetColor(float r, float g, float b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }
}
