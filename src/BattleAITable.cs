using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Points the enemy AI gives a target: by its missing HP, by the army matchup and by its property.
/// </summary>
public partial class BattleAITable : TableBase_Json
{
    static int mHPPoint = 0;
    static int mWeakPoint = 0;
    static int[] mAttackTypePoint = new int[0];

    public override void Clear()
    {
        mAttackTypePoint = new int[0];
    }

    /// <summary>
    /// The HP point scaled by the share of HP missing; a buff counts it the same way, so the
    /// weakest ally is healed first.
    /// </summary>
    public static int GetHPPoint(bool isBuff, int hp, int maxHp)
    {
        if (maxHp <= 0)
            return 0;

        return (int)(mHPPoint * (1.0f - (float)hp / maxHp));
    }

    public static int GetAttackTypePoint(CardProperty property)
    {
        int index = (int)property - 1;
        if (index < 0 || index >= mAttackTypePoint.Length)
            return 0;

        return mAttackTypePoint[index];
    }

    protected override void Parsing()
    {
        mHPPoint = mJson.GetInt("hp_point", true);
        mWeakPoint = mJson.GetInt("weak_point", true);

        // One point per CardProperty, from Attack (1) on.
        JSONArray points = mJson.GetArray("attack_type_point", true);
        mAttackTypePoint = new int[points.Length];
        for (int i = 0; i < points.Length; ++i)
            mAttackTypePoint[i] = points[i].Int;
    }
}
