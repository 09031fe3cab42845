/// <summary>
/// SkillInfo's battle part: the damage a skill deals.
/// </summary>
public partial class SkillInfo
{
    /// <summary>
    /// The attacker's stats weighted by the coefficients, raised by the Damage steps in percent.
    /// </summary>
    public double GetSkillDamage(BattleCard attacker, BattleCard target, int level)
    {
        double damage = 0;
        for (int i = 0; i < coefficientInfo.Length; ++i)
        {
            CoefficientInfo info = coefficientInfo[i];
            if (info.coefficient_type == 0)
                continue;

            damage += attacker.GetTotalStatValue((SubSkillType)info.coefficient_type) * info.coefficient_value * 0.01;
        }

        return damage * (100 + GetUpgradeValue(level, SkillOptionType.Damage, -1)) * 0.01;
    }
}
