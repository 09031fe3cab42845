using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Battle constants and the damage and effect hit of the army matchup (DamageOperationTable.2).
/// </summary>
public partial class DamageOperationTable : TableBase_Json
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

    protected override void Parsing()
    {
        DEFENCE_CONST = mJson.GetInt("defence_const", true);
        AG_CHARGE_POINT = mJson.GetInt("ag_charge_point", true);
        EC_BERSERK_START = mJson.GetInt("ec_berserk_start", true);
        EC_BERSERK_TURN = mJson.GetInt("ec_berserk_turn", true);
        EC_BERSERK_RATIO = mJson.GetDouble("ec_berserk_ratio", true);
        WC_DRAW = mJson.GetInt("wc_draw", true);

        mBenefitDamage = mJson.GetInt("benefit_damage", true);
        mPenaltyDamage = mJson.GetInt("penalty_damage", true);
        mBenefitEffectHit = mJson.GetInt("benefit_effect_hit", true);
        mPenaltyEffectHit = mJson.GetInt("penalty_effect_hit", true);
    }
}
