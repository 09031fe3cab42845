/*
 * Builds the base tab's stat table as three multi-line labels: stat names, base values and
 * equipment bonuses. Each stat gets one line, in a fixed order. Create writes the eight names
 * once, and SetUI rebuilds both value columns from a UserCardInfo. The row order in SetUI must
 * match stat indexes 1 to 8 in Create for the columns to line up.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 카드 상세보기 베이스 탭
/// </summary>
public class CardDetail_Base : MonoBehaviour
{
    [SerializeField] UILabel lbStatName;
    [SerializeField] UILabel lbValue;
    [SerializeField] UILabel lbBonusValue;
    
    public void Create()
    {
        StringBuilder sb = new StringBuilder();

        // Stat indexes 1 to 8 each get a line. Indexes 5 to 8 line up with the crit rate, crit
        // damage, effect hit and effect resist rows in SetUI and get "(%)".
        for (int i = 1; i <= 8; i++)
        {
            if (i > 1)
            {
                sb.AppendLine();
            }

            sb.AppendFormat("{0}", Utility.GetStatName(i));

            if (i >= 5)
            {
                sb.Append("(%)");
            }
        }

        lbStatName.text = sb.ToString();
    }
    
    public void SetUI(UserCardInfo unit)
    {
        StringBuilder sbValue = new StringBuilder();
        StringBuilder sbBonusValue = new StringBuilder();

        // The VIP stat bonus is looked up only when the user owns this card. Here it only decides
        // coloring. Preview cards from CardDetailUI carry UniqueIndex 0.
        float fBonus = 0f;
        if (UserInfo.Instance.IsHaveCard(unit.UniqueIndex, 0))
            fBonus = VipTable.GetBenefit(UserInfo.Instance.VIPInfo.VipLevel, VipInfo.BenefitType.eBonusStat);

        // Values are shown without equipment, as total minus equip. They are yellow ([FFDC00]) for
        // atk, def and hp when there is a VIP bonus or a break limit, for atk_speed only on a
        // break limit, and never for the four percentage rows.
        bool isColor = (fBonus > 0f);
        if (isColor || unit.BreakLimitCount > 0)
            sbValue.AppendFormat("[FFDC00]{0}[-]", unit.TotalStatus.atk - unit.EquipStatus.atk);
        else
            sbValue.Append(unit.TotalStatus.atk - unit.EquipStatus.atk);

        // The bonus column shows only positive equipment bonuses.
        if (unit.EquipStatus.atk > 0)
            sbBonusValue.AppendFormat("+{0}", unit.EquipStatus.atk);

        // Both builders end every row with a newline even when the bonus is empty, so value and
        // bonus lines stay aligned.
        sbValue.AppendLine();
        sbBonusValue.AppendLine();



        if (isColor || unit.BreakLimitCount > 0)
            sbValue.AppendFormat("[FFDC00]{0}[-]", unit.TotalStatus.def - unit.EquipStatus.def);
        else
            sbValue.Append(unit.TotalStatus.def - unit.EquipStatus.def);

        if (unit.EquipStatus.def > 0)
            sbBonusValue.AppendFormat("+{0}", unit.EquipStatus.def);

        sbValue.AppendLine();
        sbBonusValue.AppendLine();


        if (isColor || unit.BreakLimitCount > 0)
            sbValue.AppendFormat("[FFDC00]{0}[-]", unit.TotalStatus.hp - unit.EquipStatus.hp);
        else
            sbValue.Append(unit.TotalStatus.hp - unit.EquipStatus.hp);

        if (unit.EquipStatus.hp > 0)
            sbBonusValue.AppendFormat("+{0}", unit.EquipStatus.hp);

        sbValue.AppendLine();
        sbBonusValue.AppendLine();


        if (unit.BreakLimitCount > 0)
            sbValue.AppendFormat("[FFDC00]{0}[-]", unit.TotalStatus.atk_speed - unit.EquipStatus.atk_speed);
        else
            sbValue.Append(unit.TotalStatus.atk_speed - unit.EquipStatus.atk_speed);

        if (unit.EquipStatus.atk_speed > 0)
            sbBonusValue.AppendFormat("+{0}", unit.EquipStatus.atk_speed);

        sbValue.AppendLine();
        sbBonusValue.AppendLine();


        sbValue.Append(unit.TotalStatus.cri_rate - unit.EquipStatus.cri_rate);

        if (unit.EquipStatus.cri_rate > 0)
        {
            // For rows capped at 100, a total over 100 shows in red only the part of the bonus
            // that fits under 100. Example: base 80, equipment 30, total 110 shows red "+20".
            if (unit.TotalStatus.cri_rate > 100)
            {
                int OverValue = 100 - (unit.TotalStatus.cri_rate - unit.EquipStatus.cri_rate);
                sbBonusValue.AppendFormat("[c][D00000]+{0}[-][/c]", OverValue);
            }
            else
                sbBonusValue.AppendFormat("+{0}", unit.EquipStatus.cri_rate);
        }

        sbValue.AppendLine();
        sbBonusValue.AppendLine();

        // Crit damage has no cap check, so its full bonus always shows.
        sbValue.Append(unit.TotalStatus.cri_damage - unit.EquipStatus.cri_damage);

        if (unit.EquipStatus.cri_damage > 0)
            sbBonusValue.AppendFormat("+{0}", unit.EquipStatus.cri_damage);

        sbValue.AppendLine();
        sbBonusValue.AppendLine();

        sbValue.Append(unit.TotalStatus.effect_hit - unit.EquipStatus.effect_hit);

        if (unit.EquipStatus.effect_hit > 0)
        {
            if (unit.TotalStatus.effect_hit > 100)
            {
                int OverValue = 100 - (unit.TotalStatus.effect_hit - unit.EquipStatus.effect_hit);
                sbBonusValue.AppendFormat("[c][D00000]+{0}[-][/c]", OverValue);
            }
            else
                sbBonusValue.AppendFormat("+{0}", unit.EquipStatus.effect_hit);
        }

        sbValue.AppendLine();
        sbBonusValue.AppendLine();

        sbValue.Append(unit.TotalStatus.effect_res - unit.EquipStatus.effect_res);

        if (unit.EquipStatus.effect_res > 0)
        {
            if (unit.TotalStatus.effect_res > 100)
            {
                int OverValue = 100 - (unit.TotalStatus.effect_res - unit.EquipStatus.effect_res);
                sbBonusValue.AppendFormat("[c][D00000]+{0}[-][/c]", OverValue);
            }
            else
                sbBonusValue.AppendFormat("+{0}", unit.EquipStatus.effect_res);
        }

        // Both labels are replaced whole on each call.
        lbValue.text = sbValue.ToString();
        lbBonusValue.text = sbBonusValue.ToString();
    }
}
