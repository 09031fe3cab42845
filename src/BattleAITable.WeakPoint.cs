/// <summary>
/// BattleAITable's battle part: the point of a target the attacker beats in the army matchup.
/// </summary>
public partial class BattleAITable
{
    public static int GetWeakPoint(BattleCard attacker, BattleCard target)
    {
        return DamageOperationTable.GetCompatibility(attacker, target) > 0 ? mWeakPoint : 0;
    }
}
