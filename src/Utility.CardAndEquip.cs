using System.Text;
using UnityEngine;

/// <summary>
/// Star, name colour and option text of heroes and equipment, kept apart since they read the
/// card and equipment rows.
/// </summary>
public static partial class Utility
{
    /// <summary>
    /// The hero's stars in the star style given (0 list, 1 big tile, 2 small tile, 3 detail); with
    /// spBirth that sprite shows the stars the hero was born with.
    /// </summary>
    public static void SetCardStar(UISprite sprite, CardInfo info, int type = 0, UISprite spBirth = null)
    {
        SetCardStar(sprite, info.grade, info.birth_grade, type);

        if (spBirth != null)
            SetCardStar(spBirth, info.birth_grade, info.birth_grade, type);
    }

    /// <summary>
    /// Stars grown above the birth grade use the upgraded star sprite.
    /// </summary>
    public static void SetCardStar(UISprite sprite, int grade, int birthGrade, int type)
    {
        string upgraded = (grade > birthGrade) ? "_up" : string.Empty;
        sprite.spriteName = string.Format("star{0}_{1}{2}", type, grade, upgraded);
        sprite.MakePixelPerfect();
    }

    public static void SetItemStar(UISprite sprite, EquipInfo info)
    {
        sprite.spriteName = string.Format("star_item_{0}", info.grade);
        sprite.MakePixelPerfect();
    }

    public static void SetConquestStar(UISprite sprite, int grade, bool isBig, bool isColosseum)
    {
        sprite.spriteName = string.Format("{0}_{1}{2}", isColosseum ? "star_colosseum" : "star_conquest", grade, isBig ? "_big" : string.Empty);
    }

    /// <summary>
    /// Rarity 1 to 5: white, green, blue, purple, orange.
    /// </summary>
    public static Color GetEquipNameColor(int rarity)
    {
        switch (rarity)
        {
        case 2:     return UtilityColor.GetColor(90, 220, 90);
        case 3:     return UtilityColor.GetColor(80, 160, 255);
        case 4:     return UtilityColor.GetColor(200, 100, 255);
        case 5:     return UtilityColor.GetColor(255, 160, 40);
        default:    return UtilityColor.DefaultColor;
        }
    }

    /// <summary>
    /// The main option and the sub options one a line; stat 4 is a flat value, the others percent.
    /// With lbTitle the equipment's name goes there.
    /// </summary>
    public static void SetEquipOption(S_EquipInfo info, UILabel lbName, UILabel lbValue, UILabel lbTitle = null)
    {
        StringBuilder sbName = new StringBuilder();
        StringBuilder sbValue = new StringBuilder();

        sbName.Append(GetStatName(info.mainOptionIndex));
        sbValue.AppendFormat("+{0:n0}{1}", info.mainOptionValue, info.mainOptionIndex != 4 ? "%" : string.Empty);

        for (int i = 0; i < info.subOptionIndex.Length; i++)
        {
            if (info.subOptionIndex[i] == 0)
                continue;

            sbName.AppendLine();
            sbName.Append(GetStatName(info.subOptionIndex[i]));
            sbValue.AppendLine();
            sbValue.AppendFormat("+{0:n0}{1}", info.subOptionValue[i], info.subOptionIndex[i] != 4 ? "%" : string.Empty);
        }

        lbName.text = sbName.ToString();
        lbValue.text = sbValue.ToString();

        if (lbTitle != null)
            lbTitle.text = info.equipInfo.GetEquipName;
    }

    /// <summary>
    /// The set option of the series, greyed while the set is not worn; false when the series has
    /// none.
    /// </summary>
    public static bool SetEquipSetOption(int seriesID, UILabel lbName, UILabel lbValue, bool isActive)
    {
        EquipSetOptionInfo setInfo = EquipSetOptionTable.GetEquipSetOptionInfo(seriesID);
        if (setInfo == null)
            return false;

        lbName.text = GetStatName(setInfo.set_opt_type);
        lbValue.text = string.Format("+{0:n0}{1}", setInfo.set_opt_value, setInfo.set_opt_type != 4 ? "%" : string.Empty);

        Color color = isActive ? UtilityColor.DefaultColor : UtilityColor.DisableEquipSetOptionColor;
        lbName.color = color;
        lbValue.color = color;
        return true;
    }
}
