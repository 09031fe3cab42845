/// <summary>
/// The army matchup: foot beats cannon, cannon beats horse, horse beats archer and archer beats
/// foot. A side with eAlwaysBenefit wins the matchup unless both have it.
/// </summary>
public partial class DamageOperationTable
{
    /// <summary>
    /// 1 when the attacker has the advantage, -1 when the target has it, else 0.
    /// </summary>
    public static int GetCompatibility(BattleCard attacker, BattleCard target)
    {
        bool isAttBenefit = attacker.HasSubEffect(SubSkillType.eAlwaysBenefit);
        bool isTarBenefit = target.HasSubEffect(SubSkillType.eAlwaysBenefit);
        if (isAttBenefit && !isTarBenefit)
            return 1;
        if (!isAttBenefit && isTarBenefit)
            return -1;

        ArmyType attArmy = (ArmyType)attacker.GetUserCardInfo.GetCardInfo.army_index;
        ArmyType tarArmy = (ArmyType)target.GetUserCardInfo.GetCardInfo.army_index;
        if (GetWeakArmy(attArmy) == tarArmy)
            return 1;
        if (GetWeakArmy(tarArmy) == attArmy)
            return -1;

        return 0;
    }

    static ArmyType GetWeakArmy(ArmyType army)
    {
        switch (army)
        {
            case ArmyType.Foot: return ArmyType.Cannon;
            case ArmyType.Cannon: return ArmyType.Horse;
            case ArmyType.Horse: return ArmyType.Archer;
            case ArmyType.Archer: return ArmyType.Foot;
        }
        return ArmyType.None;
    }

    public static double GetCompatibility_Damage(BattleCard attacker, BattleCard target)
    {
        int compatibility = GetCompatibility(attacker, target);
        if (compatibility > 0)
            return mBenefitDamage * 0.01;
        if (compatibility < 0)
            return mPenaltyDamage * 0.01;

        return 1;
    }

    public static int GetCompatibility_EffectHit(BattleCard attacker, BattleCard target)
    {
        int compatibility = GetCompatibility(attacker, target);
        if (compatibility > 0)
            return mBenefitEffectHit;
        if (compatibility < 0)
            return mPenaltyEffectHit;

        return 0;
    }
}
