using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Battle constants and the army matchup: foot beats cannon, cannon beats horse, horse beats
/// archer and archer beats foot. A side with eAlwaysBenefit wins the matchup unless both have it.
/// </summary>
public class DamageOperationTable : TableBase_Json
{
    public static int DEFENCE_CONST = 0;
    public static int AG_CHARGE_POINT = 0;
    public static int EC_BERSERK_START = 0;
    public static int EC_BERSERK_TURN = 0;
    public static double EC_BERSERK_RATIO = 1;
    public static int WC_DRAW = 0;

    // Percent of the damage, and effect hit added, on an advantage and on a disadvantage
    static int mBenefitDamage = 100;
    static int mPenaltyDamage = 100;
    static int mBenefitEffectHit = 0;
    static int mPenaltyEffectHit = 0;

    public override void Clear()
    {
    }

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

    protected override void Parsing()
    {
        DEFENCE_CONST = mJson.GetInt("defence_const", true);
        AG_CHARGE_POINT = mJson.GetInt("ag_charge_point", true);
        EC_BERSERK_START = mJson.GetInt("ec_berserk_start", true);
        EC_BERSERK_TURN = mJson.GetInt("ec_berserk_turn", true);
        EC_BERSERK_RATIO = mJson.GetDouble("ec_berserk_ratio");
        WC_DRAW = mJson.GetInt("wc_draw", true);

        mBenefitDamage = mJson.GetInt("benefit_damage", true);
        mPenaltyDamage = mJson.GetInt("penalty_damage", true);
        mBenefitEffectHit = mJson.GetInt("benefit_effect_hit", true);
        mPenaltyEffectHit = mJson.GetInt("penalty_effect_hit", true);
    }
}
